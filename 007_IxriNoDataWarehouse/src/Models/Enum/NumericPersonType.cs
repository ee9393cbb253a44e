namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// The NumericValue of each PersonType, for switching over a person type.
    /// </summary>
    public enum NumericPersonType
    {
        User = -1,
        Undefined = 0,
        Customer = 1,
        Supplier = 2,
        Crew = 3
    }
}
