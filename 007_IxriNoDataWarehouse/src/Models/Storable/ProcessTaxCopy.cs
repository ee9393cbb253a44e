/*
 * Archive copy of a tax entry, stored in process_taxcopies and marked ISyncable and IArchiveCopy.
 * The class is set to DeclaredPropertiesOnly. Each inherited value it keeps is redeclared with
 * new, tagged StorableProperty and forwarded to the Tax base, which still holds the data. These
 * values are the key, the two rates and the translations.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.Core.Synchronization.Models;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "process_taxcopies", PropertyMode = StorableClass.GetPropertyMode.DeclaredPropertiesOnly)]
    public class ProcessTaxCopy : Tax, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// Translation rows link to this copy through OwnerHashcode on both sides. DeleteChildren
        /// and DeleteRemovedChildren are set for the list.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public new List<TaxText> Translations
        {
            get => base.Translations;
            set => base.Translations = value;
        }
        [StorableProperty]
        public new string SourceHashcode
        {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
        }
        [StorableProperty]
        public new string TaxKey
        {
            get => base.TaxKey;
            set => base.TaxKey = value;
        }
        [StorableProperty]
        public new decimal Value
        {
            get => base.Value;
            set => base.Value = value;
        }
        /// <summary>
        /// InternalValue is nullable, unlike Value, so a copy can be stored without it.
        /// </summary>
        [StorableProperty]
        public new decimal? InternalValue
        {
            get => base.InternalValue;
            set => base.InternalValue = value;
        }

        /// <summary>
        /// Reading Hashcode always calls DebugController.CheckSourceHashcodesForProcessV132 before
        /// returning the base value; setting it writes the base only.
        /// </summary>
        [StorableProperty]
        public override string Hashcode
        {
            get
            {
                DataWarehouse.Controller.DebugController.CheckSourceHashcodesForProcessV132();
                return base.Hashcode;
            }
            set
            {
                base.Hashcode = value;
            }
        }
        /// <summary>
        /// Created, Changed and IsDeleted are redeclared only to carry the storage tag on this
        /// class.
        /// </summary>
        [StorableProperty]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }
        [StorableProperty]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }
        [StorableProperty]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }
    }
}
