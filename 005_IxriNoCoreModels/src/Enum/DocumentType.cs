/*
 * Defines four document kinds as static instances with NumericValue 0 to 3 and a translation key,
 * and builds lists of them on demand. The SharePoint kind is included only when the caller says
 * SharePoint is active.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Interfaces;

namespace IxriNo.Core.Models.Enum
{
    public class DocumentType : TranslatableEnum
    {
        public static DocumentType Blob = new DocumentType
        {
            NumericValue = 0,
            TranslationKey = "DocumentTypeBlob"
        };
        public static DocumentType DirectoryDocument = new DocumentType
        {
            NumericValue = 1,
            TranslationKey = "DocumentTypeDirectoryDocument"
        };
        public static DocumentType Folder = new DocumentType
        {
            NumericValue = 2,
            TranslationKey = "DocumentTypeFolder"
        };
        public static DocumentType SharepointDocument = new DocumentType
        {
            NumericValue = 3,
            TranslationKey = "DocumentTypeSharepoint"
        };

        /// <summary>
        /// Returns a new list on each call with Blob, DirectoryDocument and Folder, adding
        /// SharepointDocument last only when sharepointActivated is true.
        /// </summary>
        public static List<DocumentType> GetTypes(bool sharepointActivated = false)
        {
            var list = new List<DocumentType>
            {
                DocumentType.Blob,
                DocumentType.DirectoryDocument,
                DocumentType.Folder
            };
            if (sharepointActivated)
            {
                list.Add(DocumentType.SharepointDocument);
            }

            return list;
        }

        /// <summary>
        /// Returns the same list with Folder filtered out; unlike GetTypes, the flag has no default
        /// value here.
        /// </summary>
        public static List<DocumentType> GetTypesWithoutFolder(bool sharepointActivated)
        {
            return GetTypes(sharepointActivated).Where(t => t != Folder).ToList();
        }

        /// <summary>
        /// Searches GetTypes(true), so 3 finds SharepointDocument even when SharePoint is inactive;
        /// any number outside 0 to 3 returns null.
        /// </summary>
        public static DocumentType GetType(int numericValue)
        {
            DocumentType result = null;
            List<DocumentType> DocumentType = GetTypes(true);
            for (int i = 0; i < DocumentType.Count; i++)
            {
                if (DocumentType[i].NumericValue == numericValue)
                {
                    result = DocumentType[i];
                    break;
                }
            }

            return result;
        }
    }
}
