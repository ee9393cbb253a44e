/*
 * Stores a directed link from a parent person to a child person in the "personcontactrelations"
 * table. Clone either shares the child, or, when cloneChild is set, builds a new person of the
 * same subtype, copies the child into it and enqueues it as new before linking it.
 * LoadPersonContactRelationsForOwner filters the current DataCollection's relation collection held
 * in memory.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass("personcontactrelations", "DateCreated", "DateChanged", "Deleted")]
    public class PersonContactRelation : StorableBase
    {
        private Person _parent;
        private Person _child;

        [StorableProperty]
        public Person Parent
        {
            get => _parent;
            set => SetPropertyField(ref _parent, value, nameof(Parent));
        }

        [StorableProperty]
        public Person Child
        {
            get => _child;
            set => SetPropertyField(ref _child, value, nameof(Child));
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        /// <summary>
        /// Cloned Obejkt erstellen
        /// </summary>
        /// <param name="personContactRelation"></param>
        /// <param name="cloneChild"></param>
        public void Clone(ref PersonContactRelation personContactRelation, bool cloneChild = false)
        {
            //Child rauskopieren
            if (cloneChild && Child != null)
            {
                //Kopieren
                Person newPerson = null;

                // The subtype follows PersonType: Customer gives a Customer, Supplier a Supplier,
                // Crew a Crew, and User a PersonUser.
                if (Child.PersonType == PersonType.Customer)
                {
                    newPerson = new Customer();
                }

                else if (Child.PersonType == PersonType.Supplier)
                {
                    newPerson = new Supplier();
                }

                else if (Child.PersonType == PersonType.Crew)
                {
                    newPerson = new Crew();
                }
                else if (Child.PersonType == PersonType.User)
                {
                    newPerson = new PersonUser();
                }

                // PersonType is set before the copy and is read again for the Enqueue call.
                newPerson.PersonType = Child.PersonType;


                // newPerson is passed by ref, so Person.Clone may replace the instance. The lines
                // after this use whatever it holds afterward.
                Child.Clone(ref newPerson, true, true, true, true, true, true, true);


                // Registers the copy with the current DataCollection using EditMode.New and its
                // PersonType, and only then links it as the child.
                PersonStoringController.Enqueue(DataCollection.CurrentInstance, EditMode.New, newPerson.PersonType, newPerson);
                personContactRelation.Child = newPerson;
            }
            else
            {
                // Without cloneChild, or when there is no child, both relations point to the same
                // child object.
                personContactRelation.Child = Child;
            }

            // The parent is always shared, never copied.
            personContactRelation.Parent = Parent;
        }

        /// <summary>
        /// Personen Kontaktrelationen ermitteln
        /// </summary>
        /// <param name="ownerHashcode"></param>
        /// <returns></returns>
        public static List<PersonContactRelation> LoadPersonContactRelationsForOwner(string ownerHashcode)
        {
            // Skips relations that lack either end and soft-deleted ones. Hashcodes are compared
            // with ordinal `==`. The result is a new list and is empty when nothing matches.
            return DataCollection.CurrentInstance.PersonContactRelations.Where(p => p.Parent != null && p.Child != null && p.Parent.Hashcode == ownerHashcode && !p.IsDeleted).ToList();

        }

        /// <summary>
        /// Ausgabe
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A relation displays as its child, and as an empty string when it has no child.
            if (Child == null)
            {
                return String.Empty;
            }
            return Child.ToString();
        }
    }
}
