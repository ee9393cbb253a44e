using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Translator static dictionaries from clients to users
    /// </summary>
    public static class ClientController
    {
        #region properties

        /// <summary>
        /// Lookup for finding users in a client
        /// </summary>
        private static ILookup<Client, Person> ClientUser
        {
            get
            {
                // Rebuilt from PersonClients on every access, so each read reflects current links
                // but costs a full pass.
                return DataCollection.CurrentInstance.PersonClients.ToLookup(puc => puc.Client, puc => puc.Person);
            }
        }

        #endregion

        /// <summary>
        /// Gets all persons assigned to a client
        /// </summary>
        /// <param name="client">Client to search</param>
        /// <returns>All persons belonging to this client</returns>
        public static List<Person> GetPersonByClient(Client client)
        {
            // Checked first because an ILookup indexer returns an empty sequence for unknown keys;
            // links with a null person are dropped.
            if (ClientUser.Contains(client))
            {
                return ClientUser[client].Where(cu => cu != null).ToList();
            }

            return new List<Person>();
        }

        /// <summary>
        /// Returns true if a person user belongs to given client
        /// </summary>
        /// <param name="user">User to search</param>
        /// <param name="client">Client to test</param>
        /// <returns>True if the user belongs to the client</returns>
        public static bool IsPersonUserInClient(PersonUser user, Client client)
        {
            // Matches by Hashcode, not reference, so another instance of the same person still
            // counts.
            if (ClientUser.Contains(client) && ClientUser[client].Any(u => u != null && u.Hashcode == user.Hashcode))
                return true;
            return false;
        }

        /// <summary>
        /// Gets all assigned clients for user
        /// </summary>
        /// <param name="user">User to search</param>
        /// <returns>All clients this user belongs to</returns>
        public static List<Client> GetClientsByPersonUser(PersonUser user)
        {
            // A user with no PersonClients gets an empty list; clients are de-duplicated and
            // sorted by company name.
            return user.PersonClients?.Select(puc => puc.Client).Where(c => c != null).Distinct().OrderBy(puc => puc.Company).ToList() ?? new List<Client>();
        }

        /// <summary>
        /// Gets all templates for user, which are assigned to his accessible clients or have null as client
        /// </summary>
        /// <param name="user">User to search</param>
        /// <param name="hideArchived">Should archived templates be hidden</param>
        /// <returns>All templates for the clients of the user</returns>
        public static List<Template> GetTemplatesByPersonUser(PersonUser user, bool hideArchived)
        {
            return GetTemplatesByClients(GetClientsByPersonUser(user), hideArchived);
        }

        /// <summary>
        /// Gets all templates for a client and all with null as client
        /// </summary>
        /// <param name="client">Client to search</param>
        /// <param name="hideArchived">Should archived templates be hidden</param>
        /// <returns>All templates for the client</returns>
        public static List<Template> GetTemplatesByClient(Client client, bool hideArchived)
        {
            return GetTemplatesByClients(new List<Client> { client }, hideArchived);
        }

        /// <summary>
        /// Gets all templates for clients and all with null as client
        /// </summary>
        /// <param name="clients">Clients to search</param>
        /// <param name="hideArchived">Should archived templates be hidden</param>
        /// <returns>All templates for the clients</returns>
        public static List<Template> GetTemplatesByClients(List<Client> clients, bool hideArchived)
        {
            // Templates with no client are shared and always included; archived ones are dropped
            // only when hideArchived is true.
            return DataCollection.CurrentInstance.Templates.Where(t => (!hideArchived || !t.IsArchived) && (t.Client == null || clients.Contains(t.Client))).OrderBy(t => t.Name).ToList();
        }

        /// <summary>
        /// All assigned number systems (employees) to the client
        /// </summary>
        /// <param name="client">Client</param>
        /// <returns>All number systems (employees) accessible for the client</returns>
        public static List<GenericNumberAssignment> GetGenericNumberAssignments(Client client)
        {
            // Compares by reference, so only assignments holding this exact client instance match.
            return DataCollection.CurrentInstance.GenericNumberAssignments.Where(gna => gna.Client == client).ToList();
        }

        /// <summary>
        /// Provides a temporary person form a client
        /// </summary>
        /// <param name="client">Client</param>
        /// <returns>Temporary person</returns>
        public static Person GetTemporaryClientPerson(Client client)
        {
            // Builds an unsaved customer person from the client's address and contact fields;
            // RegisterId maps to RegisterNumber.
            return new Person
            {
                PersonType = Models.Enum.PersonType.Customer,
                Company = client.Company,
                Name2 = client.Name2,
                City = client.City,
                Zipcode = client.ZipCode,
                Street = client.Street,
                Country = client.Country,
                AddressAddition = client.AddressAddition,
                AddressAddition2 = client.AddressAddition2,
                AddressAddition3 = client.AddressAddition3,
                Tel = client.Tel,
                Tel2 = client.Tel2,
                Mobile = client.Mobile,
                Email = client.Email,
                Fax = client.Fax,
                WebAddress = client.WebAddress,
                VAT = client.VAT,
                RegisterNumber = client.RegisterId
            };
        }
    }
}
