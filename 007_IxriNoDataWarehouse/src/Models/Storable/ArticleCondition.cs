/*
 * Stores an article's condition record in the articleconditions table, together with its images
 * and its list of condition properties. The descriptive fields, the property list and the cloning
 * logic come from ArticleConditionBase. This class adds links to an article and a process. It also
 * supplies its own storing hooks, which save images and properties and write history entries of
 * type ArticleCondition. When an instance is loaded, its images are read once, and only if the
 * loading options ask for them.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;


namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articleconditions",
                   CreatedDateFlag = "DateCreated",
                   ChangedDateFlag = "DateChanged",
                   DeletedFlag = "Deleted")]
    public class ArticleCondition : ArticleConditionBase, ICloneable<ArticleCondition>, IExportable, IStoringEventListener
    {
        /// <summary>
        /// Set after the first image load so that later load events on the same instance do not
        /// read the images again.
        /// </summary>
        private bool ImagesLoaded;

        private ArticleInstance _article;
        /// <summary>
        /// Persisted under the ArticleHashcode column rather than under the property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ArticleHashcode")]
        public ArticleInstance Article
        {
            get { return _article; }
            set { SetPropertyField(ref _article, value, "Article"); }
        }

        private Process _process;
        [StorableProperty]
        public Process Process
        {
            get { return _process; }
            set { SetPropertyField(ref _process, value, "Process"); }
        }

        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }



        /// <summary>
        /// Copies only what ArticleConditionBase.Clone copies: the descriptive fields, the audit
        /// values and fresh copies of the properties. Article, Process and the images are not
        /// copied.
        /// </summary>
        public void Clone(ref ArticleCondition articleCondition)
        {
            // A ref argument must match the parameter type exactly, so the target goes through a
            // base-typed local. The cast back always succeeds, because the base Clone sets members
            // on the object it is given and never replaces the reference.
            ArticleConditionBase articleConditionBase = articleCondition;
            base.Clone(ref articleConditionBase);
            articleCondition = (ArticleCondition)articleConditionBase;
        }

        public string ExportName => "ArticleCondition";

        public object GetProperty(string key)
        {
            object result = null;

            try
            {
                // Reads any instance property by name through its getter, including non-public
                // getters. An unknown key makes GetProperty return null, and the chained call then
                // throws; that exception, like any other, is logged and rethrown.
                result = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, null, null);

            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }


            return result;
        }

        /// <summary>
        /// Returns an empty string for every key; the exportables list is not read.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {


            return string.Empty;
        }

        /// <summary>
        /// Because this class lists IStoringEventListener again, these methods take the place of
        /// the base class hooks, and the ArticleConditionBase versions do not run for this type.
        /// </summary>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
        }

        public void OnObjectStored(StorableEventArgs args)
        {
            // Saves images and properties before the history entry is written, using this object's
            // Hashcode as it stands once stored.
            SaveDependentObjects();
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "CREATED", HistoryParticipatorType.ArticleCondition,
                                                       this);

        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {

        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
            SaveDependentObjects();
            HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance,
                                                         HistoryParticipatorType.ArticleCondition, this);

        }

        public void OnObjectDeleted(StorableEventArgs args)
        {
            // Takes this condition's properties out of the shared in-memory
            // ArticleConditionProperties collection so that it holds no entries for a deleted
            // condition.
            DataCollection.CurrentInstance.ArticleConditionProperties.Remove(ArticleConditionProperties);
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "DELETED", HistoryParticipatorType.ArticleCondition,
                                                       this);
        }

        public void OnObjectLoaded(StorableEventArgs args)
        {

            // Images are not storable columns of this row, so they are fetched separately by owner
            // hashcode and OwnerType.ArticleCondition.
            if (!ImagesLoaded && GenericStorableUtils.PropertyIncluded("Images", args.LoadingOptions))
            {
                this.Images = Image.LoadImagesForOwner(Configuration.Instance,
                                                      DataCollection.CurrentInstance.Client,
                                                      this.Hashcode, OwnerType.ArticleCondition);
                ImagesLoaded = true;
            }
        }

        private void SaveDependentObjects()
        {
            // Stamps every current image with this condition as owner, so that LoadImagesForOwner
            // finds the images again on the next load.
            Images?.ForEach(i =>
                            {
                                i.OwnerHashcode = Hashcode;
                                i.OwnerType = OwnerType.ArticleCondition;
                            });
            // Removed images are flagged as deleted and handed to the storing processor. The list
            // is then cleared so that a later store or update does not process them a second time.
            RemovedImages?.ForEach(i => i.IsDeleted = true);
            StoringProcessor.HandleStorable(RemovedImages);
            DataCollection.CurrentInstance.GenericStorableController.Save(Images);
            RemovedImages.Clear();

            // Registers the properties in the shared collection; AddUniqueRange is used so that
            // repeated saves do not add the same entries twice.
            DataCollection.CurrentInstance.ArticleConditionProperties.AddUniqueRange(ArticleConditionProperties);


        }

    }
}
