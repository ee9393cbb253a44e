namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Names of single rights inside a right container, as UserRightContainer creates them.
    /// </summary>
    public static class AccessRight
    {
        public const string READ_PRICES = nameof(READ_PRICES);
        public const string CHECKFINANCIALLY = nameof(CHECKFINANCIALLY);
        public const string CHECKTECHNICALLY = nameof(CHECKTECHNICALLY);
        public const string ORDERRELEASE = nameof(ORDERRELEASE);
        public const string REQUESTRELEASE = nameof(REQUESTRELEASE);
    }
}
