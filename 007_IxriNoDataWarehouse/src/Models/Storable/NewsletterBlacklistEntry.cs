/*
 * Holds one blacklisted email address with a reason, and reads and writes it as a single database
 * row through four stored procedures: get, create, update and delete. Load, Store, Update and
 * Delete each forward to a matching Definition method. The create, update and delete paths also
 * record a history entry tagged NewsletterBlacklistEntry after their command has run. Every
 * command finds the row by Hashcode, which the constructor fills with a new GUID, so Load reads a
 * stored row only after Hashcode has been set to a stored key.
 */
using IxriNo.DataWarehouse.Models.Enum;
using System;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class NewsletterBlacklistEntry : IStorable
    {
        #region Attributes ..

        
        /// <summary>
        /// Client passed in by the constructor and used for every procedure call in this class.
        /// </summary>
        protected DatabaseApi.Adapter.Database _client;
        
        #endregion

        #region Properties ..

        public DataWarehouse.Models.Config.Configuration Configuration { get; set; }

        /// <summary>
        /// Email and Reason are the entry's only fields of its own. Both are passed to the create
        /// and update procedures as they stand.
        /// </summary>
        public string Email { get; set; }

        public string Reason { get; set; }
        #endregion        

        #region Constructor ..

        /// <summary>
        /// Constructor
        /// </summary>
        public NewsletterBlacklistEntry(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            // Starts as a new 32-digit hexadecimal key. DefinitionReadDataReader overwrites it
            // with the stored key when a row is read.
            Hashcode = Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
        }


        #endregion


        #region IStorable implementation ..

        

        #region Identification ..

        public string Identification { get { return "NewsletterBlacklistEntry"; } }

        #endregion
        #region Hashcode ..

        public string Hashcode { get; set; }

        #endregion
        #region IsStored ..

        /// <summary>
        /// IsStored, IsLoaded, HasChanged and IsDeleted are plain flags; nothing in this class
        /// reads or sets them.
        /// </summary>
        public bool IsStored { get; set; }

        #endregion
        #region IsLoaded ..

        public bool IsLoaded { get; set; }

        #endregion
        #region HasChanged ..

        public bool HasChanged { get; set; }

        #endregion
        #region IsDeleted ..

        public bool IsDeleted { get; set; }

        #endregion
        #region Created ..

        /// <summary>
        /// Created and Changed are only filled from a read row. Store and Update do not stamp them,
        /// and neither value is passed to the procedures.
        /// </summary>
        public DateTime Created { get; set; }

        #endregion
        #region Changed ..

        public DateTime Changed { get; set; }

        #endregion
        #region CreatedByHashcode ..

        public string CreatedByHashcode { get; set; }

        #endregion
        #region LastModifiedByHashcode ..

        public string LastModifiedByHashcode { get; set; }

        #endregion
        #region Load ..

        

        public void Load()
        {
            // Loads only the definition row, because the entry has no child records. Failures are
            // logged with this entry as context and rethrown.
            try
            {
                //This time we assume that the definition has been loaded once, e.g. via simple filter and now has to be completely loaded.
                LoadDefinition();
            }
            catch (Exception exception)
            {
                exception.Log(this);
                throw;
            }
        }

        #region LoadDefinition ..

        private void LoadDefinition()
        {
            // Reads every row returned for the key. With more than one row the last wins, and with
            // none the fields stay as they were.
            _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_BLACKLIST_ENTRY_GET_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DefinitionReadDataReader(Configuration, _client, this, reader);
                    }
                }
            });
        }

        #region DefinitionReadDataReader ..

        /// <summary>
        /// Public and static, so it can fill any instance passed in from the reader's current row.
        /// The configuration and client parameters are not read.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, DatabaseApi.Adapter.Database client, NewsletterBlacklistEntry newsletterBlacklistEntry, System.Data.IDataReader reader)
        {
            newsletterBlacklistEntry.Hashcode = reader.ToString("Hashcode");
            newsletterBlacklistEntry.Email = reader.ToString("Email");
            newsletterBlacklistEntry.Reason = reader.ToString("Reason");
            newsletterBlacklistEntry.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            newsletterBlacklistEntry.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
            newsletterBlacklistEntry.Created = reader.ToDateTime("Created");
            newsletterBlacklistEntry.Changed = reader.ToDateTime("Changed");
        }

        #endregion

        #endregion

        #endregion
        #region Store ..

        

        /// <summary>
        /// Store adds nothing beyond StoreDefinition: there are no child rows and no local
        /// timestamps.
        /// </summary>
        public void Store()
        {
            StoreDefinition();
        }

        #region StoreDefinition ..

        public void StoreDefinition()
        {
            try
            {
                // CreatedByHashcode is sent only by this create call. The history entry follows
                // ExecuteNonQuery in the same callback, so it is recorded only if the insert did
                // not throw.
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_BLACKLIST_ENTRY_CREATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@email", Email));
                    command.Parameters.Add(_client.CreateParameter("@reason", Reason));
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();

                    //Create history entry
                    HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.NewsletterBlacklistEntry, this);
                });
            }
            catch (Exception exception)
            {
                exception.Log(this);
                throw;
            }
        }

        #endregion

        #endregion
        #region Update ..

        public void Update()
        {
            UpdateDefinition();
        }

        #region UpdateDefinition ..

        public void UpdateDefinition()
        {
            try
            {
                // Same fields as the create call, minus CreatedByHashcode, so the creator recorded
                // at insert is not passed again.
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_BLACKLIST_ENTRY_UPDATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@email", Email));
                    command.Parameters.Add(_client.CreateParameter("@reason", Reason));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();

                    //Create history entry
                    HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.NewsletterBlacklistEntry, this);
                });
            }
            catch (Exception exception)
            {
                exception.Log(this);
                throw;
            }
        }

        #endregion

        #endregion
        #region Delete ..

        public void Delete()
        {
            try
            {
                // Any exception that reaches this catch is logged with the entry as context and
                // rethrown with its original stack trace.
                DeleteDefinition();

            }
            catch (Exception exception)
            {
                exception.Log(this);
                throw;
            }
        }

        #region DeleteDefinition ..

        private void DeleteDefinition()
        {
            // Deletes by key alone. The deleted history entry is recorded after the command has
            // run.
            _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_BLACKLIST_ENTRY_DELETE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                command.ExecuteNonQuery();

                //Create history entry
                HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance, HistoryParticipatorType.NewsletterBlacklistEntry, this);
            });
        }

        #endregion

        #endregion


        #endregion        
    }
}
