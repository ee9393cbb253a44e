/*
 * Keeps a named property group record and moves it to and from the database through stored
 * procedures queued on the shared Database client. A new instance gets a fresh GUID key. Load
 * fills the fields from the SYS_PROPERTY_GROUP_GET_DEFINITION result. Store, Update and Delete
 * each queue one procedure keyed by Hashcode, then write a matching history entry from inside the
 * same queued callback. Load, StoreDefinition, UpdateDefinition and Delete log any exception
 * against this instance and rethrow it. Sorting and display go by Name.
 */
using System;
using System.Data;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable.Generic
{
    
    public class PropertyGroup : IStorable, IStorableBase, IComparable
    {
        #region Members

        /// <summary>
        /// Database client on which every load, store, update and delete queues its commands; only
        /// the constructor sets it.
        /// </summary>
        protected Database _client;

        /// <summary>
        /// Static, so all instances share one value and each constructor call replaces it for all
        /// of them.
        /// </summary>
        public static Configuration Configuration { get; set; }

        public string Name { get; set; }

        #endregion

        #region Constructor

        public PropertyGroup(Configuration configuration, Database client)
        {
            // The "N" format gives 32 hex digits without hyphens; every procedure call below
            // passes this key as @hashcode.
            Hashcode = Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
        }

        /// <summary>
        /// Copies only Name into the given instance; its Hashcode, flags, timestamps and user
        /// hashcodes stay as they were.
        /// </summary>
        public void Clone(ref PropertyGroup clone)
        {
            clone.Name = this.Name;
        } 
        #endregion

        #region IStorable

        /// <summary>
        /// Information about the Model
        /// </summary>
        public string Identification
        {
            get { return "PropertyGroup"; }
        }

        /// <summary>
        /// Unique key of the current data set
        /// </summary>
        public string Hashcode { get; set; }

        /// <summary>
        /// Flag to mark that the current data set was stored in the database.
        /// </summary>
        public bool IsStored { get; set; }

        /// <summary>
        /// Flag to mark if the data set has been loaded
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Flag to mark data as changed.
        /// </summary>
        public bool HasChanged { get; set; }

        /// <summary>
        /// Flag to mark if the data set has been deleted
        /// </summary>
        public bool IsDeleted { get; set; }

        public DateTime Created { get; set; }

        public DateTime Changed { get; set; }

        public string CreatedByHashcode { get; set; }

        public string LastModifiedByHashcode { get; set; }

        public void Load()
        {
            try
            {
                LoadDefinition();
            }
            catch (Exception ex)
            {
                ex.Log(this);
                // throw; without an operand keeps the original stack trace for the caller after
                // logging.
                throw;
            }
        }

        void LoadDefinition()
        {
            // Each returned row overwrites this instance's fields, Hashcode included. With several
            // rows the last one wins, and with none the object is left unchanged.
            _client.QueueDbStoredProcCommand("SYS_PROPERTY_GROUP_GET_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        DefinitionReadDataReader(Configuration, _client, this, reader);
                }
            });
        }

        /// <summary>
        /// Static, so a caller holding its own reader can fill any PropertyGroup from a row; the
        /// column names must match the procedure's result set.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, 
            Database client, PropertyGroup propertyGroup, 
            IDataReader reader)
        {
            propertyGroup.Hashcode = reader.ToString("Hashcode");
            propertyGroup.Name = reader.ToString("Name");
            propertyGroup.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            propertyGroup.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
            propertyGroup.Created = reader.ToDateTime("Created");
            propertyGroup.Changed = reader.ToDateTime("Changed");
        }

        /// <summary>
        /// Created and Changed are set from the local clock after the procedure is queued;
        /// StoreDefinition does not send them to the database.
        /// </summary>
        public void Store()
        {            
            StoreDefinition();
            Created = DateTime.Now;
            Changed = DateTime.Now;
        }

        public void StoreDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("SYS_PROPERTY_GROUP_CREATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@name", Name));
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();

                    // The history entry is written only after ExecuteNonQuery returns, so a failed
                    // insert records no history.
                    HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.PropertyGroup, this);

                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        public void Update()
        {
            UpdateDefinition();
            Changed = DateTime.Now;
        }

        /// <summary>
        /// Sends no creator hashcode, so the stored creator is not changed; only the name and last
        /// modifier are passed.
        /// </summary>
        public void UpdateDefinition()
        {
            try 
            { 
                _client.QueueDbStoredProcCommand("SYS_PROPERTY_GROUP_UPDATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@name", Name));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();

                    HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.PropertyGroup, this);
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        public void Delete()
        {
            try 
            { 
                DeleteDefinition(); 
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        } 

        /// <summary>
        /// Sends only the hashcode; IsDeleted is left unchanged here.
        /// </summary>
        void DeleteDefinition()
        {
            _client.QueueDbStoredProcCommand("SYS_PROPERTY_GROUP_DELETE_VALUES", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                command.ExecuteNonQuery();

                HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance, HistoryParticipatorType.PropertyGroup, this);
            });
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Orders by Name using string.CompareTo, which is culture-sensitive. An argument that is
        /// not a PropertyGroup, including null, compares as equal and returns 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            PropertyGroup compareObj = obj as PropertyGroup;

            if (compareObj == null)
                return 0;
            return this.Name.CompareTo(compareObj.Name);
        }

        #endregion
    }
}
