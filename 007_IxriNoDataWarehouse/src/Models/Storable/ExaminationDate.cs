using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Represents the storable examination date entity in the system.
    /// </summary>
    /// <remarks>
    /// This class is mapped to a table in the database named "examinationdates".
    /// It inherits from <c>StorableBase</c>, enabling automatic tracking of updates
    /// to its properties. The primary purpose of this class is to hold records that
    /// indicate examination dates along with their related ownership and grouping information.
    /// </remarks>
    [StorableClass(TableName = "examinationdates")]
    public class ExaminationDate : StorableBase
    {
        /// <summary>
        /// Represents the type of owner associated with an examination date.
        /// </summary>
        public OwnerType _ownerType;

        /// <summary>
        /// Stores the unique hashcode identifying the owner of the examination record.
        /// </summary>
        /// <remarks>
        /// This value is used to link the examination date with its owner.
        /// </remarks>
        public string _ownerHashcode;

        /// <summary>
        /// Represents the group of examination dates this examination date belongs to.
        /// This group is used to organize related examination dates.
        /// </summary>
        public ExaminationDateGroup _examinationDateGroup;

        /// <summary>
        /// Represents the last examination date associated with an object, containing an optional value.
        /// </summary>
        /// <remarks>
        /// This property is used to retrieve or store the most recent examination date. The value is nullable,
        /// indicating that no date has been set or retrieved, if applicable.
        /// </remarks>
        public Nullable<DateTime> _lastExaminationDate;

        /// <summary>
        /// Represents the next examination date associated with an entity.
        /// </summary>
        public Nullable<DateTime> _nextExaminationDate;

        /// <summary>
        /// Represents the entity type to which the examination date belongs.
        /// This property corresponds to a database column named "OwnerType".
        /// </summary>
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            // The backing fields of this class are public. Assigning them directly bypasses
            // SetPropertyField, and that change is not tracked.
            get
            {
                return _ownerType;
            }
            set
            {
                // OwnerType and OwnerHashcode together identify the record an examination date
                // belongs to. OwnerType is stored under the column name pinned in the attribute.
                SetPropertyField(ref _ownerType, value);
            }
        }

        /// <summary>
        /// Represents the hashcode identifier of the owner associated with the examination date.
        /// </summary>
        [StorableProperty]
        public string OwnerHashcode
        {
            get
            {
                return _ownerHashcode;
            }
            set
            {
                SetPropertyField(ref _ownerHashcode, value);
            }
        }

        /// <summary>
        /// Represents the examination date group associated with the current examination date.
        /// </summary>
        [StorableProperty]
        public ExaminationDateGroup ExaminationDateGroup
        {
            get
            {
                return _examinationDateGroup;
            }
            set
            {
                SetPropertyField(ref _examinationDateGroup, value);
            }
        }

        /// <summary>
        /// Gets or sets the last recorded examination date.
        /// </summary>
        [StorableProperty]
        public Nullable<DateTime> LastExaminationDate
        {
            get
            {
                return _lastExaminationDate;
            }
            set
            {
                // Both dates are nullable, and nothing here checks that the next date comes after
                // the last one.
                SetPropertyField(ref _lastExaminationDate, value);
            }
        }

        /// <summary>
        /// Gets or sets the date of the next examination.
        /// </summary>
        [StorableProperty]
        public Nullable<DateTime> NextExaminationDate
        {
            get
            {
                return _nextExaminationDate;
            }
            set
            {
                SetPropertyField(ref _nextExaminationDate, value);
            }
        }
    }
}
