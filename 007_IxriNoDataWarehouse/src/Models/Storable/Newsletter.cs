/*
 * Represents a newsletter record that is read from and written to the database through named
 * stored procedures on the DatabaseApi client, together with three child lists: articles, property
 * values and recipients. Load, Store, Update and Delete each handle the newsletter's own row
 * through a matching Definition method, then call the static BulkLoad, BulkSave or BulkDelete of
 * each child type with this instance, so the child rows are keyed by its Hashcode. The create,
 * update and delete paths also record a history entry through HistoryHandlerController. Every
 * command sends Hashcode as its key, so Hashcode must hold the stored key before Load, Update or
 * Delete.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public class Newsletter : IStorable
    {
        #region Attributes ..


        /// <summary>
        /// Database client passed in by the constructor; every stored procedure call here uses it,
        /// and so does every child that Clone builds or that the bulk methods receive.
        /// </summary>
        protected DatabaseApi.Adapter.Database _client;

        /// <summary>
        /// Backing field for NewsletterCampaign. Its setter keeps CampaignHashcode in step, but
        /// setting CampaignHashcode directly leaves this field unchanged.
        /// </summary>
        private NewsletterCampaign _newsletterCampaign;
				
		#endregion

		#region Properties ..

		public DataWarehouse.Models.Config.Configuration Configuration { get; set; }

		public string Name { get; set; }

		public NewsletterType NewsletterType { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// Foreign key to a NewsletterCampaign
		/// </summary>
		public string CampaignHashcode { get; set; }

		public NewsletterCampaign NewsletterCampaign
		{
			get
			{
				return _newsletterCampaign;
			}
			set
			{
				_newsletterCampaign = value;
				// Copies the campaign's Hashcode into the foreign key. A null campaign, or one
				// with an empty Hashcode, clears the key to null rather than leaving an empty
				// value.
				if (_newsletterCampaign != null && !string.IsNullOrEmpty(_newsletterCampaign.Hashcode))
				{
					CampaignHashcode = _newsletterCampaign.Hashcode;
				}
				else
				{
					CampaignHashcode = null;
				}
			}
		}
		/// <summary>
		/// The three child lists start empty in the constructor. Load refills them through each
		/// child type's BulkLoad, and Store and Update write their current contents through
		/// BulkSave.
		/// </summary>
		public List<NewsletterArticle> NewsletterArticles { get; set; }

		public List<NewsletterPropertyValue> NewsletterPropertyValues { get; set; }
		
		public List<NewsletterRecipient> NewsletterRecipients { get; set; }
		#endregion

		#region Constructor ..

		/// <summary>
		/// Constructor
		/// </summary>
		public Newsletter(Configuration configuration, DatabaseApi.Adapter.Database client)
		{
			// Each new instance gets a new 32-digit hexadecimal key with no hyphens.
			// DefinitionReadDataReader replaces it with the stored key when a row is read.
			Hashcode = Guid.NewGuid().ToString("N");
			Configuration = configuration;
			_client = client;

			// The lists are created here, so a new instance never has a null child list when Clone
			// or the bulk methods iterate or fill it.
			NewsletterArticles = new List<NewsletterArticle>();
			NewsletterPropertyValues = new List<NewsletterPropertyValue>();
			NewsletterRecipients = new List<NewsletterRecipient>();
		}

		/// <summary>
		/// Clones this object into its parameter
		/// </summary>
		public void Clone(ref Newsletter clone)
		{
			// Copies the scalar fields and shares the same campaign object, whose setter also sets
			// the clone's CampaignHashcode. The clone keeps its own Hashcode and Description.
			clone.Name = Name;
			clone.NewsletterCampaign = NewsletterCampaign;
			clone.NewsletterType = NewsletterType;

			// Each child is rebuilt as a new object, built with this instance's Configuration and
			// client and filled by the child's own Clone. It is then reparented to the clone, so
			// the copies are separate objects from the source's children.
			clone.NewsletterArticles = new List<NewsletterArticle>();
			foreach (var newsletterArticle in NewsletterArticles)
			{
				var newNewsletterArticle = new NewsletterArticle(Configuration, _client);
				newsletterArticle.Clone(ref newNewsletterArticle);
				// Set after the child's Clone, so the parent link ends up on the new newsletter
				// even if the child's Clone copied the source's parent.
				newNewsletterArticle.Newsletter = clone;
				// These flags mark the copy as present in memory but not yet stored, and as
				// unchanged.
				newNewsletterArticle.IsLoaded = true;
				newNewsletterArticle.IsStored = false;
				newNewsletterArticle.HasChanged = false;
				clone.NewsletterArticles.Add(newNewsletterArticle);
			}

			clone.NewsletterRecipients = new List<NewsletterRecipient>();
			foreach (var newsletterRecipient in NewsletterRecipients)
			{
				var newNewsletterRecipient = new NewsletterRecipient(Configuration, _client);
				newsletterRecipient.Clone(ref newNewsletterRecipient);
				newNewsletterRecipient.Newsletter = clone;
				newNewsletterRecipient.IsLoaded = true;
				newNewsletterRecipient.IsStored = false;
				newNewsletterRecipient.HasChanged = false;
				clone.NewsletterRecipients.Add(newNewsletterRecipient);
			}

			clone.NewsletterPropertyValues = new List<NewsletterPropertyValue>();
			foreach (var newsletterPropertyValue in NewsletterPropertyValues)
			{
				var newNewsletterPropertyValue = new NewsletterPropertyValue(Configuration, _client);
				newsletterPropertyValue.Clone(ref newNewsletterPropertyValue);
				// For property values, whose Clone copies the source's parent and key, this
				// assignment makes the setter rewrite NewsletterHashcode to the clone's Hashcode.
				newNewsletterPropertyValue.Newsletter = clone;
				newNewsletterPropertyValue.IsLoaded = true;
				newNewsletterPropertyValue.IsStored = false;
				newNewsletterPropertyValue.HasChanged = false;
				clone.NewsletterPropertyValues.Add(newNewsletterPropertyValue);
			}
        }
		#endregion
				
		#region IStorable implementation ..



		#region Identification ..

		public string Identification { get { return "Newsletter"; } }

		#endregion
		#region Hashcode ..

		public string Hashcode { get; set; }

		#endregion
		#region IsStored ..

		/// <summary>
		/// IsStored, IsLoaded, HasChanged and IsDeleted are plain flags. Nothing in this class
		/// reads them, and only Clone sets them, and only on the child copies.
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
		/// Created and Changed are filled from the row by DefinitionReadDataReader. Store and
		/// Update set them to local time after saving, and neither value is passed to the
		/// definition procedures.
		/// </summary>
		public DateTime Created { get; set; }

		#endregion
		#region Changed ..

		public DateTime Changed { get; set; }

		#endregion
        #region CreatedByHashcode ..

        /// <summary>
        /// CreatedByHashcode is sent only by StoreDefinition; UpdateDefinition passes only
        /// LastModifiedByHashcode.
        /// </summary>
        public string CreatedByHashcode { get; set; }

        #endregion
        #region LastModifiedByHashcode ..

        public string LastModifiedByHashcode { get; set; }

        #endregion
        #region Load ..

       
        
        public void Load()
		{
            // Reads the newsletter's own row first, then replaces the articles, property values
            // and recipients from the database in that order. Any exception that reaches the catch
            // is logged with this newsletter as context and rethrown with its original stack
            // trace.
            try
            {
                //This time we assume that the definition has been loaded once, e.g. via simple filter and now has to be completely loaded.
                LoadDefinition();

                //At least child items
                NewsletterArticle.BulkLoad(Configuration, _client, this);
                NewsletterPropertyValue.BulkLoad(Configuration, _client, this);
                NewsletterRecipient.BulkLoad(Configuration, _client, this);
            }
            catch (Exception exception)
            {
                exception.Log(this);
                throw;
            }
		}

        #region LoadDefinition ..

        /// <summary>
        /// Runs the get-definition procedure for the current Hashcode and reads every row returned.
        /// With several rows the last one wins, and with none the object keeps its current values.
        /// </summary>
        private void LoadDefinition()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_GET_DEFINITION", command =>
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
        /// Public and static, so it fills whichever instance is passed from the reader's current
        /// row. The configuration only resolves NewsletterType, and the client parameter is not
        /// read.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter, System.Data.IDataReader reader)
        {
            newsletter.Hashcode = reader.ToString("Hashcode");
            newsletter.Name = reader.ToString("Name");
            // The stored integer is turned back into a NewsletterType through the configuration.
            // The store and update paths write NumericValue, or 0 when the type is null.
            newsletter.NewsletterType = NewsletterType.GetType(configuration, reader.ToInt32("NewsletterType"));
            newsletter.Description = reader.ToString("Description");
            // The raw foreign key is set first because the campaign lookup below uses it as its
            // key.
            newsletter.CampaignHashcode = reader.ToString("CampaignHashcode");

            // With no current DataCollection, or when the lookup returns null, NewsletterCampaign
            // keeps its previous value and only the raw CampaignHashcode from the row is kept.
            // When a campaign is found, its setter rewrites CampaignHashcode from the campaign's
            // own Hashcode.
            if (DataCollection.CurrentInstance != null)
            {
                var campaign = DataCollection.CurrentInstance.GetNewsletterCampaign(newsletter.CampaignHashcode);
                if (campaign != null)
                {
                    newsletter.NewsletterCampaign = campaign;
                }
            }

            newsletter.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            newsletter.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
            newsletter.Created = reader.ToDateTime("Created");
            newsletter.Changed = reader.ToDateTime("Changed");
        }

        #endregion

        #endregion

        #endregion
        #region Store ..
        
        

        public void Store()
		{
			// Inserts the newsletter row before saving the children, then stamps the timestamps on
			// this object only.
			StoreDefinition();
			
			//At least child items
			NewsletterArticle.BulkSave(Configuration, _client, this);
			NewsletterPropertyValue.BulkSave(Configuration, _client, this);
			NewsletterRecipient.BulkSave(Configuration, _client, this);

			//Set here also created date
			Created = DateTime.Now;
			// Created and Changed each come from a separate DateTime.Now read, so the two can
			// differ slightly.
			Changed = DateTime.Now;
		}

        #region StoreDefinition ..

        /// <summary>
        /// Passes every definition field to the create procedure, sending a null NewsletterType as
        /// 0. The history entry is written inside the same callback after ExecuteNonQuery, so it is
        /// recorded only if the insert did not throw. Exceptions that reach the catch are logged
        /// and rethrown.
        /// </summary>
        public void StoreDefinition()
		{
			try
			{
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_CREATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
					command.Parameters.Add(_client.CreateParameter("@name", Name));
					command.Parameters.Add(_client.CreateParameter("@newsletterType", NewsletterType != null ? NewsletterType.NumericValue : 0));
					command.Parameters.Add(_client.CreateParameter("@description", Description));
					command.Parameters.Add(_client.CreateParameter("@campaignHashcode", CampaignHashcode));
					command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
					command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();

                    //Create history entry
                    HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.Newsletter, this);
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
			// Same flow as Store, but through the update procedure, and only Changed is restamped.
			// The children go through the same BulkSave, which for property values deletes and
			// reinserts every row.
			UpdateDefinition();
			
			//At least child items
			NewsletterArticle.BulkSave(Configuration, _client, this);
			NewsletterPropertyValue.BulkSave(Configuration, _client, this);
			NewsletterRecipient.BulkSave(Configuration, _client, this);

            Changed = DateTime.Now;
		}

        #region UpdateDefinition ..

        /// <summary>
        /// Sends LastModifiedByHashcode but not CreatedByHashcode or the timestamps, so the creator
        /// recorded at insert is not passed again.
        /// </summary>
        public void UpdateDefinition()
		{
			try
			{
                _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_UPDATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
					command.Parameters.Add(_client.CreateParameter("@name", Name));
					command.Parameters.Add(_client.CreateParameter("@newsletterType", NewsletterType != null ? NewsletterType.NumericValue : 0));
					command.Parameters.Add(_client.CreateParameter("@description", Description));
					command.Parameters.Add(_client.CreateParameter("@campaignHashcode", CampaignHashcode));
					command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();

                    //Create history entry
                    HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.Newsletter, this);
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
                // Deletes the newsletter row first, then each child set. If one step throws, the
                // later ones do not run, and the exception is logged and rethrown.
                DeleteDefinition();

				//Delete children
				NewsletterArticle.BulkDelete(Configuration, _client, this);
				NewsletterPropertyValue.BulkDelete(Configuration, _client, this);
				NewsletterRecipient.BulkDelete(Configuration, _client, this);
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
            // Needs only the key. A deleted history entry is recorded after the command has run.
            _client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTER_DELETE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                command.ExecuteNonQuery();

                //Create history entry
                HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance, HistoryParticipatorType.Newsletter, this);
            });
        }

        #endregion

		#endregion


		#endregion
	}
}
