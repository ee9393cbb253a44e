namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable ArticleVariation: each member carries its NumericValue.
    /// </summary>
    public enum ArticleVariation
    {
        Regular = 0,
        Container = 1,
        External = 2
    }
}
