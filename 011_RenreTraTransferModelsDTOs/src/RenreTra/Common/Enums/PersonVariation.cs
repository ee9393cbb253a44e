namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable PersonVariation: each member carries its NumericValue.
    /// </summary>
    public enum PersonVariation
    {
        Person = 0,
        Company = 1,
        Address = 2,
        Contact = 3,
        CompanyAddress = 4
    }
}
