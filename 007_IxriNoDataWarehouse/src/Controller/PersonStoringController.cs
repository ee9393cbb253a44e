/*
 * Creates copies of customers, suppliers, crew members and users and registers them with the data
 * collection passed in. Each Copy overload builds a fresh instance flagged as loaded, not yet
 * stored and unchanged, and clones the original into it. It then stamps the current user as
 * creator and last modifier, calls Enqueue and, when the original keeps history, records a
 * duplication entry. Enqueue adds new persons to the per-type lists and the combined list and
 * hands them to the storing processor, while RemovePerson takes a person out of those lists. All
 * methods are static.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;
using System.Transactions;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller
{
  public class PersonStoringController
  {

    /// <summary>
    /// Returns null when originalPerson is null; otherwise the returned copy has already been
    /// queued for storing.
    /// </summary>
    public static Customer Copy(DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.EditMode editMode, IxriNo.DataWarehouse.Models.Enum.PersonType personType, Customer originalPerson)
    {
      Person copyPerson = null;
      if (originalPerson != null)
      {
        copyPerson = new Customer();
        copyPerson.IsLoaded = true;
        copyPerson.IsStored = false;
        copyPerson.HasChanged = false;

        // The account number is carried over when duplicate checking is off, when the original is
        // neither a company nor a person, or when the customer number overwrites it just below; so
        // with duplicate checking on, a company copy starts without one.
        bool copyAccountNumber = !dataCollection.IxriNoSettings.CheckAccountNumberDuplication || !originalPerson.PersonVariation.In(Models.Enum.PersonVariation.Company, Models.Enum.PersonVariation.Person) || dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber;
        originalPerson.Clone(ref copyPerson, cloneAccountNumber: copyAccountNumber);
        if (dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber)
        {
          copyPerson.AccountNumber = originalPerson.CustomerNumber;
        }
        else if (dataCollection.IxriNoSettings.UseGenericAccountNumber && String.IsNullOrEmpty(copyPerson.AccountNumber) && originalPerson.PersonVariation.In(Models.Enum.PersonVariation.Company, Models.Enum.PersonVariation.Person))
        {
          // A generic number is chosen for the person type and the original's first client, or no
          // client if it has none, and a number is reserved from it; Enqueue below gets no generic
          // number, so its counter step does not run here.
          var number = Models.GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, personType, originalPerson.PersonClients.Select(pc => pc.Client).FirstOrDefault());
          copyPerson.AccountNumber = number.ReserveNumber();
        }

        copyPerson.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
        copyPerson.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

        // With EditMode.New the copy is placed in the lists before the duplication history entry
        // is written.
        Enqueue(dataCollection, editMode, personType, copyPerson);

        if (originalPerson.HistoryEnabled)
          HistoryHandlerController.CreateHistoryDuplicated(dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.ParticipatorTypeFromPersonType(dataCollection.Configuration, copyPerson.PersonType), originalPerson, copyPerson);
      }

      return copyPerson as Customer;
    }

    /// <summary>
    /// Same steps as the Customer overload, with the same account number rules, applied to a
    /// Supplier.
    /// </summary>
    public static Supplier Copy(DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.EditMode editMode, IxriNo.DataWarehouse.Models.Enum.PersonType personType, Supplier originalPerson)
    {
      Person copyPerson = null;
      if (originalPerson != null)
      {
        copyPerson = new Supplier();
        copyPerson.IsLoaded = true;
        copyPerson.IsStored = false;
        copyPerson.HasChanged = false;

        bool copyAccountNumber = !dataCollection.IxriNoSettings.CheckAccountNumberDuplication || !originalPerson.PersonVariation.In(Models.Enum.PersonVariation.Company, Models.Enum.PersonVariation.Person) || dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber;
        originalPerson.Clone(ref copyPerson, cloneAccountNumber: copyAccountNumber);
        if (dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber)
        {
          copyPerson.AccountNumber = originalPerson.CustomerNumber;
        }
        else if (dataCollection.IxriNoSettings.UseGenericAccountNumber && String.IsNullOrEmpty(copyPerson.AccountNumber) && originalPerson.PersonVariation.In(Models.Enum.PersonVariation.Company, Models.Enum.PersonVariation.Person))
        {
          var number = Models.GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, personType, originalPerson.PersonClients.Select(pc => pc.Client).FirstOrDefault());
          copyPerson.AccountNumber = number.ReserveNumber();
        }

        copyPerson.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
        copyPerson.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

        Enqueue(dataCollection, editMode, personType, copyPerson);

        if (originalPerson.HistoryEnabled)
          HistoryHandlerController.CreateHistoryDuplicated(dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.ParticipatorTypeFromPersonType(dataCollection.Configuration, copyPerson.PersonType), originalPerson, copyPerson);
      }

      return copyPerson as Supplier;
    }

    public static Crew Copy(DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.EditMode editMode, IxriNo.DataWarehouse.Models.Enum.PersonType personType, Crew originalPerson)
    {
      Person copyPerson = null;
      if (originalPerson != null)
      {
        copyPerson = new Crew();
        copyPerson.IsLoaded = true;
        copyPerson.IsStored = false;
        copyPerson.HasChanged = false;
        // Crew copies use Clone's default options, with no account number rule or generic number
        // reservation.
        originalPerson.Clone(ref copyPerson);
        copyPerson.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
        copyPerson.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

        Enqueue(dataCollection, editMode, personType, copyPerson);

        if (originalPerson.HistoryEnabled)
          HistoryHandlerController.CreateHistoryDuplicated(dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.ParticipatorTypeFromPersonType(dataCollection.Configuration, copyPerson.PersonType), originalPerson, copyPerson);
      }

      return copyPerson as Crew;
    }

    public static PersonUser Copy(DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.EditMode editMode, IxriNo.DataWarehouse.Models.Enum.PersonType personType, PersonUser originalPerson)
    {
      Person copyPerson = null;
      if (originalPerson != null)
      {
        // Unlike the other overloads, a user is built from the collection's configuration and
        // current client.
        copyPerson = new PersonUser(dataCollection.Configuration, dataCollection.Client);
        copyPerson.IsLoaded = true;
        copyPerson.IsStored = false;
        copyPerson.HasChanged = false;

        var personTypeAsUser = personType == Models.Enum.PersonType.User;
        // The account number is always cloned for users.
        originalPerson.Clone(ref copyPerson, cloneAccountNumber: true);
        if (personTypeAsUser)
        {
          // Only when copying as PersonType.User, the last name gets a space plus the translated
          // ReportsNameCopy text appended.
          copyPerson.Lastname += $" {dataCollection.GetTranslation("ReportsNameCopy")}";
        }

        copyPerson.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
        copyPerson.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

        Enqueue(dataCollection, editMode, personType, copyPerson);

        if (originalPerson.HistoryEnabled)
          HistoryHandlerController.CreateHistoryDuplicated(dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.ParticipatorTypeFromPersonType(dataCollection.Configuration, copyPerson.PersonType), originalPerson, copyPerson);
      }

      return copyPerson as PersonUser;
    }

    /// <summary>
    /// Removes the person from the combined list and from the one typed list matching its own
    /// PersonType; null is ignored and nothing is deleted from storage here.
    /// </summary>
    public static void RemovePerson(DataWarehouse.DataCollection dataCollection, Person person)
    {
      if (person != null)
      {
        dataCollection.AllPersons.Remove(person);
        if (person.PersonType == IxriNo.DataWarehouse.Models.Enum.PersonType.Customer) dataCollection.PersonCustomer.Remove(person as Customer);
        else if (person.PersonType == IxriNo.DataWarehouse.Models.Enum.PersonType.Supplier) dataCollection.PersonSupplier.Remove(person as Supplier);
        else if (person.PersonType == IxriNo.DataWarehouse.Models.Enum.PersonType.Crew) dataCollection.PersonCrew.Remove(person as Crew);
        else if (person.PersonType == IxriNo.DataWarehouse.Models.Enum.PersonType.User) dataCollection.PersonUser.Remove(person as PersonUser);
      }
    }
    /// <summary>
    /// Only EditMode.New adds the person to a typed list, chosen by the personType argument rather
    /// than the person's own PersonType, and to AllPersons via AddUnique; every mode then passes
    /// the person to the storing processor.
    /// </summary>
    public static void Enqueue(DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.EditMode editMode, IxriNo.DataWarehouse.Models.Enum.PersonType personType, Person person, GenericNumber genericNumber = null)
    {

      if (editMode == IxriNo.DataWarehouse.Models.Enum.EditMode.New)
      {
        if (personType == IxriNo.DataWarehouse.Models.Enum.PersonType.Customer) dataCollection.PersonCustomer.Add(person as Customer);
        else if (personType == IxriNo.DataWarehouse.Models.Enum.PersonType.Supplier) dataCollection.PersonSupplier.Add(person as Supplier);
        else if (personType == IxriNo.DataWarehouse.Models.Enum.PersonType.Crew) dataCollection.PersonCrew.Add(person as Crew);
        else if (personType == IxriNo.DataWarehouse.Models.Enum.PersonType.User) dataCollection.PersonUser.Add(person as PersonUser);
        dataCollection.AllPersons.AddUnique(person);
      }

      StoringProcessor.HandleStorable(person);

      if (genericNumber != null)
      {
        // Advances the counter and mirrors it into DbCounter before storing, e.g. Counter 41
        // becomes 42 and DbCounter 42.
        genericNumber.Counter = genericNumber.Counter + 1;
        genericNumber.DbCounter = genericNumber.Counter;
        StoringProcessor.HandleStorable(genericNumber);
      }
    }
  }
}
