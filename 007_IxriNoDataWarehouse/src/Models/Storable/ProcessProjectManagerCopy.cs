/*
 * Archive copy of a project manager person, stored in process_projectmanagercopies and marked
 * ISyncable and IArchiveCopy. The class is set to DeclaredPropertiesOnly. Each inherited value it
 * keeps is redeclared here with new, tagged StorableProperty and forwarded to the base member, so
 * the PersonUser base still holds the data. Load, Store and Update hand this object to the generic
 * storable controller of the current DataCollection instance. The title lives in a private Title
 * object whose Name is stored through CachedTitle.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.Core.Synchronization.Models;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "process_projectmanagercopies", PropertyMode = StorableClass.GetPropertyMode.DeclaredPropertiesOnly)]
    public class ProcessProjectManagerCopy : PersonUser, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// Created once here and never reassigned in this class, so Title and CachedTitle never
        /// reach a null Title object.
        /// </summary>
        private Title _title = new Title();

        /// <summary>
        /// Backing field for SourceHashcode, written through SetPropertyField.
        /// </summary>
        private string _sourceHashcode;

        /// <summary>
        /// Loading goes to the shared generic controller of DataCollection.CurrentInstance rather
        /// than to base behaviour; Store and Update below follow the same route.
        /// </summary>
        public override void Load()
        {
            DataCollection.CurrentInstance.GenericStorableController.Load(this);
        }
        public override void Store()
        {
            DataCollection.CurrentInstance.GenericStorableController.Store(this);
        }

        public override void Update()
        {
            DataCollection.CurrentInstance.GenericStorableController.Update(this);
        }
        [StorableProperty]
        public string SourceHashcode
        {
            get => _sourceHashcode;
            set => SetPropertyField(ref _sourceHashcode, value);
        }
        /// <summary>
        /// This and the following redeclared members only forward to the base properties; hiding
        /// them with new lets each one carry the StorableProperty tag on this class.
        /// </summary>
        [StorableProperty]
        public new string Company
        {
            get => base.Company;
            set => base.Company = value;
        }
        [StorableProperty]
        public new string Name2
        {
            get => base.Name2;
            set => base.Name2 = value;
        }
        [StorableProperty]
        public new string Street
        {
            get => base.Street;
            set => base.Street = value;
        }
        [StorableProperty]
        public new string Zipcode
        {
            get => base.Zipcode;
            set => base.Zipcode = value;
        }
        [StorableProperty]
        public new string City
        {
            get => base.City;
            set => base.City = value;
        }
        /// <summary>
        /// Stored under the column CountryISOCode rather than under the property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "CountryISOCode")]
        public new Country Country
        {
            get => base.Country;
            set => base.Country = value;
        }
        [StorableProperty]
        public new string AddressAddition
        {
            get => base.AddressAddition;
            set => base.AddressAddition = value;
        }
        [StorableProperty]
        public new string AddressAddition2
        {
            get => base.AddressAddition2;
            set => base.AddressAddition2 = value;
        }
        [StorableProperty]
        public new string AddressAddition3
        {
            get => base.AddressAddition3;
            set => base.AddressAddition3 = value;
        }
        [StorableProperty]
        public new string WebAddress
        {
            get => base.WebAddress;
            set => base.WebAddress = value;
        }
        [StorableProperty]
        public new Salutation Gender
        {
            get => base.Gender;
            set => base.Gender = value;
        }
        /// <summary>
        /// CachedTitle is the stored form of the title: it reads and writes Title.Name and maps to
        /// the column named Title.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Title")]
        public string CachedTitle
        {
            get { return this.Title.Name; }
            set { this.Title.Name = value; }
        }

        /// <summary>
        /// The setter discards its value, so assigning a Title to this copy leaves it unchanged;
        /// change the title through CachedTitle or Title.Name instead.
        /// </summary>
        public new Title Title
        {
            get { return this._title; }
            set { }
        }

        [StorableProperty]
        public new string Firstname
        {
            get => base.Firstname;
            set => base.Firstname = value;
        }
        [StorableProperty]
        public new string Lastname
        {
            get => base.Lastname;
            set => base.Lastname = value;
        }
        [StorableProperty]
        public new string Tel
        {
            get => base.Tel;
            set => base.Tel = value;
        }
        [StorableProperty]
        public new string Tel2
        {
            get => base.Tel2;
            set => base.Tel2 = value;
        }
        [StorableProperty]
        public new string Mobile
        {
            get => base.Mobile;
            set => base.Mobile = value;
        }
        [StorableProperty]
        public new string Fax
        {
            get => base.Fax;
            set => base.Fax = value;
        }
        [StorableProperty]
        public new string Email
        {
            get => base.Email;
            set => base.Email = value;
        }
        /// <summary>
        /// Every read first calls DebugController.CheckSourceHashcodesForProcessV132 and then
        /// returns the base value; writes go straight to the base.
        /// </summary>
        [StorableProperty]
        public override string Hashcode
        {
            get
            {
                DataWarehouse.Controller.DebugController.CheckSourceHashcodesForProcessV132();
                return base.Hashcode;
            }
            set
            {
                base.Hashcode = value;
            }
        }
        /// <summary>
        /// Created, Changed and IsDeleted are redeclared like the other base members so that they
        /// are tagged on this class too.
        /// </summary>
        [StorableProperty]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }
        [StorableProperty]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }
        [StorableProperty]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }
    }
}
