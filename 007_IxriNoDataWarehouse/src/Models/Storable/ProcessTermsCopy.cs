/*
 * Archive copy of a terms entry, stored in process_termscopies and marked ISyncable and
 * IArchiveCopy. The class is set to DeclaredPropertiesOnly. Each inherited value kept here is
 * redeclared with new, tagged StorableProperty and forwarded to the Terms base, which still holds
 * the data.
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
    [StorableClass(TableName = "process_termscopies", PropertyMode = StorableClass.GetPropertyMode.DeclaredPropertiesOnly)]
    public class ProcessTermsCopy : Terms, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// Translation rows are joined to this copy by OwnerHashcode. DeleteChildren and
        /// DeleteRemovedChildren are set for the list.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public new List<TermsText> Translations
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

        /// <summary>
        /// Each read first calls DebugController.CheckSourceHashcodesForProcessV132 and then
        /// returns the base value; writes go to the base unchanged.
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
