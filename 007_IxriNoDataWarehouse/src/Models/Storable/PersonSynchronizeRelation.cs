/*
 * Stores a pairing of two persons in the "personsynchronizerelations" table, with both ends as
 * stored properties plus the usual created, changed and deleted columns. Clone copies only the two
 * person references onto an instance the caller supplies.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass("personsynchronizerelations", "DateCreated", "DateChanged", "Deleted")]
    public class PersonSynchronizeRelation : StorableBase
    {
        private Person _person1;
        private Person _person2;

        /// <summary>
        /// OtherPerson is a plain auto-property. It has no StorableProperty attribute, bypasses
        /// SetPropertyField and is not copied by Clone.
        /// </summary>
        public Person OtherPerson { get; set; }

        [StorableProperty]
        public Person Person1
        {
            get => _person1;
            set => SetPropertyField(ref _person1, value, nameof(Person1));
        }

        [StorableProperty]
        public Person Person2
        {
            get => _person2;
            set => SetPropertyField(ref _person2, value, nameof(Person2));
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        /// <summary>
        /// Kopieren
        /// </summary>
        /// <param name="personSynchronizeRelation"></param>
        public void Clone(ref PersonSynchronizeRelation personSynchronizeRelation)
        {
            // The target must already exist. Both persons are shared as references, not
            // duplicated.
            personSynchronizeRelation.Person1 = Person1;
            personSynchronizeRelation.Person2 = Person2;
        }
    }
}
