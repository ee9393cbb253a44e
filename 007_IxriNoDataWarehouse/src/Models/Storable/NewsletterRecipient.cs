/*
 * Links a person, or just an e-mail address, to a newsletter, along with two advertising consent
 * flags, and loads or saves all recipients of a newsletter at once. The Newsletter and Person
 * setters keep each reference and its hashcode in step. BulkLoad empties the newsletter's
 * NewsletterRecipients list and refills it from a stored procedure. BulkSave calls BulkDelete for
 * the newsletter and then inserts one row per recipient in that list. Recipients also serve as
 * export rows under the name "NewsletterRecipient", with property values looked up by key path.
 */
using System.Collections.Generic;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class NewsletterRecipient : IStorable, IStorableBase, IExportable
    {
        protected DatabaseApi.Adapter.Database _client;

        private Newsletter _newsletter;
        private Person _person;

        public Config.Configuration Configuration { get; set; }

        public string NewsletterHashcode { get; set; }

        /// <summary>
        /// The setter copies a non-empty newsletter Hashcode into NewsletterHashcode. A null
        /// newsletter, or one whose Hashcode is empty, sets it to null.
        /// </summary>
        public Newsletter Newsletter
        {
            get { return _newsletter; }
            set
            {
                _newsletter = value;
                if (_newsletter != null && !string.IsNullOrEmpty(_newsletter.Hashcode))
                {
                    NewsletterHashcode = _newsletter.Hashcode;
                    return;
                }
                NewsletterHashcode = null;
            }
        }

        public string PersonHashcode { get; set; }

        /// <summary>
        /// Same rule for Person: PersonHashcode becomes the person's Hashcode if that is non-empty,
        /// and null otherwise.
        /// </summary>
        public Person Person
        {
            get { return _person; }
            set
            {
                _person = value;
                if (_person != null && !string.IsNullOrEmpty(_person.Hashcode))
                {
                    PersonHashcode = _person.Hashcode;
                    return;
                }
                PersonHashcode = null;
            }
        }

        public string Email { get; set; }

        /// <summary>
        /// Stored as an integer column: true is written as 1. On load, only 1 reads back as true,
        /// so 0, 2 or any other value becomes false.
        /// </summary>
        public bool AdvertisingAllowed { get; set; }

        /// <summary>
        /// Uses the same 1/0 encoding as AdvertisingAllowed.
        /// </summary>
        public bool NewsletterAdvertisingAllowed { get; set; }

        /// <summary>
        /// Starts with a fresh 32-hex-digit GUID identity, which BulkLoad replaces with the stored
        /// one.
        /// </summary>
        public NewsletterRecipient(Config.Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
        }


        /// <summary>
        /// Copies the e-mail, both flags and the shared Newsletter and Person references. Each
        /// reference is assigned before its hashcode, so the source's hashcodes override what the
        /// setters derived.
        /// </summary>
        public void Clone(ref NewsletterRecipient clone)
        {

            clone.AdvertisingAllowed = AdvertisingAllowed;
            clone.Email = Email;
            clone.Newsletter = Newsletter;
            clone.NewsletterAdvertisingAllowed = NewsletterAdvertisingAllowed;
            clone.NewsletterHashcode = NewsletterHashcode;
            clone.Person = Person;
            clone.PersonHashcode = PersonHashcode;
        }

        #region IStorable Members

        /// <summary>
        /// Fixed type name returned for every instance.
        /// </summary>
        public string Identification
        {
            get
            {
                return "NewsletterRecipient";
            }
        }

        public string Hashcode { get; set; }

        public bool IsStored { get; set; }

        public bool IsLoaded { get; set; }

        public bool HasChanged { get; set; }

        public bool IsDeleted { get; set; }

        public System.DateTime Created { get; set; }

        public System.DateTime Changed { get; set; }

        public string CreatedByHashcode { get; set; }

        public string LastModifiedByHashcode { get; set; }

        public void Load()
        {
        }

        public void Store()
        {
        }

        public void Update()
        {
        }

        public void Delete()
        {
        }

        #endregion

        #region Statics

        /// <summary>
        /// Replaces newsletter.NewsletterRecipients with the rows stored for newsletter.Hashcode,
        /// one new recipient per row.
        /// </summary>
        public static void BulkLoad(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {

                // The list is emptied first, so a reload does not duplicate recipients. If no rows
                // come back, the list is empty.
                newsletter.NewsletterRecipients.Clear();
                client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERRECIPIENT_GET_FOR_NEWSLETTER",
                                                                     (command) =>
                                                                     {
                                                                         command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletter.Hashcode));
                                                                         using (System.Data.IDataReader reader = command.ExecuteReader())
                                                                         {
                                                                             while (reader.Read())
                                                                             {
                                                                                 NewsletterRecipient newsletterRecipient = new NewsletterRecipient(configuration, client);

                                                                                 newsletterRecipient.Hashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
                                                                                 newsletterRecipient.NewsletterHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "NewsletterHashcode");
                                                                                 // Assigning the newsletter here overwrites the
                                                                                 // NewsletterHashcode just read with
                                                                                 // newsletter.Hashcode, or with null if that is
                                                                                 // empty.
                                                                                 newsletterRecipient.Newsletter = newsletter;
                                                                                 // Only the person's hashcode is loaded. The Person
                                                                                 // reference stays null.
                                                                                 newsletterRecipient.PersonHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "PersonHashcode");
                                                                                 newsletterRecipient.Email = Core.Storing.Controller.ReaderConversion.ToString(reader, "Email");
                                                                                 // A stored 1 becomes true and any other value
                                                                                 // becomes false.
                                                                                 newsletterRecipient.AdvertisingAllowed = Core.Storing.Controller.ReaderConversion.ToInt32(reader, "AdvertisingAllowed") == 1;
                                                                                 newsletterRecipient.NewsletterAdvertisingAllowed = Core.Storing.Controller.ReaderConversion.ToInt32(reader, "NewsletterAdvertisingAllowed") == 1;

                                                                                 newsletterRecipient.CreatedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "CreatedByHashcode");
                                                                                 newsletterRecipient.LastModifiedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "LastModifiedByHashcode");

                                                                                 newsletterRecipient.Created = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Created");
                                                                                 newsletterRecipient.Changed = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Changed");

                                                                                 newsletter.NewsletterRecipients.Add(newsletterRecipient);
                                                                             }
                                                                         }
                                                                     });
            }
            catch (System.Exception functionException)
            {
                // Logs and rethrows with a bare throw, so the caller sees the original exception
                // and stack trace.
                functionException.Log();
                throw;
            }
        }

        /// <summary>
        /// Calls BulkDelete and then inserts the current list. Run in that order, the stored
        /// recipients are replaced by the in-memory ones.
        /// </summary>
        public static void BulkSave(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            BulkDelete(configuration, client, newsletter);
            BulkSaveNewsletterRecipientsForNewsletter(configuration, client, newsletter);
        }

        private static void BulkSaveNewsletterRecipientsForNewsletter(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {
                // Both timestamps are set by the database through CURRENT_TIMESTAMP. The in-memory
                // Created and Changed values are not written.
                const string insertStatement = "INSERT INTO newsletterrecipients( Hashcode, NewsletterHashcode, PersonHashcode, Email, AdvertisingAllowed, NewsletterAdvertisingAllowed, CreatedByHashcode, LastModifiedByHashcode, Created, Changed ) VALUES ( @hashcode, @newsletterHashcode, @personHashcode, @email, @advertisingAllowed, @newsletterAdvertisingAllowed, @createdByHashcode, @lastModifiedByHashcode, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP );";

                // An empty list opens no connection. Because BulkDelete has already run, the
                // newsletter is left with no stored recipients.
                if (newsletter.NewsletterRecipients.Count > 0)
                {
                    using (System.Data.IDbConnection connection = client.CreateOpenConnection())
                    {
                        foreach (NewsletterRecipient newsletterRecipient in newsletter.NewsletterRecipients)
                        {
                            // One command per recipient, all on the same open connection, which is
                            // disposed after the loop.
                            using (System.Data.IDbCommand command = client.CreateCommand(insertStatement, connection))
                            {
                                // Null strings are written as empty strings instead of database
                                // NULL.
                                command.Parameters.Add(client.CreateParameter("@hashcode", newsletterRecipient.Hashcode ?? string.Empty));
                                // The link comes from the newsletter being saved, not from each
                                // recipient's NewsletterHashcode, so every inserted row points at
                                // this newsletter.
                                command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletter.Hashcode ?? string.Empty));
                                command.Parameters.Add(client.CreateParameter("@personHashcode", newsletterRecipient.PersonHashcode ?? string.Empty));
                                command.Parameters.Add(client.CreateParameter("@email", newsletterRecipient.Email ?? string.Empty));
                                // Flags are encoded as 1 or 0 to match the == 1 check in BulkLoad.
                                command.Parameters.Add(client.CreateParameter("@advertisingAllowed", newsletterRecipient.AdvertisingAllowed ? 1 : 0));
                                command.Parameters.Add(client.CreateParameter("@newsletterAdvertisingAllowed", newsletterRecipient.NewsletterAdvertisingAllowed ? 1 : 0));
                                command.Parameters.Add(client.CreateParameter("@createdByHashcode", newsletterRecipient.CreatedByHashcode ?? string.Empty));
                                command.Parameters.Add(client.CreateParameter("@lastModifiedByHashcode", newsletterRecipient.LastModifiedByHashcode ?? string.Empty));
                                command.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (System.Exception functionException)
            {
                functionException.Log();
                throw;
            }
        }

        /// <summary>
        /// Removes every stored recipient row for newsletter.Hashcode through a stored procedure.
        /// The in-memory list is left unchanged.
        /// </summary>
        public static void BulkDelete(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERRECIPIENT_DELETE_FOR_NEWSLETTER",
                                                   (command) =>
                                                   {
                                                       command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletter.Hashcode));
                                                       command.ExecuteNonQuery();
                                                   });
            }
            catch (System.Exception functionException)
            {
                functionException.Log();
                throw;
            }
        }

        #endregion

        #region IExportable Members

        /// <summary>
        /// Name under which recipients appear in an export, fixed for every instance.
        /// </summary>
        public string ExportName
        {
            get
            {
                return "NewsletterRecipient";
            }
        }

        /// <summary>
        /// Resolves the key with the GetPropertyByPath extension on this instance and returns
        /// whatever it yields.
        /// </summary>
        public object GetProperty(string key)
        {
            return this.GetPropertyByPath(key);
        }

        /// <summary>
        /// Returns an empty string whatever the key or list passed in.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        #endregion
    }
}
