namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable CalculationBase: each member carries its NumericValue.
    /// </summary>
    public enum CalculationBase
    {
        General = 0,
        Dynamic = 1
    }
}
