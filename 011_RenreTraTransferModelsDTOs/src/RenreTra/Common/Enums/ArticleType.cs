namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable ArticleType: each member carries its NumericValue.
    /// </summary>
    public enum ArticleType
    {
        Undefined = 0,
        Rental = 1,
        Selling = 2,
        Crew = 3,
        Transport = 4,
        Consumable = 5,
        Facilities = 6,
        Stockless = 7,
        Service = 8
    }
}
