/*
 * SynchronizePerson pushes a person's data, or its deletion, to every participant linked to it by
 * synchronize relations. ComposePerson and the Copy helpers build a combined person from a main
 * record plus optional address and contact records. A static ignore list marks participants just
 * written here, so their own next SynchronizePerson call is skipped once.
 */
using JetBrains.Annotations;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace IxriNo.DataWarehouse.Controller
{
  public class PersonSynchronizeController
  {
    /// <summary>
    /// Static and shared by all calls; each entry is consumed by one skipped SynchronizePerson
    /// call.
    /// </summary>
    static List<Person> _ignorePersons = new List<Person>();

    public static Person ComposePerson([NotNull] Person main, [CanBeNull] Person contact, [CanBeNull] Person address)
    {
      var person = new Person();
      person.PersonType = main.PersonType;
      // Images, documents, notices, relations and templates are not cloned; the result takes
      // main's Hashcode and is marked stored and unchanged.
      main.Clone(ref person, cloneImages: false, cloneDocuments: false, cloneNotices: false, cloneRelations: false, cloneTemplates: false);
      person.Hashcode = main.Hashcode;
      person.IsStored = true;
      person.HasChanged = false;

      if (address != null)
      {
        // Address is applied before contact, so contact's Firstname, Lastname and Email always win
        // over the address values.
        CopyAddressToPerson(address, person);
      }
      if (contact != null)
      {
        CopyContactToPerson(contact, person);
      }

      return person;
    }

    public static void CopyMetaToPerson(Person meta, Person target)
    {
      target.Company = meta.Company;
      target.Name2 = meta.Name2;
      target.PersonGroup = meta.PersonGroup;
      target.CustomerNumber = meta.CustomerNumber;
    }

    public static void CopyAddressToPerson(Person address, Person target, bool targetIsContact = false)
    {      
      // Company, Name2, Firstname and Lastname overwrite only when the source is non-empty, while
      // street, city, zipcode, country and additions are copied even when empty.
      if (!String.IsNullOrEmpty(address.Company))
      {
        target.Company = address.Company;
      }
      if (!String.IsNullOrEmpty(address.Name2))
      {
        target.Name2 = address.Name2;
      }
      target.Street = address.Street;
      target.City = address.City;
      target.Zipcode = address.Zipcode;
      target.Assignment = address.Assignment;
      target.Country = address.Country;

      target.AddressAddition = address.AddressAddition;
      target.AddressAddition2 = address.AddressAddition2;
      target.AddressAddition3 = address.AddressAddition3;

      if (!targetIsContact)
      {
        if (!String.IsNullOrEmpty(address.Firstname))
        {
          target.Firstname = address.Firstname;
        }
        if (!String.IsNullOrEmpty(address.Lastname))
        {
          target.Lastname = address.Lastname;
        }
        target.Email = address.Email;
      }

      target.AddressParent = address.AddressParent;
      target.AddressParentHashcode = address.AddressParentHashcode;
    }

    public static void CopyContactToPerson(Person contact, Person target, bool targetIsAddress = false)
    {
      target.Gender = contact.Gender;
      target.Title = contact.Title;
      target.Firstname = contact.Firstname;
      target.Lastname = contact.Lastname;
      target.Position = contact.Position;
      target.Tel = contact.Tel;
      target.Tel2 = contact.Tel2;
      target.Mobile = contact.Mobile;
      target.PhoneIsBlocked = contact.PhoneIsBlocked;
      target.Fax = contact.Fax;
      // When the target is an address, it keeps its own Email; all other contact fields are copied
      // as they are.
      if (!targetIsAddress) target.Email = contact.Email;
      target.PreferredContact = contact.PreferredContact;
      target.Department = contact.Department;
      target.AdvertisingAllowed = contact.AdvertisingAllowed;
      target.Birthday = contact.Birthday;
      target.Sex = contact.Sex;
      target.ContactParent = contact.ContactParent;
      target.ContactParentHashcode = contact.ContactParentHashcode;
    }

    public static void SynchronizePerson(Person person)
    {
      // A person written by an earlier run is skipped once and removed from the list.
      if (_ignorePersons.Contains(person))
      {
        _ignorePersons.Remove(person);
        return;
      }

      var personSynchronizeRelations = DataCollection.CurrentInstance.GetPersonSynchronizeRelationsForPersonRecursive(person);
      var personSynchonizeRelationParticipants = new List<Person>();
      // Relations without Person1 are skipped; otherwise the side that is not this person is
      // collected, and Person2 only if set, not this person and not already collected by Hashcode.
      foreach (var personSynchronizeRelation in personSynchronizeRelations)
      {
        if (personSynchronizeRelation.Person1 != null)
        {
          if (personSynchronizeRelation.Person1.Hashcode == person.Hashcode)
          {
            personSynchonizeRelationParticipants.Add(personSynchronizeRelation.Person2);
          }
          else
          {
            personSynchonizeRelationParticipants.Add(personSynchronizeRelation.Person1);
            if (personSynchronizeRelation.Person2 != null && personSynchronizeRelation.Person2.Hashcode != person.Hashcode && !personSynchonizeRelationParticipants.Any(x => x.Hashcode == personSynchronizeRelation.Person2.Hashcode))
            {
              personSynchonizeRelationParticipants.Add(personSynchronizeRelation.Person2);
            }
          }
        }
      }
      foreach (var synchronizerPerson in personSynchonizeRelationParticipants)
      {
        var p = synchronizerPerson;
        // For a deleted person each participant is ignored, removed from the collection lists and
        // deleted from storage.
        if (person.IsDeleted)
        {
          _ignorePersons.Add(p);
          PersonStoringController.RemovePerson(DataCollection.CurrentInstance, p);
          StoringHelper.DeleteStorables(p);
        }
        else
        {
          p.IsLoaded = true;
          // Account number, images, documents, notices, relations and templates are not cloned
          // onto the participant; only already stored participants are flagged as changed.
          person.Clone(ref p, cloneImages: false, cloneDocuments: false, cloneNotices: false, cloneRelations: false, cloneAccountNumber: false, cloneTemplates: false);
          if (p.IsStored)
          {
            p.HasChanged = true;
          }
          _ignorePersons.Add(p);
          StoringHelper.UpdateStorables(p);
        }

      }
    }
  }
}
