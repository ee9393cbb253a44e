/*
 * A storable warehouse record that holds a name, a color code and a postal address, a linked
 * Assignment and Country, and the created, changed and deleted columns named in its class
 * attribute. Most setters pass the new value through SetPropertyField together with the property
 * name. A static cache hands out placeholder warehouses keyed by a translation code. Display text,
 * ordering and the StoragePlaces lookup all rely on Name and Hashcode, and StoragePlaces matches
 * Hashcode against the places held by DataCollection.CurrentInstance.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "warehouse", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Warehouse : StorableBase, IPostalAddress, IComparable
    {
        /// <summary>
        /// Backing fields for the storable properties below. Each setter writes through
        /// SetPropertyField except Assignment, which assigns its field directly.
        /// </summary>
        private string _name;
        private string _colorCode;
        private string _street;
        private string _city;
        private string _zipcode;
        private string _assignmentHashcode;
        private Assignment _assignment;
        private Country _country;
        private string _addressAddition;
        private string _addressAddition2;
        private string _addressAddition3;
        public Warehouse() {}

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set
            {
                SetPropertyField(ref _name, value, "Name");
            }
        }
        [StorableProperty]
        public string ColorCode
        {
            get { return _colorCode; }
            set
            {
                SetPropertyField(ref _colorCode, value, "ColorCode");
            }
        }
        [StorableProperty]
        public string Street
        {
            get { return _street; }
            set
            {
                SetPropertyField(ref _street, value, "Street");
            }
        }
        [StorableProperty]
        public string City
        {
            get { return _city; }
            set
            {
                SetPropertyField(ref _city, value, "City");
            }
        }
        [StorableProperty]
        public string Zipcode
        {
            get { return _zipcode; }
            set
            {
                SetPropertyField(ref _zipcode, value, "Zipcode");
            }
        }
        [StorableProperty]
        public string AssignmentHashcode
        {
            get { return _assignmentHashcode; }
            set
            {
                SetPropertyField(ref _assignmentHashcode, value, "AssignmentHashcode");
            }
        }
        [StorableProperty]
        public Assignment Assignment
        {
            get { return _assignment; }
            set
            {
                // The object field is set without SetPropertyField; only the derived
                // AssignmentHashcode goes through it. Clearing the assignment with null also
                // clears the hashcode, so the two never disagree after a set.
                _assignment = value;
                if (_assignment != null)
                    AssignmentHashcode = _assignment.Hashcode;
                else
                {
                    AssignmentHashcode = null;
                }
            }
        }
        /// <summary>
        /// The Country object is mapped to the CountryHashcode column rather than a column named
        /// after the property.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "CountryHashcode")]
        public Country Country
        {
            get { return _country; }
            set
            {
                SetPropertyField(ref _country, value, "Country");
            }
        }
        [StorableProperty]
        public string AddressAddition
        {
            get { return _addressAddition; }
            set
            {
                SetPropertyField(ref _addressAddition, value, "AddressAddition");
            }
        }
        [StorableProperty]
        public string AddressAddition2
        {
            get { return _addressAddition2; }
            set
            {
                SetPropertyField(ref _addressAddition2, value, "AddressAddition2");
            }
        }
        [StorableProperty]
        public string AddressAddition3
        {
            get { return _addressAddition3; }
            set
            {
                SetPropertyField(ref _addressAddition3, value, "AddressAddition3");
            }
        }
        /// <summary>
        /// Hides the base property with new so it can carry a column mapping; DateCreated,
        /// DateChanged and Deleted match the flag names given in the StorableClass attribute.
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
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Copies only the name, prefixed with the translated "CopyOf" text, so "Main" becomes
        /// "&lt;CopyOf&gt; Main"; address, country and assignment are left as they are on the
        /// target.
        /// </summary>
        public void Clone(ref Warehouse clonedWarehouse)
        {
            clonedWarehouse.Name = string.Format("{0} {1}", Configuration.Instance.TranslationCollection.GetTranslation("CopyOf"), Name);
        }

        /// <summary>
        /// Has no StorableProperty attribute, so unlike the mapped properties above it is not given
        /// a column.
        /// </summary>
        public bool IsDummyWarehouse { get; set; }

        /// <summary>
        /// Goes through the dummy cache under the key "NullWarehouse", so every call returns the
        /// same instance.
        /// </summary>
        public static Warehouse NullWarehouse { get
            {
                return GetDummyWarehouse("NullWarehouse");
            }
        }

        private static Warehouse _nullWarehouse;


        /// <summary>
        /// Static and shared by all callers; entries are only ever added, one per translation code.
        /// </summary>
        private static Dictionary<string, Warehouse> _dummyWarehouses = new Dictionary<string, Warehouse>();


        /// <summary>
        /// Builds a placeholder on the first request for a code and returns the cached one
        /// afterwards. Its Hashcode is the translation code itself, and its Name is the translated
        /// text.
        /// </summary>
        public static Warehouse GetDummyWarehouse(string translationCode)
        {

            Warehouse dummyWarehouse = null;
            if (_dummyWarehouses.ContainsKey(translationCode))
            {
                dummyWarehouse = _dummyWarehouses[translationCode];
            }
            else
            {
                dummyWarehouse = new Warehouse();
                dummyWarehouse.IsDummyWarehouse = true;
                dummyWarehouse.Hashcode = translationCode;
                dummyWarehouse.Name = DataCollection.CurrentInstance.GetTranslation(translationCode);
                _dummyWarehouses.Add(translationCode, dummyWarehouse);
            }

            return dummyWarehouse;
        }

        public override string ToString()
        {
            return Name;
        }

        public string NameAndCity
        {
            // With Name "Depot A" and City "Springfield" this gives "Depot A (Springfield)"; a
            // null or empty city gives just "Depot A".
            get { return !string.IsNullOrEmpty(City) ? Name + " (" + City + ")" : Name; }
        }

        /// <summary>
        /// Orders by the ToString text, which is Name, using culture-sensitive string comparison.
        /// Any obj that is not a Warehouse compares as equal (0).
        /// </summary>
        public int CompareTo(object obj)
        {
            var warehouse = obj as Warehouse;
            if (warehouse == null) return 0;
            return ToString().CompareTo(warehouse.ToString());
        }

        /// <summary>
        /// Filters the global place list again on each get and returns a new list. A place with no
        /// Warehouse yields null and is left out whenever this warehouse has a hashcode.
        /// </summary>
        public List<WarehouseStoragePlace> StoragePlaces { get
            {
                return DataCollection.CurrentInstance.WarehouseStoragePlaces.Where(w => w.Warehouse?.Hashcode == Hashcode).ToList();
            }
        }
    }
}
