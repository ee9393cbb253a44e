/*
 * Holds a relation between a parent Person and a child Person, stored in the
 * personaddressrelations table with creation, change and deleted-flag columns mapped onto the base
 * class timestamps. Clone copies the relation into an instance the caller supplies, and can
 * duplicate the child person and queue that duplicate for storage.
 * LoadPersonAddressRelationsForOwner filters the in-memory DataCollection.CurrentInstance list and
 * does not query the database.
 */
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "personaddressrelations", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class PersonAddressRelation : StorableBase
    {
		#region Properties

		private Person _parent;
        [StorableProperty]
        public Person Parent
        {
            get { return _parent; }
            // SetPropertyField takes the field by ref together with the property name, so writes
            // go through the base class instead of assigning the field directly.
            set { this.SetPropertyField<Person>(ref _parent, value, "Parent"); }
        }

        private Person _child;
        [StorableProperty]
        public Person Child
        {
            get { return _child; }
            set { this.SetPropertyField<Person>(ref _child, value, "Child"); }
        }

        /// <summary>
        /// The new modifiers re-expose the base timestamps and the deleted flag so that
        /// StorableProperty can give them the column names declared on the class attribute.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get { return base.Created; } set { base.Created = value; } }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get { return base.Changed; } set { base.Changed = value; } }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get { return base.IsDeleted; } set { base.IsDeleted = value; } }

        #endregion
        #region Code
        /// <summary>
        /// Fills the supplied instance rather than returning one, so the caller must pass a
        /// non-null target. Parent is always shared by reference. Child is also shared unless
        /// cloneChild is set and a child exists.
        /// </summary>
        public void Clone(ref PersonAddressRelation personAddressRelation, bool cloneChild = false)
        {
            if (cloneChild && Child != null)
            {
                Person child = null;

                // The concrete subtype is chosen from the child's PersonType, so the duplicate has
                // the same runtime type as the original.
                if (Child.PersonType == PersonType.Customer)
                    child = new Customer();
                else if (Child.PersonType == PersonType.Supplier)
                    child = new Supplier();
                else if (Child.PersonType == PersonType.Crew)
                    child = new Crew();
                else if (Child.PersonType == PersonType.User)
                    child = new PersonUser();

                child.PersonType = Child.PersonType;

                Child.Clone(ref child, true, true, true, true, true, true, true);

                // The duplicate is queued as a new person, so it is persisted apart from the
                // original; the relation then points at the duplicate.
                PersonStoringController.Enqueue(DataCollection.CurrentInstance, EditMode.New, child.PersonType, child, null);
                personAddressRelation.Child = child;
            }
            else
                personAddressRelation.Child = Child;

            personAddressRelation.Parent = Parent;
        }

        public static List<PersonAddressRelation> LoadPersonAddressRelationsForOwner(string ownerHashcode)
        {
            // A relation is returned only when it has a child, its parent's Hashcode equals
            // ownerHashcode and it is not deleted. When ownerHashcode is null, relations whose
            // parent is null also match.
            return DataCollection.CurrentInstance.PersonAddressRelations.Where(P =>
            {
                if (P.Child != null)
                {
                    if (P.Parent?.Hashcode == ownerHashcode)
                    {
                        return (!P.IsDeleted);
                    }
                }

                return false;
            }).ToList();
        }

        public override string ToString()
        {
            // The display text comes from the child person; a relation without a child shows as an
            // empty string.
            if (Child == null)
                return string.Empty;

            return Child.ToString();
        }
        #endregion
    }
}
