/*
 * Keeps an archive copy of a person user under the table "process_agentcopies", with the class
 * attribute set to the Marked property mode. Load, Store and Update hand the whole object to the
 * generic storable controller of the current DataCollection instance. Inherited fields are
 * redeclared with new and StorableProperty and forwarded to the PersonUser base, while
 * SourceHashcode and the title are kept in this class's own fields. The title is stored as a plain
 * string column that reads and writes the name of a Title object which belongs to this instance.
 */
using System;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using Attributes = IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [Attributes.StorableClass(TableName = "process_agentcopies",
        PropertyMode = Attributes.StorableClass.GetPropertyMode.Marked)]
    public class ProcessAgentCopy : PersonUser, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// Backing field for SourceHashcode. It belongs to this class rather than to the base, so
        /// it is stored alongside the copied base fields.
        /// </summary>
        private string _sourceHashcode;
        
        /// <summary>
        /// Created together with the copy and never replaced, because the Title setter discards its
        /// value. CachedTitle therefore always has an object to read and write.
        /// </summary>
        private Title _title = new Title();

        
        
        /// <summary>
        /// Load, Store and Update use the instance held in DataCollection.CurrentInstance at the
        /// time of the call, so that instance must be set before the copy is persisted.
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
        
        [Attributes.StorableProperty]
        public string SourceHashcode
        {
            get => _sourceHashcode;
            // Uses SetPropertyField, unlike the forwarding members, which hand assignments
            // straight to the base setters.
            set => SetPropertyField(ref _sourceHashcode, value);
        }

        [Attributes.StorableProperty]
        public new string Company
        {
            get { return base.Company; }
            set { base.Company = value; }
        }

        [Attributes.StorableProperty]
        public new string Name2
        {
            get { return base.Name2; }
            set { base.Name2 = value; }
        }

        [Attributes.StorableProperty]
        public new string Street
        {
            get { return base.Street; }
            set { base.Street = value; }
        }

        [Attributes.StorableProperty]
        public new string Zipcode
        {
            get { return base.Zipcode; }
            set { base.Zipcode = value; }
        }

        [Attributes.StorableProperty]
        public new string City
        {
            get { return base.City; }
            set { base.City = value; }
        }

        /// <summary>
        /// The Country object is stored in the column CountryISOCode instead of a column named
        /// after the property.
        /// </summary>
        [Attributes.StorableProperty(ColumnOverrideName = "CountryISOCode")]
        public new Country Country
        {
            get { return base.Country; }
            set { base.Country = value; }
        }

        [Attributes.StorableProperty]
        public new string AddressAddition
        {
            get { return base.AddressAddition; }
            set { base.AddressAddition = value; }
        }

        [Attributes.StorableProperty]
        public new string AddressAddition2
        {
            get { return base.AddressAddition2; }
            set { base.AddressAddition2 = value; }
        }

        [Attributes.StorableProperty]
        public new string AddressAddition3
        {
            get { return base.AddressAddition3; }
            set { base.AddressAddition3 = value; }
        }

        [Attributes.StorableProperty]
        public new string WebAddress
        {
            get { return base.WebAddress; }
            set { base.WebAddress = value; }
        }

        [Attributes.StorableProperty]
        public new Salutation Gender
        {
            get { return base.Gender; }
            set { base.Gender = value; }
        }

        /// <summary>
        /// Maps the column "Title" to the name of the owned Title object. Loading a row therefore
        /// fills Title.Name in place, and storing writes Title.Name back out.
        /// </summary>
        [Attributes.StorableProperty(ColumnOverrideName = "Title")]
        public string CachedTitle
        {
            get { return Title.Name; }
            set { Title.Name = value; }
        }

        /// <summary>
        /// This property is not marked StorableProperty, so it reaches storage only through
        /// CachedTitle.
        /// </summary>
        public Title Title
        {
            get { return _title; }
            // Assignments are discarded, so the _title object stays the one CachedTitle works on.
            // To change the title, set CachedTitle or Title.Name instead.
            set { /*ignore*/ }
        }

        [Attributes.StorableProperty]
        public new string Firstname
        {
            get { return base.Firstname; }
            set { base.Firstname = value; }
        }

        [Attributes.StorableProperty]
        public new string Lastname
        {
            get { return base.Lastname; }
            set { base.Lastname = value; }
        }

        [Attributes.StorableProperty]
        public new string Tel
        {
            get { return base.Tel; }
            set { base.Tel = value; }
        }

        [Attributes.StorableProperty]
        public new string Tel2
        {
            get { return base.Tel2; }
            set { base.Tel2 = value; }
        }

        [Attributes.StorableProperty]
        public new string Mobile
        {
            get { return base.Mobile; }
            set { base.Mobile = value; }
        }

        [Attributes.StorableProperty]
        public new string Fax
        {
            get { return base.Fax; }
            set { base.Fax = value; }
        }

        [Attributes.StorableProperty]
        public new string Email
        {
            get { return base.Email; }
            set { base.Email = value; }
        }

        /// <summary>
        /// This is an override, so reads through a PersonUser reference also run the debug check
        /// before they get the base value.
        /// </summary>
        [Attributes.StorableProperty]
        public override string Hashcode
        {
            get
            {
                DebugController.CheckSourceHashcodesForProcessV132();
                
                return base.Hashcode;
            }
            set { base.Hashcode = value; }
        }

        [Attributes.StorableProperty]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [Attributes.StorableProperty]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [Attributes.StorableProperty]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
    }
}
