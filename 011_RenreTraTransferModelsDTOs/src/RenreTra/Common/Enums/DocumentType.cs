namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable DocumentType: each member carries its NumericValue.
    /// </summary>
    public enum DocumentType
    {
        Blob = 0,
        DirectoryDocument = 1,
        Folder = 2,
        SharepointDocument = 3
    }
}
