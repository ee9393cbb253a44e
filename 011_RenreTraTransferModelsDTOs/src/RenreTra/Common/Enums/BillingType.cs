namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable BillingType: each member carries its NumericValue.
    /// </summary>
    public enum BillingType
    {
        Normal = 0,
        FlatRate = 1,
        Free = 2
    }
}
