/*
 * Maps a group of persons onto the "persongroup" table, with every setter going through
 * SetPropertyField. The base date and deletion members are re-exposed so their attributes can bind
 * them to the DateCreated, DateChanged and Deleted columns. Groups sort by Name through
 * IComparable.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "persongroup", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class PersonGroup : StorableBase, IComparable
    {
        private PersonType _personType;
        private string _name;
        private string _billingSettingsHashcode;
        private decimal _targetMargin;

        [StorableProperty(ColumnOverrideName = "PersonType")]
        public PersonType PersonType
        {
            get => _personType;
            set => SetPropertyField(ref _personType, value, nameof(PersonType));
        }

        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value, nameof(Name));
        }


        /// <summary>
        /// The column name differs from the property name, so the override binds this property to
        /// UserBillingSettingsHashcode.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "UserBillingSettingsHashcode")]
        public string BillingSettingsHashcode
        {
            get => _billingSettingsHashcode;
            set => SetPropertyField(ref _billingSettingsHashcode, value, nameof(BillingSettingsHashcode));
        }

        [StorableProperty]
        public decimal TargetMargin
        {
            get => _targetMargin;
            set => SetPropertyField(ref _targetMargin, value, nameof(TargetMargin));
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        public PersonGroup()
        {
            // Assigning through the setter means SetPropertyField already runs during
            // construction.
            PersonType = PersonType.Undefined;
        }

        /// <summary>
        /// Copies only PersonType and Name. The target keeps its own BillingSettingsHashcode,
        /// TargetMargin and dates.
        /// </summary>
        public void Clone(ref PersonGroup clonedPersonGroup)
        {
            clonedPersonGroup.PersonType = PersonType;
            clonedPersonGroup.Name = Name;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// This is an explicit implementation, so it is reached only through IComparable, as in a
        /// non-generic sort. Passing an object that is not a PersonGroup throws on the cast, and a
        /// null object throws when its Name is read.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            PersonGroup fooGroup = (PersonGroup)obj;
            // The comparison is culture-sensitive, and a null Name sorts before any string. For
            // example, "Alpha" against "Beta" gives a negative result.
            return string.Compare(Name, fooGroup.Name);
        }
    }
}
