namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable PositionDayFactorType: each member carries its NumericValue.
    /// </summary>
    public enum PositionDayFactorType
    {
        Default = 0,
        IgnoreDayFactor = 1,
        OverrideDayFactor = 2
    }
}
