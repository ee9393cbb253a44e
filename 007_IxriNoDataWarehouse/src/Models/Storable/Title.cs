/*
 * Stores a named title in the titles table and exposes the base audit fields under column names
 * that match the class-level flags. Clone prefixes the copied name with translated text, and
 * ToString prepends the unstored CustomNameAddition.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(
        TableName = "titles",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted")]
    public class Title : StorableBase
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { this.SetPropertyField(ref this._name, value, "Name"); }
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

        public void Clone(ref Title clonedTitle)
        {
            // Copies only Name, prefixed with the translation for the key CopyOf and a space, so a
            // title named B is cloned as that translation followed by " B".
            clonedTitle.Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("CopyOf")} {Name}";
        }

        /// <summary>
        /// This property has no storage attribute, so it is not persisted.
        /// </summary>
        public string CustomNameAddition { get; set; }

        /// <summary>
        /// Joins addition and name with no separator: addition A and name B give AB. With no
        /// addition the result is just Name, or an empty string if Name is null.
        /// </summary>
        public override string ToString()
        {
            var nameBuilder = new System.Text.StringBuilder();
            if (!String.IsNullOrEmpty(CustomNameAddition))
            {
                nameBuilder.Append(CustomNameAddition);
            }

            nameBuilder.Append(Name);
            return nameBuilder.ToString();
        }
    }
}
