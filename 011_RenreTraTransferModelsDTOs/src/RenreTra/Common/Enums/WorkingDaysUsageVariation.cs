namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable WorkingDaysUsageVariation: each member carries its NumericValue.
    /// </summary>
    public enum WorkingDaysUsageVariation
    {
        UseOwnWorkingDays = 0,
        UseProcessWorkingDays = 1,
        UsePositionSubGroupWorkingDays = 2
    }
}
