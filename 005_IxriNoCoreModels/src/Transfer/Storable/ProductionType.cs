/*
 * Describes a named production type in the productiontypes table, with Name as its only own stored
 * field.
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    /// <summary>
    /// The class-level date and deleted flag names must match the ColumnOverrideName values on the
    /// redeclared Created, Changed and IsDeleted below. The two sets are written separately, so
    /// renaming one without the other leaves them out of step.
    /// </summary>
    [StorableClass(TableName = "productiontypes", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    
    public class ProductionType : TransferStorableBase
    {
        private string _name;

        public ProductionType()
        {
        }

        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }
    }
}
