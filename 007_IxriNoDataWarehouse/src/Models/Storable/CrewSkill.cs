/*
 * Storable skill record for crew members, holding a name plus created, changed and deleted values
 * under the column names given in its StorableClass flags; Clone copies only the name and ToString
 * shows it.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable {
    /// <summary>
    /// This stands for the skill a crew member can hold, stored in the table skills
    /// </summary>
    [StorableClass(
        TableName = "skills",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted"
        )]
    public class CrewSkill: StorableBase, ISkill, IStorableBase {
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

        /// <summary>
        /// Re-declared with new only to map the base value to the DateCreated column; reads and
        /// writes still go to base.Created, and Changed and IsDeleted below work the same way.
        /// </summary>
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

        /// <summary>
        /// The ref parameter is not reassigned; only Name is copied onto the object passed in.
        /// </summary>
        public void Clone(ref CrewSkill refCrewSkill) {
            refCrewSkill.Name = Name;
        }

        public override string ToString() {
            return Name;
        }
    }
}
