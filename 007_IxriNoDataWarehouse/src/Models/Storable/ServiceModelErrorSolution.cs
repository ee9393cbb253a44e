/*
 * Describes one error of a service model type, with a short and a long description, a solution
 * text and formatted variants of both, plus a helpfulness score and attached documents. The
 * StorableClass and StorableProperty attributes map the class and its properties to table columns,
 * and every mapped setter goes through SetPropertyField from StorableBase. The ServiceModelType
 * setter keeps ServiceModelTypeHashcode in step with the referenced type. UpdateDocuments assigns
 * this solution as owner of its documents and then stores, updates and deletes them. Instances
 * sort by short description.
 */
using System.Collections.Generic;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Maps to the servicemodelerrorsolutions table. The creation, change and deletion markers use
    /// the DateCreated, DateChanged and Deleted columns.
    /// </summary>
    [StorableClass(TableName = "servicemodelerrorsolutions", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class ServiceModelErrorSolution:StorableBase, System.IComparable
    {


        #region Def


        #region ServiceModelType

        private ServiceModelType _serviceModelType;

        public ServiceModelType ServiceModelType
        {
            get { return _serviceModelType; }
            set
            {
                // A null type clears the hashcode to null. Otherwise the type's Hashcode is copied
                // as is, even when it is empty.
                _serviceModelType = value;
                ServiceModelTypeHashcode = _serviceModelType != null ? _serviceModelType.Hashcode : null;
            }
        }

        private string _serviceModelTypeHashcode;
        /// <summary>
        /// This mapped column holds the link to the type. It is set directly or through the
        /// ServiceModelType setter.
        /// </summary>
        [StorableProperty]
        public string ServiceModelTypeHashcode
        {
            get { return _serviceModelTypeHashcode; }
            set
            {
                SetPropertyField(ref _serviceModelTypeHashcode, value);
            }
        }
        #endregion
        private string _errorShortDescription;
        [StorableProperty]
        public string ErrorShortDescription
        {
            get { return _errorShortDescription; }
            set
            {
                SetPropertyField(ref _errorShortDescription, value);
            }
        }

        private string _errorLongDescription;
        [StorableProperty]
        public string ErrorLongDescription
        {
            get { return _errorLongDescription; }
            set
            {
                SetPropertyField(ref _errorLongDescription, value);
            }
        }

        private string _errorLongDescriptionFormatted;

        [StorableProperty]
        public string ErrorLongDescriptionFormatted
        {
            get { return _errorLongDescriptionFormatted; }
            set
            {
                SetPropertyField(ref _errorLongDescriptionFormatted, value);
            }
        }
        private string _solution;
        [StorableProperty]
        public string Solution
        {
            get { return _solution; }
            set
            {
                SetPropertyField(ref _solution, value);
            }
        }

        private string _solutionFormatted;
        [StorableProperty]
        public string SolutionFormatted
        {
            get { return _solutionFormatted; }
            set
            {
                SetPropertyField(ref _solutionFormatted, value);
            }
        }
        /// <summary>
        /// An int that starts at 0 until it is set or loaded.
        /// </summary>
        private int _helpfulnessScore;
        [StorableProperty]
        public int HelpfulnessScore
        {
            get { return _helpfulnessScore; }
            set
            {
                SetPropertyField(ref _helpfulnessScore, value);
            }
        }
        /// <summary>
        /// These three re-declarations leave the values in the base class and only attach column
        /// overrides, so Created maps to DateCreated, Changed to DateChanged and IsDeleted to
        /// Deleted.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new System.DateTime Created { get { return base.Created; } set { base.Created = value; } }
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new System.DateTime Changed { get { return base.Changed; } set { base.Changed = value; } }
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get { return base.IsDeleted; } set { base.IsDeleted = value; } }

        /// <summary>
        /// Copies the type reference, the short description and the two formatted texts to the
        /// given instance. Documents are copied only if this instance has any, and then only those
        /// of type Blob.
        /// </summary>
        public void Clone(ref ServiceModelErrorSolution clonedGroup)
        {
            clonedGroup.ServiceModelType = ServiceModelType;
            clonedGroup.ErrorShortDescription = ErrorShortDescription;
            clonedGroup.ErrorLongDescriptionFormatted = ErrorLongDescriptionFormatted;
            clonedGroup.SolutionFormatted = SolutionFormatted;

            if (Documents.Count > 0)
            {
                List<Document> documents = new List<Document>();

                for (int i = 0; i < Documents.Count; i++)
                {
                    if (Documents[i].DocumentType == Models.Enum.DocumentType.Blob)
                    {
                        // A document with no file content loads it first, so Document.Clone copies
                        // the bytes. This changes the source document as a side effect.
                        if (Documents[i].File == null || Documents[i].File.Length == 0)
                            Documents[i].LoadFile();
                        Document documentClone = new Document();
                        Documents[i].Clone(ref documentClone);

                        // Each copy is marked as loaded but not stored and unchanged, so it is
                        // treated as a new document.
                        documentClone.IsLoaded = true;
                        documentClone.IsStored = false;
                        documentClone.HasChanged = false;

                        documents.Add(documentClone); 
                    }
                }

                // This replaces the clone's Documents list. When the source has no documents, the
                // clone's list is left as it was.
                clonedGroup.Documents = documents;
            }
        }

        /// <summary>
        /// Each document's owner is set before the store call, so stored and updated rows point at
        /// this solution's Hashcode and owner type.
        /// </summary>
        public void UpdateDocuments()
        {
            // Doku zuweisen.
            foreach (Document document in Documents)
            {
                document.OwnerHashcode = Hashcode;
                document.OwnerType = Models.Enum.OwnerType.ServiceModelErrorSolution;
            }

            // Doku speichern.
            Controller.StoringHelper.StoreStorables(Documents);

            // Doku aktualisieren.
            Controller.StoringHelper.UpdateStorables(Documents);

            // Doku löschen.
            Controller.StoringHelper.DeleteStorables(RemovedDocuments);
            // Cleared after the delete call, so a second run does not delete the same documents
            // again.
            RemovedDocuments.Clear();
        }
        /// <summary>
        /// Both lists start empty, so Documents and RemovedDocuments are not null unless a caller
        /// assigns null.
        /// </summary>
        public System.Collections.Generic.List<Document> Documents { get; set; } =
            new System.Collections.Generic.List<Document>();

        public System.Collections.Generic.List<Document> RemovedDocuments { get; set; } =
            new System.Collections.Generic.List<Document>();
        

		#endregion Def

        public override string ToString()
        {
            return ErrorShortDescription;
        }


        #region Sorting

        /// <summary>
        /// Casts the argument, so an object of another type throws InvalidCastException and null
        /// throws NullReferenceException. String.Compare orders a null description before any
        /// string.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            ServiceModelErrorSolution b = (ServiceModelErrorSolution)obj;
            return System.String.Compare(ErrorShortDescription, b.ErrorShortDescription);
        }


        #endregion Sorting

    }
}
