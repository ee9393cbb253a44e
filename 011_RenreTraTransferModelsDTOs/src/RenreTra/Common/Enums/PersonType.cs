namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable PersonType: each member carries its NumericValue.
    /// </summary>
    public enum PersonType
    {
        User = -1,
        Undefined = 0,
        Customer = 1,
        Supplier = 2,
        // Crew in the translatable PersonType; CrewDto names it CrewMember.
        CrewMember = 3
    }
}
