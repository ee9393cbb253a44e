/*
 * Defines a stored assignment with a title, a long text, two responsible persons and an owning
 * client, mapped by attributes onto the assignment table. Each property setter passes its new
 * value and the property name to SetPropertyField. The inherited created, changed and deleted
 * flags are redeclared with new only to attach the column names DateCreated, DateChanged and
 * Deleted. Cloning copies the two texts, a placeholder instance is built from translations, and
 * assignments sort by name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Holds arbitrary data.
    /// </summary>
    [StorableClass(TableName = "assignment", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Assignment : StorableBase, ICloneable<Assignment>, IComparable
    {
        #region Fields
        private string _name;
        private string _text;
        private Person _keyAccountManagerIndoorService;
        private Person _keyAccountManagerFieldService;
        private Client _client;
        #endregion

        #region Properties
        /// <summary>
        /// The title of the assignment.
        /// </summary>
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }

        /// <summary>
        /// The long description of the assignment.
        /// </summary>
        [StorableProperty]
        public string Text
        {
            get { return _text; }
            set { SetPropertyField(ref _text, value, "Text"); }
        }

        /// <summary>
        /// The person responsible for the indoor service.
        /// </summary>
        [StorableProperty]
        public Person KeyAccountManagerIndoorService
        {
            get { return _keyAccountManagerIndoorService; }
            set { SetPropertyField(ref _keyAccountManagerIndoorService, value, "KeyAccountManagerIndoorService"); }
        }

        /// <summary>
        /// The person responsible for the outdoor service.
        /// </summary>
        [StorableProperty]
        public Person KeyAccountManagerFieldService
        {
            get { return _keyAccountManagerFieldService; }
            set { SetPropertyField(ref _keyAccountManagerFieldService, value, "KeyAccountManagerFieldService"); }
        }

        /// <summary>
        /// The client the assignment blongs to. Null if client was deleted.
        /// </summary>
        [StorableProperty]
        public Client Client
        {
            get { return _client; }
            set { SetPropertyField(ref _client, value, "Client"); }
        }

        #region Flags
        /// <summary>
        /// Redeclaring with new lets the attribute map the base value to the DateCreated column;
        /// getter and setter only pass through to base, and the next two flags work the same way.
        /// </summary>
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
        public new Boolean IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Copies only Name and Text into an existing instance, which must not be null; the two
        /// persons and the client on the target stay as they were.
        /// </summary>
        public void Clone(ref Assignment assignment)
        {
            assignment.Name = Name;
            assignment.Text = Text;
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Builds a new instance, not stored by this method, whose name and text come from the
        /// translation keys DummyAssignmentName and DummyAssignmentText.
        /// </summary>
        public static Assignment GetDummyAssignment()
        {
            return new Assignment()
            {
                Name = Configuration.Instance.TranslationCollection.GetTranslation("DummyAssignmentName"),
                Text = Configuration.Instance.TranslationCollection.GetTranslation("DummyAssignmentText"),
            };
        }

        #endregion

        #region IComparable

        public int CompareTo(object obj)
        {
            // Any object that is not an Assignment, including null, compares as equal.
            var otherAssignment = obj as Assignment;
            if (otherAssignment == null)
                return 0;
            // string.Compare accepts null names and orders a null before any non-null name, e.g.
            // comparing a null name with Alpha gives a negative result.
            return string.Compare(this.Name, otherAssignment.Name);
        }

        #endregion
    }
}
