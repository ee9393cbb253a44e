/*
 * Stores one name and value line of a condition or condition template in the
 * articleconditionproperties table. Order sets the line's place in the parent's InfoBlock, and
 * FormName supplies its label. Each property links to its parent through one column,
 * ArticleConditionHashcode, which is exposed both as a string and as an object reference. The
 * storing hooks write history entries of type ArticleConditionProperty and do nothing else.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

using System;
using System.Collections.Generic;
using System.Reflection;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;


namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articleconditionproperties",
                   CreatedDateFlag = "DateCreated",
                   ChangedDateFlag = "DateChanged",
                   DeletedFlag = "Deleted")]
    public class ArticleConditionProperty : StorableBase, ICloneable<ArticleConditionProperty>, IExportable, IStoringEventListener
    {

        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }

        private string _value;
        [StorableProperty]
        public string Value
        {
            get { return _value; }
            set { SetPropertyField(ref _value, value, "Value"); }
        }

        private int _order;
        [StorableProperty]
        public int Order
        {
            get { return _order; }
            set { SetPropertyField(ref _order, value, "Order"); }
        }

        private string _articleConditionHashcode;
        /// <summary>
        /// Holds the raw parent key. The ArticleConditionBase setter overwrites it, but setting it
        /// directly does not change the ArticleConditionBase reference.
        /// </summary>
        [StorableProperty]
        public string ArticleConditionHashcode
        {
            get { return _articleConditionHashcode; }
            set { SetPropertyField(ref _articleConditionHashcode, value, "ArticleConditionHashcode"); }
        }

        private ArticleConditionBase _articleConditionBase;
        /// <summary>
        /// Uses the same ArticleConditionHashcode column as the string property above.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ArticleConditionHashcode")]
        public ArticleConditionBase ArticleConditionBase
        {
            get { return _articleConditionBase; }
            set
            {
                // The reference is set first and the hashcode is then taken from it. Assigning
                // null clears the hashcode as well, so both values always describe the same parent
                // after this setter runs.
                SetPropertyField(ref _articleConditionBase, value, "ArticleConditionBase");
                ArticleConditionHashcode = value?.Hashcode;
            }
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
        /// Label used in InfoBlock: a Name of "Color" gives "Color:", and a null Name gives ":"
        /// alone.
        /// </summary>
        public string FormName
        {
            get
            {
                return $"{Name}:";
            }
        }

        /// <summary>
        /// Copies parent, Name and Value. Order, Hashcode and the audit values stay as they are on
        /// the target. ArticleConditionBase.Clone replaces the copied parent straight afterwards.
        /// </summary>
        public void Clone(ref ArticleConditionProperty articleConditionProperty)
        {
            articleConditionProperty.ArticleConditionBase = ArticleConditionBase;
            articleConditionProperty.Name = Name;
            articleConditionProperty.Value = Value;
        }

        public string ExportName => "ArticleConditionProperty";

        public object GetProperty(string key)
        {
            object result = null;

            try
            {
                // Reflection getter: an unknown key leads to an exception, which is logged and
                // then rethrown to the caller.
                result = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null, null);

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


        public void OnBeforeObjectStored(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Storing a property writes only its history entry; it has no images or child records to
        /// save.
        /// </summary>
        public void OnObjectStored(StorableEventArgs args)
        {
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "CREATED", HistoryParticipatorType.ArticleConditionProperty,
                                                       this);

        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {

        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
            HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance,
                                                         HistoryParticipatorType.ArticleConditionProperty, this);

        }

        /// <summary>
        /// Deletion writes a DELETED history entry; removal from the shared collection is done by
        /// the parent's delete hook.
        /// </summary>
        public void OnObjectDeleted(StorableEventArgs args)
        {
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "DELETED", HistoryParticipatorType.ArticleConditionProperty,
                                                       this);
        }

        public void OnObjectLoaded(StorableEventArgs args)
        {


        }
    }
}
