/*
 * Defines the stored driver licence record, which has a name and standard created, changed and
 * deleted values. It re-declares those three base values so that each can carry its own column
 * name. GetProperty looks up a value by name for generic readers.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable {
    /// <summary>
    /// This stands for the driver licence model, stored in the table driverlicences
    /// </summary>
    [StorableClass(
        TableName = "driverlicences",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted"
        )]
    public class DriverLicence: StorableBase, ISkill, IStorableBase {
        private String _name;

        [StorableProperty]
        public String Name {
            get {
                return _name;
            }
            set {
                SetPropertyField(ref _name, value, "Name");
            }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public DateTime Created {
            get {
                return base.Created;
            }
            set {
                base.Created = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public DateTime Changed {
            get {
                return base.Changed;
            }
            set {
                base.Changed = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public Boolean IsDeleted {
            get {
                return base.IsDeleted;
            }
            set {
                base.IsDeleted = value;
            }
        }

        public void Clone(ref DriverLicence refDriverLicence) {
            // Copies only Name. Hashcode and the date and deleted values of the target stay as
            // they are.
            refDriverLicence.Name = Name;
        }

        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Gets the property value of the given key
        /// </summary>
        /// <param name="key">Key to enquire</param>
        /// <returns></returns>
        public object GetProperty(string key) {
            // Keys are matched case-insensitively, so "name" and "NAME" both match. Dates come
            // back as text in the date format set in the current DataCollection configuration, not
            // as DateTime. Any other key returns null.
            if (string.Compare(key, "Hashcode", true) == 0) {
                return Hashcode;
            } else if (string.Compare(key, "Name", true) == 0) {
                return Name;
            } else if (string.Compare(key, "Created", true) == 0) {
                return Created.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
            } else if (string.Compare(key, "Changed", true) == 0) {
                return Changed.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
            }

            return null;
        }
    }
}
