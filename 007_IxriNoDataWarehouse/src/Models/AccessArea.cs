namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Names of the right containers as they stand in a user's rights bit mask.
    /// </summary>
    public static class AccessArea
    {
        public const string PROCESS = nameof(PROCESS);
    }
}
