/*
 * Saves a person together with everything it owns. Update is the entry point and runs in a fixed
 * order: specified documents, the definition, documents, images, notices, relations,
 * synchronization and property values; it then stamps Changed and may raise a PersonChanged flag.
 * Before anything owned is stored, it is stamped with this person's Hashcode and OwnerType.Person
 * so it points back to its owner. Each Removed… list is cleared once it has been handled, so a
 * later call does not process those items again. StoreSpecifiedDocuments stores three certificate
 * documents separately and logs and swallows any failure.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase,
        IStorable,
        IStorableBase,
        IPopupStorable,
        IExportable,
        IImportable,
        IComparable,
        IPostalAddress,
        IProcessTemplateList,
        IPropertyValueHolder,
        IStoringEventListener
    {
        /// <summary>
        /// Each of the three documents has its own try block, so a failure in one is logged and the
        /// other two are still attempted. The matching hashcode field on this person is set only
        /// when that document's Store returns without throwing.
        /// </summary>
        private void StoreSpecifiedDocuments()
        {
            try
            {
                if (RegisterExtract != null)
                {
                    // Owner type and hashcode are set before Store, so the stored document refers
                    // back to this person.
                    RegisterExtract.OwnerType   = OwnerType.Person;
                    RegisterExtract.OwnerHashcode     = Hashcode;
                    RegisterExtract.Store();
                    // This is read after Store, so the person keeps whatever hashcode the document
                    // holds once it has been stored.
                    RegisterExtractHashcode           = RegisterExtract.Hashcode;
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                // Ignore...
            }
            try
            {
                if (TaxIDCertificate != null)
                {
                    TaxIDCertificate.OwnerType   = OwnerType.Person;
                    TaxIDCertificate.OwnerHashcode     = Hashcode;
                    TaxIDCertificate.Store();
                    TaxIDCertificateHashcode           = TaxIDCertificate.Hashcode;
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                // Ignore...
            }
            try
            {
                if (IdentificationCertificate != null)
                {
                    IdentificationCertificate.OwnerType   = OwnerType.Person;
                    IdentificationCertificate.OwnerHashcode     = Hashcode;
                    IdentificationCertificate.Store();
                    IdentificationCertificateHashcode           = IdentificationCertificate.Hashcode;
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                // Ignore...
            }
        }

        /// <summary>
        /// Any exception is logged and rethrown. Steps that already finished stay done, and every
        /// later step is skipped.
        /// </summary>
        public virtual void Update()
        {
            try
            {
                // This is taken before any nested update runs. It is used only at the end, to
                // decide whether the PersonChanged flag is raised.
                bool dirtyFlagsDetected = HasDirtyFlags();
                
                UpdateSpecifiedDocuments();

                UpdateDefinition();
                

                UpdateDocuments();

                foreach (var image in Images)
                {
                    image.OwnerHashcode = Hashcode;
                    image.OwnerType = OwnerType.Person;
                }
                
                // New images are stored and existing ones updated, then removed images are
                // deleted. Clearing the removed list stops a second Update from deleting them
                // again.
                StoringHelper.StoreStorables(Images);
                StoringHelper.UpdateStorables(Images);
                StoringHelper.DeleteStorables(RemovedImages);
                RemovedImages.Clear();

                foreach (var notices in Notices)
                {
                    notices.OwnerHashcode = Hashcode;
                    notices.OwnerType = OwnerType.Person;
                }

                // Removed notices are not deleted directly. They are marked IsDeleted and sent
                // through the same HandleStorable path as the live notices.
                RemovedNotices.ForEach(n => n.IsDeleted = true);

                StoringProcessor.HandleStorable(Notices);
                StoringProcessor.HandleStorable(RemovedNotices);
                RemovedNotices.Clear();

                SaveRelations();

                // Persons of type Crew or User are never synchronized. Every other type is.
                if (PersonType != PersonType.Crew &&
                    PersonType != PersonType.User)
                {
                    PersonSynchronizeController.SynchronizePerson(this);
                }

                this.BulkSavePropertyValues();
                Changed = DateTime.Now;

                // For example, a Customer with variation Company and dirty flags gets the flag. A
                // Supplier without dirty flags gets no flag, and neither does a Crew person.
                if (dirtyFlagsDetected &&
                    PersonType.In(PersonType.Customer, PersonType.Supplier) &&
                    PersonVariation.In(PersonVariation.Person, PersonVariation.Company))
                {
                    FlagsController.SetFlag(this, FlagType.PersonChanged, null);
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Three relation kinds follow the same pattern. First the child persons are adjusted, then
        /// the relation lists are handled, then the shared DataCollection instance is updated, and
        /// finally the removed list is cleared.
        /// </summary>
        private void SaveRelations()
        {
            // This will create new people relations and will be stored...
            foreach (PersonContactRelation relation in PersonContactRelations)
            {
                // The child takes this person's group, meta data and address, and points back
                // through ContactParentHashcode. It is marked changed and loaded before it is
                // stored and updated.
                Person childPerson = relation.Child;

                if (childPerson != null)
                {
                    childPerson.PersonGroup = PersonGroup;
                    PersonSynchronizeController.CopyMetaToPerson(this, childPerson);
                    PersonSynchronizeController.CopyAddressToPerson(this, childPerson, true);
                    childPerson.ContactParentHashcode = Hashcode;
                    childPerson.HasChanged = true;
                    childPerson.IsLoaded = true;
                    StoringHelper.StoreStorables(childPerson);
                    StoringHelper.UpdateStorables(childPerson);
                }
            }
            
            foreach (PersonContactRelation relation in RemovedPersonContactRelations)
            {
                Person childPerson = relation.Child;

                if (childPerson != null)
                {
                    // A newly constructed Person is the copy source here. Its address fields
                    // overwrite the address the detached child had inherited, and the child's
                    // parent link is set to null.
                    Person notPresentPerson = new Person();
                    childPerson.PersonGroup = PersonGroup;
                    PersonSynchronizeController.CopyAddressToPerson(notPresentPerson, childPerson, true);
                    childPerson.ContactParentHashcode = null;
                    childPerson.HasChanged = true;
                    childPerson.IsLoaded = true;
                    StoringHelper.StoreStorables(childPerson);
                    StoringHelper.UpdateStorables(childPerson);
                }
            }

            // Current and removed relations are both passed to HandleStorable, in that order.
            StoringProcessor.HandleStorable(PersonContactRelations);
            StoringProcessor.HandleStorable(RemovedPersonContactRelations);

            // The shared in-memory collection is made to match the lists: current relations are
            // added and removed ones are taken out. The removed list is cleared only after this
            // step.
            DataCollection.CurrentInstance.PersonContactRelations.AddUniqueRange(PersonContactRelations);
            DataCollection.CurrentInstance.PersonContactRelations.Remove(RemovedPersonContactRelations);

            RemovedPersonContactRelations.Clear();

            // Address relations work like contact relations with two differences: contact data is
            // copied instead of the address, and the link goes through AddressParentHashcode.
            foreach (PersonAddressRelation relation in PersonAddressRelations)
            {
                Person childPerson = relation.Child;

                if (childPerson != null)
                {
                    childPerson.PersonGroup = PersonGroup;
                    PersonSynchronizeController.CopyContactToPerson(this, childPerson, true);
                    childPerson.AddressParentHashcode = Hashcode;
                    childPerson.HasChanged = true;
                    childPerson.IsLoaded = true;
                    StoringHelper.StoreStorables(childPerson);
                    StoringHelper.UpdateStorables(childPerson);
                }
            }
            
            foreach (PersonAddressRelation relation in RemovedPersonAddressRelations)
            {
                Person childPerson = relation.Child;

                if (childPerson != null)
                {
                    Person notPresentPerson = new Person();
                    childPerson.PersonGroup = PersonGroup;
                    // Contact data from a new Person replaces the data the child had inherited
                    // from this parent.
                    PersonSynchronizeController.CopyContactToPerson(notPresentPerson, childPerson, true);
                    childPerson.AddressParentHashcode = null;
                    childPerson.HasChanged = true;
                    childPerson.IsLoaded = true;
                    StoringHelper.StoreStorables(childPerson);
                    StoringHelper.UpdateStorables(childPerson);
                }
            }

            StoringProcessor.HandleStorable(PersonAddressRelations);
            StoringProcessor.HandleStorable(RemovedPersonAddressRelations);

            DataCollection.CurrentInstance.PersonAddressRelations.AddUniqueRange(PersonAddressRelations);
            DataCollection.CurrentInstance.PersonAddressRelations.Remove(RemovedPersonAddressRelations);

            RemovedPersonAddressRelations.Clear();

            // Default addresses have no child person to adjust. Each one only gets this person as
            // Parent before it is handled.
            foreach (PersonDefaultAddress defaultAddress in PersonDefaultAddresses)
            {
                defaultAddress.Parent = this;
            }

            StoringProcessor.HandleStorable(PersonDefaultAddresses);
            StoringProcessor.HandleStorable(RemovedPersonDefaultAddresses);

            DataCollection.CurrentInstance.PersonDefaultAddresses.AddUniqueRange(PersonDefaultAddresses);
            DataCollection.CurrentInstance.PersonDefaultAddresses.Remove(RemovedPersonDefaultAddresses);

            // The removed default addresses are cleared after the cache update, as with the two
            // relation kinds above.
            RemovedPersonDefaultAddresses.Clear();
        }

        /// <summary>
        /// Documents use the same stamp, store, update, delete and clear sequence as images in
        /// Update. Because this method is public, it can also run on its own.
        /// </summary>
        public void UpdateDocuments()
        {
            foreach (var document in Documents)
            {
                document.OwnerHashcode = Hashcode;
                document.OwnerType = OwnerType.Person;
            }

            StoringHelper.StoreStorables(Documents);
            StoringHelper.UpdateStorables(Documents);
            StoringHelper.DeleteStorables(RemovedDocuments);
            RemovedDocuments.Clear();
        }
    }
}
