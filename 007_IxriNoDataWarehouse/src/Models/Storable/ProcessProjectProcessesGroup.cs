/*
 * Stores a named group of processes inside a process project, together with intro and closing text
 * blocks and attached documents. The amount properties add up precalculated or computed values
 * from each child process. The storing framework drives persistence through the listener
 * callbacks. Before a store or update, the text-block contents are copied into the four persisted
 * string fields. After a store or update, the owned documents are saved. After a load, those
 * documents are read back by owner hashcode. GetProperty serves exporters and forwards
 * "ProcessProject."-prefixed keys to the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processprojectprocessesgroups")]
	public class ProcessProjectProcessesGroup
        : StorableBase, IStoringEventListener, IExportable
	{
        #region Properties
        

        private string _name;
        [StorableProperty]
	    public string Name
	    {
	        get { return _name; }
	        set { SetPropertyField(ref _name, value); }
	    }

        private ProcessProject _processProject;
        [StorableProperty]
        public ProcessProject ProcessProject
        {
            get { return _processProject; }
            set { SetPropertyField(ref _processProject, value); }
        }

        private ProcessVariation _processVariation;
        /// <summary>
        /// The column name is given explicitly as "ProcessVariation".
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ProcessVariation")]
        public ProcessVariation ProcessVariation
        {
            get { return _processVariation; }
            set { SetPropertyField(ref _processVariation, value); }
        }
        private List<ProcessProjectProcessesGroupProcess> _processes;
        /// <summary>
        /// The children live in a separate table, keyed by this group's hashcode. They are deleted
        /// together with the group, and any child removed from the list is deleted when the group
        /// is saved.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "processprojectprocessesgroupHashcode",
            CollectionType = StorableProperty.CollectionDataType.ChildList,
            TableName = "processprojectprocessesgroupsprocesses",
            ChildColumnOverrideName = "processprojectprocessesgroupHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<ProcessProjectProcessesGroupProcess> Processes
	    {
	        get { return _processes; }
	        set { SetPropertyField(ref _processes, value); }
	    }


        private string _signPdfLink;
        [StorableProperty]
        public string SignPdfLink
        {
            get { return _signPdfLink; }
            set { SetPropertyField(ref _signPdfLink, value); }
        }

        /// <summary>
        /// Holds the persisted plain text of PreText. The setter also pushes the value into the
        /// live TextBlock when one is attached, so the field and the block stay in step.
        /// </summary>
        private string _preTextText;

        [StorableProperty]
        public string PreTextText
        {
            get { return _preTextText; }
            set
            {
                if (_preText != null) _preText.Text = value;
                SetPropertyField(ref _preTextText, value);
            }
        }

        /// <summary>
        /// Persisted formatted text of PreText, mirrored into its TextFormatted.
        /// </summary>
        private string _preTextDocument;

        [StorableProperty]
        public string PreTextDocument
        {
            get { return _preTextDocument; }
            set
            {
                if (_preText != null) _preText.TextFormatted = value;
                SetPropertyField(ref _preTextDocument, value);
            }
        }

        /// <summary>
        /// Persisted plain text of PostText, mirrored into the attached block the same way.
        /// </summary>
        private string _postTextText;

        [StorableProperty]
        public string PostTextText
        {
            get { return _postTextText; }
            set
            {
                if (_postText != null) _postText.Text = value;
                SetPropertyField(ref _postTextText, value);
            }
        }

        /// <summary>
        /// Persisted formatted text of PostText, mirrored into its TextFormatted.
        /// </summary>
        private string _postTextDocument;

        [StorableProperty]
        public string PostTextDocument
        {
            get { return _postTextDocument; }
            set
            {
                if (_postText != null) _postText.TextFormatted = value;
                SetPropertyField(ref _postTextDocument, value);
            }
        }

        /// <summary>
        /// Not persisted directly. Its content reaches storage through RefreshPropertiesWithGetter.
        /// </summary>
        private TextBlock _preText;
        public TextBlock PreText
        {
            get { return _preText; }
            set
            {
                _preText = value;
                // Derives the block's hashcode from the group's hashcode at assignment time, for
                // example "abc" becomes "abcPreText". A later change to the group's Hashcode does
                // not update it.
                if (_preText != null) _preText.Hashcode = Hashcode + nameof(PreText);
            }
        }

        private TextBlock _postText;
        public TextBlock PostText
        {
            get { return _postText; }
            set
            {
                _postText = value;
                // Same derivation as PreText, giving for example "abcPostText".
                if (_postText != null) _postText.Hashcode = Hashcode + nameof(PostText);
            }
        }

        /// <summary>
        /// Not a StorableProperty. It is filled in OnObjectLoaded and written back separately by
        /// UpdateDocuments.
        /// </summary>
        private List<Document> _documents;
        public List<Document> Documents
        {
            get { return _documents; }
            set { SetPropertyField(ref _documents, value); }
        }

        /// <summary>
        /// Documents queued for deletion. UpdateDocuments flags them as deleted, hands them to
        /// storage and then empties the list.
        /// </summary>
        public List<Document> RemovedDocuments { get; set; }

        


      /// <summary>
      /// Each sum counts a child with no loaded Process as 0. These sums rely on Processes being
      /// non-null, which the constructor guarantees.
      /// </summary>
      public decimal SubtotalFlatRateWithoutProcessDiscountFirstDay => Processes.Sum(p => p.Process?.SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated ?? 0);
        public decimal SubtotalFlatRateWithoutProcessDiscountFirstDayNormalized => Processes.Sum(p => p.Process?.SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculatedNormalized ?? 0);
        public decimal SubtotalFlatRateWithoutProcessDiscount => Processes.Sum(p => p.Process?.SubtotalFlatRateWithoutProcessDiscountPrecalculated ?? 0);
        public decimal SubtotalFlatRateWithoutProcessDiscountNormalized => Processes.Sum(p => p.Process?.SubtotalFlatRateWithoutProcessDiscountPrecalculatedNormalized ?? 0);

        public decimal SubtotalFlatRateFirstDay => Processes.Sum(p => p.Process?.SubtotalFlatRateFirstDayPrecalculated ?? 0);
        public decimal SubtotalFlatRateFirstDayNormalized => Processes.Sum(p => p.Process?.SubtotalFlatRateFirstDayPrecalculatedNormalized ?? 0);
        public decimal SubtotalFlatRate => Processes.Sum(p => p.Process?.SubtotalFlatRatePrecalculated ?? 0);
        public decimal SubtotalFlatRateNormalized => Processes.Sum(p => p.Process?.SubtotalFlatRatePrecalculatedNormalized ?? 0);

        public decimal SubtotalNormalWithoutProcessDiscountFirstDay => Processes.Sum(p => p.Process?.SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated ?? 0);
        public decimal SubtotalNormalWithoutProcessDiscountFirstDayNormalized => Processes.Sum(p => p.Process?.SubtotalNormalWithoutProcessDiscountFirstDayPrecalculatedNormalized ?? 0);
        public decimal SubtotalNormalWithoutProcessDiscount => Processes.Sum(p => p.Process?.SubtotalNormalWithoutProcessDiscountPrecalculated ?? 0);
        public decimal SubtotalNormalWithoutProcessDiscountNormalized => Processes.Sum(p => p.Process?.SubtotalNormalWithoutProcessDiscountPrecalculatedNormalized ?? 0);

        public decimal SubtotalNormalFirstDay => Processes.Sum(p => p.Process?.SubtotalNormalFirstDayPrecalculated ?? 0);
        public decimal SubtotalNormalFirstDayNormalized => Processes.Sum(p => p.Process?.SubtotalNormalFirstDayPrecalculatedNormalized ?? 0);
        public decimal SubtotalNormal => Processes.Sum(p => p.Process?.SubtotalNormalPrecalculated ?? 0);
        public decimal SubtotalNormalNormalized => Processes.Sum(p => p.Process?.SubtotalNormalPrecalculatedNormalized ?? 0);

        /// <summary>
        /// No discount is passed here, in contrast to SubtotalDiscounted on the next line.
        /// </summary>
        public decimal SubtotalNotDiscounted => Processes.Sum(p => Process.CalculateSubtotalDiscounted(p.Process?.Positions));
        public decimal SubtotalDiscounted => Processes.Sum(p => Process.CalculateSubtotalDiscounted(p.Process?.Positions, p.Process?.ProcessDiscount));
        public decimal SubtotalDiscountValue => Processes.Sum(p => Process.CalculateDiscountTotalNet(p.Process));
        /// <summary>
        /// A missing process discount is treated as 0 in the tax and total calculations.
        /// </summary>
        public decimal TotalTaxValue => Processes.Sum(p => Process.CalculateTaxValue(p.Process?.Positions, p.Process?.ProcessDiscount ?? 0));
        public decimal Total => Processes.Sum(p => Process.CalculateTotalValue(p.Process?.Positions, p.Process?.ProcessDiscount ?? 0));
        #endregion

        public ProcessProjectProcessesGroup()
        {
            // All three lists start empty, so the sums and UpdateDocuments can iterate them before
            // anything is loaded.
            Processes = new List<ProcessProjectProcessesGroupProcess>();
            Documents = new List<Document>();
            RemovedDocuments = new List<Document>();
        }

        #region IExportable Properties

        public string ExportName => "ProcessProjectProcessesGroup";

        /// <summary>
        /// Resolves an export key to a value. If any step throws, the exception is logged and the
        /// result is an empty string, the same as when no value is found.
        /// </summary>
        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                if (key.StartsWith($"{nameof(ProcessProject)}."))
                {
                    // Removes the text up to the first dot, so "ProcessProject.Customer.Name" is
                    // forwarded as "Customer.Name".
                    var k = key.Substring(key.IndexOf(".") + 1);
                    result = ProcessProject?.GetProperty(k);
                }
                else
                {
                    if (key == nameof(Processes))
                        result = Processes.Where(p => p.Process != null).OrderBy(pr => pr.Order).ToList();
                    else
                        result = this.GetPropertyByPath(key);
                }

            }
            catch (Exception e)
            {
                e.Log();
            }
            if (result == null)
                result = string.Empty;
            return result;
        }


        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            // Any call to this method throws NotSupportedException.
            throw new NotSupportedException();

        }
        #endregion

        #region Documents

        /// <summary>
        /// Stamps every document with this group as owner and marks it changed, so storage writes
        /// it even if it was not edited. Removed documents are flagged as deleted, then both lists
        /// go to StoringProcessor. RemovedDocuments is cleared afterwards so the next save does not
        /// send the same deletions again.
        /// </summary>
        public void UpdateDocuments()
        {
            Documents.ForEach(d =>
            {
                d.OwnerHashcode = Hashcode;
                d.OwnerType = OwnerType.ProcessProjectProcessesGroup;
                d.HasChanged = true;
            });

            RemovedDocuments.ForEach(t => { t.IsDeleted = true; });

            StoringProcessor.HandleStorable(Documents);
            StoringProcessor.HandleStorable(RemovedDocuments);

            RemovedDocuments.Clear();
        }
        #endregion

        public override string ToString() =>
            Name;

        #region IStoringEventListener Methods

        /// <summary>
        /// Runs after the group's own row is stored and then saves the documents. A failure is only
        /// logged, so the group save itself is not undone.
        /// </summary>
        public void OnObjectStored(StorableEventArgs args)
        {
            try
            {
                SaveDependentObjects();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
            try
            {
                SaveDependentObjects();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Deleting the group does nothing further here. Child processes are removed through the
        /// DeleteChildren setting on Processes.
        /// </summary>
        public void OnObjectDeleted(StorableEventArgs args)
        {

        }

        public void OnObjectLoaded(StorableEventArgs args)
        {
            try
            {
                // Replaces any documents held in memory with the ones stored for this owner
                // hashcode and type, using the current DataCollection's configuration and client.
                Documents = Document.LoadDocumentsForOwner(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, Hashcode, OwnerType.ProcessProjectProcessesGroup);
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private void SaveDependentObjects()
        {
            UpdateDocuments();
        }

        #endregion

        #region IBeforeStoredUpdated

        /// <summary>
        /// Copies the text-block contents into the persisted strings before the row is written.
        /// Without this step, edits made in the blocks would not be stored.
        /// </summary>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
            try
            {
                RefreshPropertiesWithGetter();

            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
            try
            {
                RefreshPropertiesWithGetter();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// When a block is null, its two persisted strings become null. When a block is present,
        /// the setters write the same value back into it, which leaves the block unchanged.
        /// </summary>
        public void RefreshPropertiesWithGetter()
        {
            PreTextText = PreText?.Text;
            PreTextDocument = PreText?.TextFormatted;
            PostTextText = PostText?.Text;
            PostTextDocument = PostText?.TextFormatted;
        }
        #endregion

    }
}
