namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable WorkingDayType: each member carries its NumericValue.
    /// </summary>
    public enum WorkingDayType
    {
        Charged = 0,
        Uncharged = 1,
        Undefined = 2,
        Picking = 3,
        Shipping = 4,
        Configurable = 5
    }
}
