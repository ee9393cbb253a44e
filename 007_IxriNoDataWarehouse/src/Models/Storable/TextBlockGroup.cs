using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Soft-delete table with DateCreated, DateChanged and Deleted as its audit columns.
    /// </summary>
    [StorableClass("textblockgroups", "DateCreated", "DateChanged", "Deleted")]
    public class TextBlockGroup : StorableBase, IComparable
    {

        private string _name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value, nameof(Name));
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        /// <summary>
        /// Clone implementation of the TextBlockGroup
        /// </summary>
        /// <param name="clonedTextBlockGroup">Returns the cloned TextBlockGroup as reference</param>
        public void Clone(ref TextBlockGroup clonedTextBlockGroup)
        {
            clonedTextBlockGroup.Name = Name;
        }

        /// <summary>
        /// Returns the name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        #region IComparable Members

        /// <summary>
        /// Compares the name
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // A null or non-TextBlockGroup argument compares as equal and does not throw.
            var tmp = obj as TextBlockGroup;
            if (tmp == null)
                return 0;
            // Throws a NullReferenceException when this group's Name is null; a null Name on the
            // other group sorts first.
            return Name.CompareTo(tmp.Name);
        }
        #endregion
    }
}
