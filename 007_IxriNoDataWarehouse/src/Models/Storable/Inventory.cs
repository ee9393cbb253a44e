/*
 * Inventory is a storable record of a stock count, mapped to the inventory table. The storing
 * framework persists its flagged properties, and their setters go through SetPropertyField. The
 * storing events keep its InventoryArticle rows in step: they are loaded after the inventory loads
 * and saved after it is stored, updated or deleted, with RemovedInventoryArticles saved as
 * deleted. It also resolves export values by property name and offers a sample inventory with one
 * article.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Names the table and the created, changed and deleted flag columns. The re-declared Created,
    /// Changed and IsDeleted properties below carry the same column names.
    /// </summary>
    [StorableClass(TableName = "inventory",
       CreatedDateFlag = "DateCreated",
       ChangedDateFlag = "DateChanged",
       DeletedFlag = "Deleted")]
    public class Inventory : StorableBase, IStoringEventListener, IExportable
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetPropertyField(ref _name, value, nameof(Name));
            }
        }

        private DateTime? _date;
        [StorableProperty]
        public DateTime? Date
        {
            get
            {
                return _date;
            }
            set
            {
                SetPropertyField(ref _date, value, nameof(Date));
            }
        }

        private DateTime? _endDate;
        [StorableProperty]
        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                SetPropertyField(ref _endDate, value, nameof(EndDate));
            }
        }

        bool _isFinished;
        [StorableProperty]
        public bool IsFinished
        {
            get
            {
                // Reading this flag turns it on for good once EndDate has passed, writing the
                // field directly instead of through SetPropertyField. For example, an EndDate of
                // yesterday with the flag off returns true, while a null EndDate never finishes on
                // its own.
                if (!_isFinished && EndDate != null && EndDate < DateTime.Now)
                    _isFinished = true;

                return _isFinished;
            }
            set
            {
                SetPropertyField(ref _isFinished, value, nameof(IsFinished));
            }
        }


        bool _isStarted;
        [StorableProperty]
        public bool IsStarted
        {
            get
            {
                return _isStarted;
            }
            set
            {
                SetPropertyField(ref _isStarted, value, nameof(IsStarted));
            }
        }


        bool _isAdditive;
        [StorableProperty]
        public bool IsAdditive
        {
            get
            {
                return _isAdditive;
            }
            set
            {
                SetPropertyField(ref _isAdditive, value, nameof(IsAdditive));
            }
        }


        bool _isArchived;
        [StorableProperty]
        public bool IsArchived
        {
            get
            {
                return _isArchived;
            }
            set
            {
                SetPropertyField(ref _isArchived, value, nameof(IsArchived));
            }
        }

        /// <summary>
        /// Re-declared to attach the DateCreated column name; the value itself lives in the base
        /// property.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get
            {
                return base.Created;
            }
            set
            {
                base.Created = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get
            {
                return base.Changed;
            }
            set
            {
                base.Changed = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get
            {
                return base.IsDeleted;
            }
            set
            {
                base.IsDeleted = value;
            }
        }

        public List<InventoryArticle> InventoryArticles { get; set; }

        public List<InventoryArticle> RemovedInventoryArticles { get; set; }

        /// <summary>
        /// True when any article has been moved to a warehouse storage place, and false for an
        /// empty list. The setter discards any value written to it.
        /// </summary>
        public bool HasTransferredData
        {
            get
            {
                return InventoryArticles.Any(ia => ia.IsTransferredToWarehouseStoragePlace);
            }
            set
            {

            }
        }
        #region Constructors
        public Inventory()
        {
            InventoryArticles = new List<InventoryArticle>();
            RemovedInventoryArticles = new List<InventoryArticle>();

        }
        #endregion

        #region IStoringEventListener
        /// <summary>
        /// Replaces InventoryArticles with the rows whose InventoryHashcode equals this Hashcode.
        /// Single quotes are doubled because the value is placed inside the filter text, and a null
        /// Hashcode becomes an empty string.
        /// </summary>
        public void OnObjectLoaded(StorableEventArgs args)
        {
            InventoryArticles = DataCollection.CurrentInstance.GenericStorableController.LoadAll<InventoryArticle>(Core.Storing.Models.LoadingOptions.Default,
                                null,
                                " InventoryHashcode = '" + (Hashcode ?? string.Empty).Replace("'", "''") + "'", true);
        }

        public void OnBeforeObjectStored(StorableEventArgs args)
        {
        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
        }

        public void OnObjectStored(StorableEventArgs args)
        {
            SaveDependentObjects();
        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
            SaveDependentObjects();
        }

        /// <summary>
        /// First saves the removed articles flagged as deleted. It then points every current
        /// article at this inventory and saves them, so new articles are linked to the stored
        /// inventory.
        /// </summary>
        void SaveDependentObjects()
        {
            RemovedInventoryArticles.ForEach(ia => ia.IsDeleted = true);
            DataCollection.CurrentInstance.GenericStorableController.Save(RemovedInventoryArticles);

            InventoryArticles.ForEach(ia => ia.Inventory = this);
            DataCollection.CurrentInstance.GenericStorableController.Save(InventoryArticles);
        }

        /// <summary>
        /// Flags every current article as deleted before saving, so deleting an inventory deletes
        /// its articles too.
        /// </summary>
        public void OnObjectDeleted(StorableEventArgs args)
        {
            InventoryArticles.ForEach(ia => ia.IsDeleted = true);
            SaveDependentObjects();
        }

        #endregion

        #region Export
        public string ExportName
        {
            get
            {
                return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Inventory");
            }
        }
        /// <summary>
        /// Resolves a key by reflection on this type's public properties, except
        /// InventoryArticleSummaries, which is read directly. DateTime values, including set
        /// nullable dates, are formatted with the configured date format. A null or empty key, or a
        /// null value, gives an empty string. An unknown key throws when its missing property is
        /// used, and that exception is logged and rethrown.
        /// </summary>
        public new object GetProperty(string key)
        {
            object value = null;
            try
            {
                if (!string.IsNullOrEmpty(key))
                {
                    if (key == "InventoryArticleSummaries")
                    {
                        value = InventoryArticleSummaries;
                    }
                    else
                    {
                        value = this.GetType().GetProperty(key).GetGetMethod(true).Invoke(this, null);
                    }

                    if (value != null && value is DateTime)
                        value = ((DateTime)value).ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);

                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
            if (value == null)
                value = string.Empty;

            return value;
        }

        /// <summary>
        /// Rebuilt from the current article list on every read.
        /// </summary>
        public List<InventoryArticleSummary> InventoryArticleSummaries
        {
            get
            {
                return InventoryArticleSummaryController.CreateInventoryArticleSummaries(InventoryArticles);
            }
        }

        /// <summary>
        /// Returns an empty string for any key.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Builds an unsaved inventory with one article made from the first instance of a sample
        /// rental article. If that article has no instances, null is passed to the InventoryArticle
        /// constructor.
        /// </summary>
        public static Inventory GetDummyInventory()
        {
            var inventory = new Inventory();

            var article = ArticleController.GetDummyArticleSummaryRental(DataCollection.CurrentInstance.Configuration,
                DataCollection.CurrentInstance.Client);

            inventory.InventoryArticles.Add(new InventoryArticle(article.ArticleInstances.FirstOrDefault()));

            return inventory;
        }
    }
}
