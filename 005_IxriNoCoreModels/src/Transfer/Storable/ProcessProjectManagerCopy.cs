/*
 * Stores a project manager snapshot in process_projectmanagercopies by reusing Person for its data
 * and redeclaring selected Person members here with StorableProperty. Each redeclared property
 * only forwards to the base property, so the values live in Person and the hiding declaration
 * carries the attribute on this type. Only SourceHashcode has its own backing field.
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "process_projectmanagercopies", PropertyMode = StorableClass.GetPropertyMode.Overridden)]
    public class ProcessProjectManagerCopy : Person
    {
        /// <summary>
        /// Has its own field rather than forwarding to Person, and is written through
        /// SetPropertyField like the other storable types.
        /// </summary>
        private string _sourceHashcode;
        [StorableProperty]
        public string SourceHashcode
        {
            get => _sourceHashcode; set => SetPropertyField(ref _sourceHashcode, value);
        }


        /// <summary>
        /// These members are hidden with new rather than overridden, so code holding the object as
        /// a Person reaches the base member directly. Both paths still read and write the same base
        /// value, so they never diverge.
        /// </summary>
        [StorableProperty]
        public new string Company
        {
            get => base.Company;
            set => base.Company = value;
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

        [StorableProperty]
        public new string AddressAddition3
        {
            get => base.AddressAddition3;
            set => base.AddressAddition3 = value;
        }

        [StorableProperty]
        public new String Firstname
        {
            get => base.Firstname;
            set => base.Firstname = value;
        }

        [StorableProperty]
        public new String Lastname
        {
            get => base.Lastname;
            set => base.Lastname = value;
        }

        [StorableProperty]
        public new String Tel
        {
            get => base.Tel;
            set => base.Tel = value;
        }

        [StorableProperty]
        public new String Tel2
        {
            get => base.Tel2;
            set => base.Tel2 = value;
        }

        [StorableProperty]
        public new String Email
        {
            get => base.Email;
            set => base.Email = value;
        }


        /// <summary>
        /// Hashcode is overridden instead of hidden, so virtual calls through a Person reference
        /// also land here.
        /// </summary>
        [StorableProperty]
        public override string Hashcode
        {
            get => base.Hashcode;
            set => base.Hashcode = value;
        }

        [StorableProperty]
        public new System.DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty]
        public new System.DateTime Changed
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
