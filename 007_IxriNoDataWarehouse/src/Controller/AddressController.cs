using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Reflection.Emit;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// A collection of static methods to help processing address related objects.
    /// </summary>
    public static class AddressController
    {
        /// <summary>
        /// Transfers the address atributes from one source address to another target address.
        /// </summary>
        /// <param name="source">The address containing the values that are transfered to another address.</param>
        /// <param name="target">The address the attributes are transfered to.</param>
        public static void TransferAddress(IPostalAddress source, IPostalAddress target)
        {
            // Silently does nothing when either address is null, so callers get no signal that
            // nothing was copied.
            if (source != null && target != null)
            {
                target.Street = source.Street;
                target.City = source.City;
                target.Zipcode = source.Zipcode;
                target.Assignment = source.Assignment;
                target.Country = source.Country;
                target.AddressAddition = source.AddressAddition;
                target.AddressAddition2 = source.AddressAddition2;
                target.AddressAddition3 = source.AddressAddition3;
            }
        }

        /// <summary>
        /// Transfers the address atributes from one source address to a process event address.
        /// </summary>
        /// <param name="source">The address containing the values that are transfered to another address.</param>
        /// <param name="target">The address the attributes are transfered to.</param>
        public static void TransferAddressToEventAddress(IPostalAddress source, Process target)
        {
            // Only street, city, zipcode and the three additions are copied; Assignment and
            // Country have no event counterpart here and stay unchanged on the process.
            if (source != null && target != null)
            {
                target.EventStreet = source.Street;
                target.EventCity = source.City;
                target.EventZipcode = source.Zipcode;
                target.EventAddressAddition = source.AddressAddition;
                target.EventAddressAddition2 = source.AddressAddition2;
                target.EventAddressAddition3 = source.AddressAddition3;
            }
        }

        /// <summary>
        /// Transfers the person data from one source address  to a process.
        /// </summary>
        /// <param name="source">The address containing the values that are transfered to another address.</param>
        /// <param name="target">The address the attributes are transfered to.</param>
        public static void TransferPersonDataToProcess(TransportShipment source, Process target)
        {
            // Only source and target are checked; target.Person is dereferenced directly, so a
            // process without a Person throws here.
            if (source != null && target != null)
            {
                target.Person.Title = source.Title;
                target.Person.Firstname = source.Firstname;
                target.Person.Lastname = source.Lastname;
                target.Person.Company = source.Company;
                target.Person.Name2 = source.Name2;
                target.Person.Position = source.Position;
                target.Person.Tel = source.Tel;
                target.Person.Tel2 = source.Tel2;
                target.Person.Mobile = source.Mobile;
                target.Person.Fax = source.Fax;
                target.Person.Email = source.Email;
            }
        }

        /// <summary>
        /// Generates the rtf snipped for a given address.
        /// </summary>
        /// <param name="address">The address to be used.</param>
        /// <returns>An rtf snippet as string.</returns>
        public static string GenerateRtfForAddress(Warehouse address)
        {
            // The parts are concatenated with no separators or line breaks between them, so any
            // spacing has to come from the values themselves or from the RTF block markers.
            return String.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}",
                RtfController.RtfBlockStart,
                address.Name,
                address.AddressAddition,
                address.AddressAddition2,
                address.AddressAddition3,
                address.Street,
                address.Zipcode,
                address.City,
                RtfController.RtfBlockEnd);
        }

        /// <summary>
        /// Gets all addresses that are already assigned to the process (addressor)
        /// </summary>
        /// <param name="dataCollection">The datacollection for data access.</param>
        /// <param name="adressorHash">The hashcode of the address in the process.</param>
        /// <returns>A list with all additional addresses linked with a process, where the addressor is the current selected one.</returns>

        public static System.Collections.Generic.List<Person> GetUsedAddressesFromPerson(DataCollection dataCollection, string adressorHash, bool isSupplier)
        {
            System.Collections.Generic.List<Person> addresses = new System.Collections.Generic.List<Person>();

            // The reader callback is handed to the client's command queue; the list is only filled
            // once that command has run.
            dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PERSON_GET_USED_ADDRESSES_FROM_PERSON", command =>
            {
                command.Parameters.Add(dataCollection.Client.CreateParameter("@customerHashcode", adressorHash));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The concrete type follows the isSupplier flag, not the row, so every
                        // entry in one list has the same type.
                        Person p = null;
                        if (isSupplier)
                        {
                            p = new Supplier();
                        }
                        else
                        {
                            p = new Customer();
                        }
                            Person.DefinitionReadDataReader(dataCollection.Configuration, dataCollection.Client, p, reader);
                            // The IsReturnAddress column is read as an integer and cast straight
                            // to the enum, so its numeric values must line up with
                            // AlternateAddressType.
                            p.AlternateAddressType = (Models.Enum.AlternateAddressType)ReaderConversion.ToInt32(reader, "IsReturnAddress");
                        // Archived addresses are read but left out of the result.
                        if (!p.IsArchived)
                        {
                            addresses.Add(p);
                        }
                    }
                }
            });
            // A placeholder marked IsNewAddressEntry always sits at index 0, so the list is never
            // empty even when the query returns no rows.
            if (isSupplier)
            {
                addresses.Insert(0, new Supplier() { IsNewAddressEntry = true });
            } else
            {
                addresses.Insert(0, new Customer() { IsNewAddressEntry = true });
            }

            return addresses;
        }
    }
}
