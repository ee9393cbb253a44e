namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable ArticleManagementType: each member carries its NumericValue.
    /// </summary>
    public enum ArticleManagementType
    {
        Instance = 0,
        NoManagement = 2,
        MassArticle = 1
    }
}
