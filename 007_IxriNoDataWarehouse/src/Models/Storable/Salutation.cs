/*
 * Salutation is a persisted record with a single Name column in the salutation table, plus
 * created, changed and deleted columns. These are mapped by hiding the base properties with 'new'
 * and passing values through.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "salutation", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Salutation : StorableBase
    {
        private string _name;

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

        public void Clone(ref Salutation clonedSalutation)
        {
            // Only Name is copied, prefixed with the translated "CopyOf" text and a space; for
            // example, a translation of "Copy of" and the name "Mr" give "Copy of Mr".
            clonedSalutation.Name = string.Format("{0} {1}", Config.Configuration.Instance.TranslationCollection.GetTranslation("CopyOf"), Name);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
