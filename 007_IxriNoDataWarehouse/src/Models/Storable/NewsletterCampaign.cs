/*
 * Holds a newsletter campaign's name and description together with its newsletters, and reads and
 * writes the campaign definition through stored procedures. Load reads only the definition, while
 * Load(true) also rebuilds Newsletters, loading each newsletter as it is read. Store, Update and
 * Delete each run one procedure and then record a history entry for the campaign. Clone
 * deep-copies the newsletters and marks each copy as loaded but not yet stored.
 */
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class NewsletterCampaign : IStorable, IStorableBase
    {
        /// <summary>
        /// Adapter used by every load, store, update and delete call and handed to each newsletter
        /// this campaign creates.
        /// </summary>
        protected DatabaseApi.Adapter.Database _client;

        public Config.Configuration Configuration { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Filled by Load(true) and by Clone. Both create the list afresh or clear it, so earlier
        /// entries are dropped.
        /// </summary>
        public System.Collections.Generic.List<Newsletter> Newsletters { get; set; }
        public System.Collections.Generic.List<Newsletter> RemovedNewsletters { get; set; }

        /// <summary>
        /// Starts with a fresh 32-hex-digit GUID identity and two empty lists, so Newsletters and
        /// RemovedNewsletters are never null after construction.
        /// </summary>
        public NewsletterCampaign(Config.Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;

            Newsletters = new System.Collections.Generic.List<Newsletter>();
            RemovedNewsletters = new System.Collections.Generic.List<Newsletter>();
        }

        /// <summary>
        /// Copies Name and Description and builds a new Newsletters list for the clone, so the
        /// source and the clone share no list.
        /// </summary>
        public void Clone(ref NewsletterCampaign clone)
        {
            clone.Name = Name;
            clone.Description = Description;

            clone.Newsletters = new System.Collections.Generic.List<Newsletter>();

            foreach (Newsletter newsletter in Newsletters)
            {
                // Each copy is made with this campaign's configuration and adapter and filled by
                // Newsletter.Clone.
                Newsletter cloneNewsletter = new Newsletter(Configuration, _client);
                newsletter.Clone(ref cloneNewsletter);
                // The copy is re-parented to the clone so it points at its new campaign instead of
                // the source.
                cloneNewsletter.NewsletterCampaign = clone;
                // These flags mark the copy as in-memory only: loaded, not stored, and unchanged.
                cloneNewsletter.IsLoaded = true;
                cloneNewsletter.IsStored = false;
                cloneNewsletter.HasChanged = false;

                clone.Newsletters.Add(cloneNewsletter);
            }
        }

        #region IStorable Members

        public string Identification
        {
            get
            {
                return "NewsletterCampaign";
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

        /// <summary>
        /// Loads the definition only. Newsletters are left untouched.
        /// </summary>
        public void Load()
        {
            Load(false);
        }

        /// <summary>
        /// The definition is read first, which can replace Hashcode with the stored value.
        /// LoadNewsletters then queries by that Hashcode.
        /// </summary>
        public void Load(bool detailed)
        {
            LoadDefinition();

            if (detailed)
            {
                LoadNewsletters();
            }
        }

        /// <summary>
        /// Queries by the current Hashcode. If no row comes back, the fields keep their values. If
        /// several rows come back, the last one read wins.
        /// </summary>
        private void LoadDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERCAMPAIGN_GET_DEFINITION",
                                                                     (command) =>
                                                                     {
                                                                         command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                                                                         using (System.Data.IDataReader reader = command.ExecuteReader())
                                                                         {
                                                                             while (reader.Read())
                                                                             {
                                                                                 DefinitionReadDataReader(Configuration, _client, this, reader);
                                                                             }
                                                                         }
                                                                     });
            }
            catch (System.Exception functionException)
            {
                functionException.Log(this);
                throw;
            }
        }


        private void LoadNewsletters()
        {
            try
            {
                // Cleared before the query, so a reload replaces the list instead of adding
                // duplicates.
                Newsletters.Clear();
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_GET_DEFINITION_FOR_CAMPAIGN",
                                                                     (command) =>
                                                                     {
                                                                         command.Parameters.Add(_client.CreateParameter("@campaignHashcode", Hashcode));
                                                                         using (System.Data.IDataReader reader = command.ExecuteReader())
                                                                         {
                                                                             while (reader.Read())
                                                                             {
                                                                                 // Each row is mapped by
                                                                                 // Newsletter.DefinitionReadDataReader, flagged as
                                                                                 // stored and loaded, and then given its own Load.
                                                                                 // That call runs while this reader is still open.
                                                                                 Newsletter newsletter = new Newsletter(Configuration, _client);
                                                                                 Newsletter.DefinitionReadDataReader(Configuration, _client, newsletter, reader);
                                                                                 newsletter.IsStored = true;
                                                                                 newsletter.IsLoaded = true;
                                                                                 newsletter.Load();

                                                                                 Newsletters.Add(newsletter);
                                                                             }
                                                                         }
                                                                     });
            }
            catch (System.Exception functionException)
            {
                functionException.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Copies the columns of the reader's current row into the given campaign, so the caller
        /// must already have called Read. A static helper like this lets any code holding such a
        /// reader fill an instance.
        /// </summary>
        public static void DefinitionReadDataReader(Config.Configuration configuration, DatabaseApi.Adapter.Database client, NewsletterCampaign newsletterCampaign, System.Data.IDataReader reader)
        {
            newsletterCampaign.Hashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
            newsletterCampaign.Name = Core.Storing.Controller.ReaderConversion.ToString(reader, "Name");
            newsletterCampaign.Description = Core.Storing.Controller.ReaderConversion.ToString(reader, "Description");
            newsletterCampaign.CreatedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "CreatedByHashcode");
            newsletterCampaign.LastModifiedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            newsletterCampaign.Created = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Created");
            // Changed is read from the "Changed" column, so it holds the last modification time
            // after a load.
            newsletterCampaign.Changed = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Changed");
        }

        /// <summary>
        /// Storing a campaign stores its definition only.
        /// </summary>
        public void Store()
        {
            StoreDefinition();
        }

        /// <summary>
        /// Inserts the definition under the current Hashcode. Created and Changed are not passed as
        /// parameters.
        /// </summary>
        public void StoreDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERCAMPAIGN_CREATE_DEFINITION",
                                                                      (command) =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@name", Name));
                    command.Parameters.Add(_client.CreateParameter("@description", Description));
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();
                    // The history entry is written only after ExecuteNonQuery returns. If the
                    // insert throws, no history is recorded and the exception reaches the catch
                    // below.
                    DataWarehouse.Controller.HistoryHandlerController.CreateHistoryCreated(DataWarehouse.DataCollection.CurrentInstance, DataWarehouse.Models.Enum.HistoryParticipatorType.NewsletterCampaign, this);
                });
            }
            catch (System.Exception functionException)
            {
                functionException.Log(this);
                throw;
            }
        }

        public void Update()
        {
            UpdateDefinition();
        }

        /// <summary>
        /// Sends Name, Description and LastModifiedByHashcode for the row keyed by Hashcode.
        /// CreatedByHashcode is not among the parameters.
        /// </summary>
        public void UpdateDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERCAMPAIGN_UPDATE_DEFINITION",
                                                                     (command) =>
                                                                     {
                                                                         command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                                                                         command.Parameters.Add(_client.CreateParameter("@name", Name));
                                                                         command.Parameters.Add(_client.CreateParameter("@description", Description));
                                                                         command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                                                                         command.ExecuteNonQuery();
                                                                         // The edit history entry follows a successful
                                                                         // update, as in StoreDefinition.
                                                                         DataWarehouse.Controller.HistoryHandlerController.CreateHistoryEdited(DataWarehouse.DataCollection.CurrentInstance, DataWarehouse.Models.Enum.HistoryParticipatorType.NewsletterCampaign, this);
                                                                     });
            }
            catch (System.Exception functionException)
            {
                functionException.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Wraps DeleteDefinition so that a failure is logged with this campaign before it is
        /// rethrown.
        /// </summary>
        public void Delete()
        {
            try
            {
                DeleteDefinition();
            }
            catch (System.Exception functionException)
            {
                functionException.Log(this);
                throw;
            }
        }

        private void DeleteDefinition()
        {
            // Deletes the row keyed by Hashcode and then records a deletion history entry. The
            // in-memory Newsletters list is not changed.
            _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERCAMPAIGN_DELETE_DEFINITION",
                                                                 (command) =>
                                                                 {
                                                                     command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                                                                     command.ExecuteNonQuery();
                                                                     DataWarehouse.Controller.HistoryHandlerController.CreateHistoryDeleted(DataWarehouse.DataCollection.CurrentInstance, DataWarehouse.Models.Enum.HistoryParticipatorType.NewsletterCampaign, this);
                                                                 });
        }

        #endregion

        #region ToString()

        /// <summary>
        /// Returns Name, which is null until it is set or loaded.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
