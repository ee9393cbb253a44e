namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable AbsenceProcessType: each member carries its NumericValue.
    /// </summary>
    public enum AbsenceProcessType
    {
        Undefined = 0,
        Office = 8,
        Warehouse = 7,
        Appointment = 4,
        Education = 5,
        Vacation = 1,
        Balancing = 3,
        Disease = 2,
        ShortTimeWork = 9,
        Workshop = 6,
        Delivery = 10,
        Collection = 11,
        Blocked = 12
    }
}
