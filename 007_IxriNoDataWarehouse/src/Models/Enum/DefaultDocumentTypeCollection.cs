namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="DocumentType"/>.
    /// </summary>
    public class DefaultDocumentTypeCollection : StaticTranslatableEnumCollection<DocumentType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Document types are resolved from their stored number by casting it to int and
            // looking it up among the four registered below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(DocumentType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(DocumentType.Blob);
            // There is no Undefined entry, so only these four document kinds resolve from storage.
            RegisterObject(DocumentType.DirectoryDocument);
            RegisterObject(DocumentType.Folder);
            RegisterObject(DocumentType.SharepointDocument);
        }
    }
}
