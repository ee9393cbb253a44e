/*
 * Handles an article summary's dependent objects around storage. After a load, documents, images
 * and notices are fetched on demand, once each, and a copy of each list is kept as its old value.
 * Before saving, dependents get back-references and the summary gets its totals; then each
 * dependent list is stored together with its removed counterpart. The removed lists work as
 * pending deletions: their items are flagged deleted, stored, taken out of the shared
 * DataCollection lists, and the list is cleared so the same removal is not handled twice.
 * Summaries sort by name through CompareTo.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A summary of an articles.
    /// </summary>
    public partial class ArticleSummary : StorableBase, IImportable, IExportable, ISuggestion, IPropertyValueHolder, IPopupStorable, IStoringEventListener, IComparable
    {

        #region LoadADB

        /// <summary>
        /// Each of the three blocks runs only while its Loaded flag is still false and the loading
        /// options include that property, so a repeated load event does not fetch an already loaded
        /// list again.
        /// </summary>
        public void OnObjectLoaded(StorableEventArgs args)
        {
            if (!DocumentsLoaded && GenericStorableUtils.PropertyIncluded("Documents", args.LoadingOptions))
            {
                Documents = Document.LoadDocuments(Configuration.Instance, _client, Hashcode, OwnerType.ArticleSummary, DirectoryDocumentPath);
                // ToList records a separate list as the old value, so later adds or removals on
                // Documents show up as a difference against it; Images and Notices follow the same
                // pattern.
                SetOldValue("Documents", Documents.ToList());
                DocumentsLoaded = true;
            }

            if (!ImagesLoaded && GenericStorableUtils.PropertyIncluded("Images", args.LoadingOptions))
            {
                Images = Image.LoadImagesForOwner(Configuration.Instance, _client, Hashcode, OwnerType.ArticleSummary);
                SetOldValue("Images", Images.ToList());
                ImagesLoaded = true;
            }
            if (!NoticesLoaded && GenericStorableUtils.PropertyIncluded("Notices", args.LoadingOptions))
            {
                // Notices are filtered by owner hash code in a SQL condition string, and any
                // single quote in the hash code is doubled so it stays inside the quoted literal,
                // e.g. ab'c becomes 'ab''c'.
                Notices = DataCollection.CurrentInstance.GenericStorableController.LoadAll<Notice>(args.LoadingOptions, null, " c0.OwnerHashcode = '" + (Hashcode + string.Empty).Replace("'", "''") + "'", true);
                SetOldValue("Notices", Notices.ToList());
                NoticesLoaded = true;
            }
        }
        #endregion

        #region Methods
        private void UpdateDependentObjectReferences()
        {
            // Each device check template gets its back-reference to this summary before the
            // templates are added to the shared collection.
            this.ArticleSummaryDeviceCheckTemplates.ForEach(dct => dct.ArticleSummary = this);
            DataCollection.CurrentInstance.ArticleSummaryDeviceCheckTemplates.AddUniqueRange(this.ArticleSummaryDeviceCheckTemplates);
            // The four totals start at zero because ref arguments must be definitely assigned; the
            // controller fills them in, and they are then copied to the summary's total
            // properties.
            Decimal totalNetWeight, totalNetVolume, totalGrossWeight, totalGrossVolume;
            totalNetWeight = 0;
            totalNetVolume = 0;
            totalGrossWeight = 0;
            totalGrossVolume = 0;

            IxriNo.DataWarehouse.Controller.ArticleSummaryController.CalculateTotalWeightsVolumes(this, ref totalNetWeight, ref totalNetVolume, ref totalGrossWeight, ref totalGrossVolume, null);
            TotalNetWeight = totalNetWeight;
            TotalGrossWeight = totalGrossWeight;
            TotalNetVolume = totalNetVolume;
            TotalGrossVolume = totalGrossVolume;

            //Storage places handling
            ArticleController.CleanUpSerialWarehouseStoragePlaces(this);

            //When transfer article to others 
            if(this.TransferToBelvidorOthers)
            {
                // Whenever the transfer flag is set, the property is marked dirty here, whether or
                // not its value changed.
                this.SetDirty("TransferToBelvidorOthers", true);
            }

        }
        private void SaveDependentObjects()
        {
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(this.SortingNumberObject);

            // Removed instances are flagged deleted before RemoveAll, which drops every flagged
            // instance from the active list, so none of them is saved below as a live instance.
            this.RemovedArticleInstances.ForEach(a => a.IsDeleted = true);
            this.ArticleInstances.RemoveAll(a => a.IsDeleted);


            this.ArticleInstances.ForEach(a => a.Summary = this);



            // Removed instances are saved first so their deleted flag is stored, then the active
            // ones; after that the shared collection is brought in line and the removed list is
            // emptied.
            DataCollection.CurrentInstance.GenericStorableController.Save(this.RemovedArticleInstances);
            DataCollection.CurrentInstance.GenericStorableController.Save(this.ArticleInstances);
            DataCollection.CurrentInstance.ArticleInstances.AddUniqueRange(this.ArticleInstances);
            DataCollection.CurrentInstance.ArticleInstances.Remove(this.RemovedArticleInstances);
            this.RemovedArticleInstances.Clear();

            BulkSavePropertyValues();

            RemovedWarehouseStoragePlaces.ForEach(i => i.IsDeleted = true);
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(RemovedWarehouseStoragePlaces);
            RemovedWarehouseStoragePlaces.Clear();

            Supplies?.ForEach(d =>
            {
                d.ArticleSummaryHashcode = this.Hashcode;
            });
            RemovedSupplies?.ForEach(i => i.IsDeleted = true);
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(RemovedSupplies);
            DataCollection.CurrentInstance.GenericStorableController.Save(Supplies);
            this.RemovedSupplies.Clear();

            Documents?.ForEach(d => { d.OwnerHashcode = this.Hashcode; d.OwnerType = OwnerType.ArticleSummary; });
            RemovedDocuments?.ForEach(i => i.IsDeleted = true);
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(RemovedDocuments);
            DataCollection.CurrentInstance.GenericStorableController.Save(Documents);
            this.RemovedDocuments.Clear();

            Images?.ForEach(i => { i.OwnerHashcode = this.Hashcode; i.OwnerType = OwnerType.ArticleSummary; });
            RemovedImages?.ForEach(i => i.IsDeleted = true);
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(RemovedImages);
            DataCollection.CurrentInstance.GenericStorableController.Save(Images);
            this.RemovedImages.Clear();

            this.BulkPrices?.ForEach(i => { i.ArticleSummary =  this; i.ArticleSummaryHashcode = this.Hashcode; });
            this.RemovedBulkPrices?.ForEach(i => i.IsDeleted = true);
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(RemovedBulkPrices);
            // Bulk prices marked as article standard are kept out of both storing and the shared
            // BulkPrices collection; only the other prices are handled here.
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(BulkPrices.Where(b => !b.IsArticleStandard).ToList());
            DataCollection.CurrentInstance.BulkPrices.AddUniqueRange(BulkPrices.Where(b => !b.IsArticleStandard));
            DataCollection.CurrentInstance.BulkPrices.Remove(RemovedBulkPrices);
            RemovedBulkPrices.Clear();

            this.ContainerArticleChildren?.ForEach(cac =>
            {
                cac.ParentSummary = this;
                // The child summary's offset is recalculated for every kept child here and, in the
                // next block, for every removed child as well.
                IxriNo.DataWarehouse.Controller.ArticleController.CalculateArticleOffset(_dataCollection, cac.ChildSummary);
            });
            this.RemovedContainerArticleChildren?.ForEach(cac =>
            {
                cac.IsDeleted = true;
                IxriNo.DataWarehouse.Controller.ArticleController.CalculateArticleOffset(_dataCollection, cac.ChildSummary);
            });
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(this.RemovedContainerArticleChildren);
            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(this.ContainerArticleChildren.ToList());
            DataCollection.CurrentInstance.ContainerArticleChildren.AddUniqueRange(this.ContainerArticleChildren);
            DataCollection.CurrentInstance.ContainerArticleChildren.Remove(this.RemovedContainerArticleChildren);
            this.RemovedContainerArticleChildren.Clear();
        }
        /// <summary>
        /// Returns Name unchanged, so the result is null when the summary has no name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }



        public int CompareTo(object obj)
        {
            var otherSummary = obj as ArticleSummary;
            // Returns 0, meaning equal, when the other object is not an ArticleSummary or either
            // name is null; otherwise the names are compared with the culture-sensitive
            // string.CompareTo.
            if (otherSummary == null || otherSummary.Name == null || this == null || this.Name == null)
                return 0;
            return Name.CompareTo(otherSummary.Name);
        }
        #endregion
    }
}
