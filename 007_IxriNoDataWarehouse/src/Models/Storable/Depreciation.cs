/*
 * Storable depreciation rule with a name and a period in whole years, mapped to the depreciations
 * table, with its created, changed and deleted values under the column names from the
 * StorableClass flags; Clone copies the two rule values and ToString shows the name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable {
    /// <summary>
    /// A depreciation rule: name and period in years over which an article loses its value,
    /// stored in the table depreciations
    /// </summary>
    [StorableClass(
        TableName = "depreciations",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted"
        )]
    public class Depreciation: StorableBase, IStorableBase {
        private String _name;
        private int _periodYears;

        [StorableProperty]
        public String Name {
            get {
                return _name;
            }
            set {
                SetPropertyField(ref _name, value, "Name");
            }
        }

        [StorableProperty]
        public int PeriodYears {
            get {
                return _periodYears;
            }
            set {
                // No range check: zero or negative years are stored as given.
                SetPropertyField(ref _periodYears, value, "PeriodYears");
            }
        }

        /// <summary>
        /// new hides the base property only to attach the DateCreated column name; the value itself
        /// stays in base.Created, and Changed and IsDeleted work the same way.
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
        /// Copies Name and PeriodYears; the target keeps its own hashcode and dates.
        /// </summary>
        public void Clone(ref Depreciation refDepreciation) {
            // The ref parameter is not reassigned; only the two fields are set on the object
            // passed in.
            refDepreciation.Name = Name;
            refDepreciation.PeriodYears = PeriodYears;
        }

        public override string ToString() {
            return Name;
        }
    }
}
