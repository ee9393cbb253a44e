/*
 * Defines the fixed set of document kinds as shared static instances numbered 0 to 3, plus helpers
 * that list them and turn a number back into its instance. GetTypes builds the list,
 * GetTypesWithoutFolder filters it, and GetType searches it. The SharePoint kind is listed only
 * when the caller asks for it, but the lookup always includes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DocumentType : TranslatableEnum
    {
        public static DocumentType Blob = new DocumentType()
        {
            NumericValue = 0,
            TranslationKey = "DocumentTypeBlob"
        };

        public static DocumentType DirectoryDocument = new DocumentType()
        {
            NumericValue = 1,
            TranslationKey = "DocumentTypeDirectoryDocument"
        };

        public static DocumentType Folder = new DocumentType()
        {
            NumericValue = 2,
            TranslationKey = "DocumentTypeFolder"
        };

        public static DocumentType SharepointDocument = new DocumentType()
        {
            NumericValue = 3,
            TranslationKey = "DocumentTypeSharepoint"
        };

        /// <summary>
        /// Builds a new list on each call, in the order Blob, DirectoryDocument, Folder, then
        /// SharepointDocument when sharepointActivated is true, so a caller can change its copy
        /// without affecting anyone else.
        /// </summary>
        public static List<DocumentType> GetTypes(bool sharepointActivated = false)
        {
            List<DocumentType> types = new List<DocumentType>();
            types.Add(Blob);
            types.Add(DirectoryDocument);
            types.Add(Folder);
            if(sharepointActivated)
            {
                types.Add(SharepointDocument);
            }
            return types;
        }

        /// <summary>
        /// GetTypes holds the shared static instances, so the entry matching Folder is the one
        /// removed. With sharepointActivated false, the result is Blob and DirectoryDocument.
        /// </summary>
        public static List<DocumentType> GetTypesWithoutFolder(bool sharepointActivated)
        {
            return GetTypes(sharepointActivated).Where(t => t != Folder).ToList();
        }

        /// <summary>
        /// Searches the full list including SharepointDocument, so 3 resolves even when SharePoint
        /// is off. For example, 2 returns Folder, while 4 matches nothing and returns null.
        /// </summary>
        public static DocumentType GetType(int numericValue)
        {
            DocumentType type = null;
            var types = GetTypes(true);
            for(int i = 0; i < types.Count; i++)
            {
                if(types[i].NumericValue == numericValue)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }
    }
}
