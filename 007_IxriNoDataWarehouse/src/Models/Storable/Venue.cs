/*
 * Stores a venue in the "venues" table as an IPostalAddress, with a name, address fields, three
 * address additions, three detail lines and two sets of contact data. Every setter goes through
 * SetPropertyField with nameof, so renaming a property keeps its name in step. Unlike the other
 * records, its StorableClass attribute names no created, changed or deleted columns, and it
 * redeclares none of them. Cloning is left to GenericCloneController instead of being written
 * field by field.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass("venues")]
    public class Venue : StorableBase, IPostalAddress, ICloneable<Venue>
    {

        private string _name;
        private string _street;
        private string _city;
        private string _zipcode;
        /// <summary>
        /// Assignment and Country are object references. Country has its column name overridden
        /// below.
        /// </summary>
        private Assignment _assignment;
        private Country _country;
        private string _addressAddition;
        private string _addressAddition2;
        private string _addressAddition3;

        private string _details;
        private string _details2;
        private string _details3;

        private string _contactName;
        private string _contactPhone;
        private string _contactMail;

        private string _contact2Name;
        private string _contact2Phone;
        private string _contact2Mail;

        [StorableProperty]
        public string Name { get => _name; set => SetPropertyField(ref _name, value, nameof(Name)); }

        [StorableProperty]
        public string Street { get => _street; set => SetPropertyField(ref _street, value, nameof(Street)); }

        [StorableProperty]
        public string City { get => _city; set => SetPropertyField(ref _city, value, nameof(City)); }

        [StorableProperty]
        public string Zipcode { get => _zipcode; set => SetPropertyField(ref _zipcode, value, nameof(Zipcode)); }

        [StorableProperty]
        public Assignment Assignment { get => _assignment; set => SetPropertyField(ref _assignment, value, nameof(Assignment)); }

        /// <summary>
        /// Country is stored in the column CountryHashcode rather than under its property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "CountryHashcode")]
        public Country Country { get => _country; set => SetPropertyField(ref _country, value, nameof(Country)); }

        /// <summary>
        /// The three address additions are separate columns, filled independently; none depends on
        /// another.
        /// </summary>
        [StorableProperty]
        public string AddressAddition { get => _addressAddition; set => SetPropertyField(ref _addressAddition, value, nameof(AddressAddition)); }

        [StorableProperty]
        public string AddressAddition2 { get => _addressAddition2; set => SetPropertyField(ref _addressAddition2, value, nameof(AddressAddition2)); }

        [StorableProperty]
        public string AddressAddition3 { get => _addressAddition3; set => SetPropertyField(ref _addressAddition3, value, nameof(AddressAddition3)); }

        [StorableProperty]
        public string Details { get => _details; set => SetPropertyField(ref _details, value, nameof(Details)); }

        [StorableProperty]
        public string Details2 { get => _details2; set => SetPropertyField(ref _details2, value, nameof(Details2)); }

        [StorableProperty]
        public string Details3 { get => _details3; set => SetPropertyField(ref _details3, value, nameof(Details3)); }

        /// <summary>
        /// The two contact sets use parallel name, phone and mail columns.
        /// </summary>
        [StorableProperty]
        public string ContactName { get => _contactName; set => SetPropertyField(ref _contactName, value, nameof(ContactName)); }

        [StorableProperty]
        public string ContactPhone { get => _contactPhone; set => SetPropertyField(ref _contactPhone, value, nameof(ContactPhone)); }

        [StorableProperty]
        public string ContactMail { get => _contactMail; set => SetPropertyField(ref _contactMail, value, nameof(ContactMail)); }

        [StorableProperty]
        public string Contact2Name { get => _contact2Name; set => SetPropertyField(ref _contact2Name, value, nameof(Contact2Name)); }

        [StorableProperty]
        public string Contact2Phone { get => _contact2Phone; set => SetPropertyField(ref _contact2Phone, value, nameof(Contact2Phone)); }

        [StorableProperty]
        public string Contact2Mail { get => _contact2Mail; set => SetPropertyField(ref _contact2Mail, value, nameof(Contact2Mail)); }

        /// <summary>
        /// ToString Überschreiben
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns Name as it is, so a venue without a name displays as null.
            return Name;
        }

        /// <summary>
        /// Clonen
        /// </summary>
        /// <param name="clonedObject"></param>
        public void Clone(ref Venue clonedObject)
        {
            // GenericCloneController decides which properties are copied. The ref parameter is not
            // reassigned, so clonedObject must already exist.
            GenericCloneController.Clone(this, clonedObject);
        }
    }
}
