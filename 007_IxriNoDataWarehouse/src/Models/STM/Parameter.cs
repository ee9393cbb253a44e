/*
 * Represents one named string value of a scheduled task and saves it through stored procedures on
 * the current DataCollection's database client. A new instance gets a fresh GUID hashcode. Load,
 * Store, Update and Delete each queue one stored procedure keyed by that hashcode, and each logs
 * and rethrows any exception from the queuing call. The full name is kept in two parts: reading a
 * row moves the text up to the last dot into ObjectNamePrefix, and Store and Update join the two
 * parts again.
 */
using System;
using System.Data;
using System.Diagnostics;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.STM;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.STM
{
    [DebuggerDisplay("{Name}: {Value}")]
    public class Parameter : IStorable
    {
        public string DisplayName { get; set; }
        public string ObjectNamePrefix { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string ScheduledTaskHashcode { get; set; }

        /// <summary>
        /// Format "N" gives 32 hex digits without hyphens. This hashcode is the key that Load,
        /// Update and Delete send.
        /// </summary>
        public Parameter(string objectNamePrefix)
        {
            Hashcode = Guid.NewGuid().ToString("N");
            ObjectNamePrefix = objectNamePrefix;
        }

        /// <summary>
        /// Only the reading factory calls this constructor, and it then overwrites the hashcode and
        /// prefix from the row.
        /// </summary>
        private Parameter()
        {
            Hashcode = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The client is looked up on every access, so calls go to whichever DataCollection
        /// instance is current at that moment.
        /// </summary>
        protected Database _client
        {
            get { return DataCollection.CurrentInstance.Client; }
        }
        public Configuration Configuration
        {
            get { return DataCollection.CurrentInstance.Configuration; }
        }

        /// <summary>
        /// Always the class name "Parameter", the same for every instance.
        /// </summary>
        public string Identification
        {
            get
            {
                return typeof(Parameter).Name;
            }
        }

        public string Hashcode { get; set; }
        public bool IsStored { get; set; }
        public bool IsLoaded { get; set; }
        public bool HasChanged { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
        public string CreatedByHashcode { get; set; }
        public string LastModifiedByHashcode { get; set; }

        public void Load()
        {
            try
            {
                // Fills this instance in place from the rows returned for its hashcode. With
                // several rows the last one wins, and with none nothing changes, IsLoaded
                // included.
                _client.QueueDbStoredProcCommand(@"PUBLIC_STM_SCHEDULEDTASKPARAMETER_GET_DEFINITION_BY_HASHCODE",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                DefinitionReadDataReader(this, reader);
                            }
                        }
                    });
            }
            catch (Exception d)
            {
                d.Log();
                throw;
            }
        }

        public static Parameter DefinitionReadDataReader(IDataReader reader)
        {
            // The hashcode set by the private constructor is replaced by the one read from the
            // row.
            Parameter item = new Parameter();

            DefinitionReadDataReader(item, reader);

            return item;
        }

        /// <summary>
        /// Copies one row into an existing item and marks it stored and loaded. DisplayName is not
        /// read, so it keeps whatever the caller set.
        /// </summary>
        public static void DefinitionReadDataReader(Parameter item, IDataReader reader)
        {
            item.Hashcode = reader.ToString("Hashcode");
            item.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            item.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
            item.Created = reader.ToDateTime("DateCreated");
            item.Changed = reader.ToDateTime("DateChanged");

            item.ScheduledTaskHashcode = reader.ToString("ScheduledTaskHashcode");
            // Reset first so that a prefix from an earlier row does not survive when the new name
            // has no dot.
            item.ObjectNamePrefix = "";
            item.Name = reader.ToString("Name");
            var pos = item.Name.LastIndexOf('.');
            // For "Mail.Smtp.Host" the last dot is at 9, so pos becomes 10, the prefix is
            // "Mail.Smtp." and Name is "Host". A name with no dot, or whose last dot is its first
            // character, stays whole.
            if (pos > 0)
            {
                pos++;
                item.ObjectNamePrefix = item.Name.Substring(0, pos);
                item.Name = item.Name.Substring(pos);
            }

            item.Value = reader.ToString("Value");

            item.IsStored = true;
            item.IsLoaded = true;
        }

        public void Store()
        {
            try
            {
                // Of these calls, only Store passes CreatedByHashcode; Update sends just the last
                // modifier.
                _client.QueueDbStoredProcCommand(@"PUBLIC_STM_SCHEDULEDTASKPARAMETER_CREATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@scheduledTaskHashcode", ScheduledTaskHashcode));
                    // Prefix and name are joined again, so a loaded "Mail.Smtp." and "Host" are
                    // written back as "Mail.Smtp.Host".
                    command.Parameters.Add(_client.CreateParameter("@name", ObjectNamePrefix + Name));
                    command.Parameters.Add(_client.CreateParameter("@value", Value));
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();
                });
            }
            catch (Exception d)
            {
                d.Log();
                throw;
            }
        }

        public void Update()
        {
            try
            {
                _client.QueueDbStoredProcCommand(@"PUBLIC_STM_SCHEDULEDTASKPARAMETER_UPDATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@scheduledTaskHashcode", ScheduledTaskHashcode));
                    command.Parameters.Add(_client.CreateParameter("@name", ObjectNamePrefix + Name));
                    command.Parameters.Add(_client.CreateParameter("@value", Value));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();
                });
            }
            catch (Exception d)
            {
                d.Log();
                throw;
            }
        }

        public void Delete()
        {
            try
            {
                _client.QueueDbStoredProcCommand(@"PUBLIC_STM_SCHEDULEDTASKPARAMETER_DELETE", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@Hashcode", Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception d)
            {
                d.Log();
                throw;
            }
        }

        /// <summary>
        /// Returns DisplayName, which is null unless a caller set it.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
