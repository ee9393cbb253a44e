/*
 * Holds one reminder setting, with its name, active flag and due value, together with lists of the
 * user groups and users it applies to, and persists these in two parts. Load runs one stored
 * procedure whose first result set fills the definition and whose second rebuilds both hashcode
 * lists. Update first writes the definition through a StorableGenerator stored-procedure call,
 * then replaces all membership rows with one batched SQL text. The constructor takes Configuration
 * and the client from DataCollection.CurrentInstance, so that instance must be set up before any
 * setting is created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using Enum = IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class SettingsReminderSettings : IStorableAutomatic<SettingsReminderSettings>
    {
        Database _client;

        /// <summary>
        /// Static and shared by every instance; each constructor call overwrites it with the
        /// current DataCollection's configuration.
        /// </summary>
        public static Configuration Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// Has no StorableProperty attribute; DefinitionReadDataReader sets it separately by
        /// looking up the integer SettingName column.
        /// </summary>
        public Enum.SettingsReminderSettingName SettingName { get; set; }

        [StorableProperty]
        public Boolean IsActive { get; set; }

        [StorableProperty]
        public decimal DueIn { get; set; }

        [StorableProperty]
        public String OwnerHashcode { get; set; }

        /// <summary>
        /// Replaced by Load and written back in full by UpdatePersonUsersAndGroups; the constructor
        /// starts both lists empty.
        /// </summary>
        public List<string> PersonUserGroupHashcodes { get; set; }
        public List<string> PersonUserHashcodes { get; set; }

        public SettingsReminderSettings()
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
            Configuration = DataCollection.CurrentInstance.Configuration;
            _client = DataCollection.CurrentInstance.Client;
            PersonUserGroupHashcodes = new List<string>();
            PersonUserHashcodes = new List<string>();
        }

        #region IImportable
        public string Identification
        {
            get { return GetType().Name; }
        }

        [StorableProperty]
        public string Hashcode { get; set; }

        public Boolean IsStored { get; set; }

        public bool IsLoaded { get; set; }

        public bool HasChanged { get; set; }

        public Boolean IsDeleted { get; set; }

        [StorableProperty]
        public DateTime Created { get; set; }

        [StorableProperty]
        public DateTime Changed { get; set; }

        [StorableProperty]
        public string CreatedByHashcode { get; set; }

        [StorableProperty]
        public string LastModifiedByHashcode { get; set; }

        #endregion

        #region IStorableAutomatic
        public void Load()
        {
            try
            {
                // The procedure is read as two result sets: definition rows first, then membership
                // rows.
                _client.QueueDbStoredProcCommand("PUBLIC_SETTINGSREMINDERSETTINGS_GET_DEFINITION_BY_HASHCODE", delegate (IDbCommand command)
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            DefinitionReadDataReader(Configuration, _client, this, reader);
                            // Set only when a definition row is read, so an unknown hashcode
                            // leaves both flags as they were.
                            IsStored = true;
                            IsLoaded = true;
                        }

                        reader.NextResult();
                        // Fresh lists discard earlier contents even when the second result set is
                        // empty, so after Load they hold only the stored rows.
                        PersonUserGroupHashcodes = new List<string>();
                        PersonUserHashcodes = new List<string>();
                        while (reader.Read())
                        {
                            string settingsReminderSettingsHashcode = reader.ToString(@"SettingsReminderSettingsHashcode");
                            string personUserGroupHashcode = reader.ToString(@"PersonUserGroupHashcode");
                            string personUserHashcode = reader.ToString(@"PersonUserHashcode");
                            // A row may carry a group, a user or both; a null or empty column is
                            // skipped, so one row adds to one list, both or neither.
                            if (!string.IsNullOrEmpty(personUserGroupHashcode))
                            {
                                PersonUserGroupHashcodes.Add(personUserGroupHashcode);
                            }
                            if (!string.IsNullOrEmpty(personUserHashcode))
                            {
                                PersonUserHashcodes.Add(personUserHashcode);
                            }
                        }

                    }
                });
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public void DefinitionReadDataReader(IDataReader reader)
        {
            DefinitionReadDataReader(Configuration, _client, this, reader);
        }

        public static void DefinitionReadDataReader(Configuration configuration, Database client, SettingsReminderSettings settingsReminderSettings, IDataReader reader)
        {
            // StorableGenerator reads the row into the item first; SettingName is then resolved
            // from its integer column through GetObject.
            StorableGenerator<SettingsReminderSettings>.DefinitionReadDataReader(reader, settingsReminderSettings);
            settingsReminderSettings.SettingName = Enum.StaticTranslatableEnumCollection<Enum.SettingsReminderSettingName>.GetObject(reader.ToInt32(@"SettingName"));
        }

        /// <summary>
        /// The definition is written before the memberships; if UpdateDefinition throws, the
        /// membership rows are not touched.
        /// </summary>
        public void Update()
        {
            UpdateDefinition();
            UpdatePersonUsersAndGroups();
        }


        public void UpdateDefinition()
        {
            try
            {
                StorableGenerator<SettingsReminderSettings>.ExecuteNonQuery(_client, "PUBLIC_SETTINGSREMINDERSETTINGS_UPDATE_DEFINITION", this);
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public void UpdatePersonUsersAndGroups()
        {
            try
            {
                List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
                int index = 0;
                StringBuilder queryDelete = new StringBuilder();
                // Starts the batch by removing every membership row of this setting, so the
                // INSERTs that follow replace the stored set; with both lists empty only this
                // DELETE runs and all memberships are cleared.
                queryDelete.Append("DELETE FROM `sys_settingsremindersettingspersonusersandgroups` WHERE `SettingsReminderSettingsHashcode` = @settingsHashcode;");
                parameters.Add(new KeyValuePair<string, object>("@settingsHashcode", Hashcode));
                foreach (var item in PersonUserGroupHashcodes)
                {
                    queryDelete.Append(@"INSERT INTO `sys_settingsremindersettingspersonusersandgroups` (`Hashcode`, `SettingsReminderSettingsHashcode`,`CreatedByHashcode`,`PersonUserGroupHashcode`,`PersonUserHashcode`,`Created`)");
                    // One index counts across both loops so parameter names stay unique. For 2
                    // groups and 1 user the suffixes are 0, 1 and 2, giving @settingsHashcode plus
                    // nine numbered parameters. Each row gets a new 32-digit hashcode and the
                    // current user's hashcode as creator, and Created comes from the database
                    // clock.
                    queryDelete.Append(@"VALUES ( @hashcode" + index + ", @settingsHashcode, @createdBy" + index + ", @item" + index + ", NULL, CURRENT_TIMESTAMP );");
                    parameters.Add(new KeyValuePair<string, object>("@hashcode" + index, System.Guid.NewGuid().ToString("N")));
                    parameters.Add(new KeyValuePair<string, object>("@createdBy" + index, DataCollection.CurrentInstance.CurrentUser.Hashcode));
                    parameters.Add(new KeyValuePair<string, object>("@item" + index, item));
                    index++;
                }
                foreach (var item in PersonUserHashcodes)
                {
                    // The column list names PersonUserHashcode before PersonUserGroupHashcode, so
                    // the same VALUES shape puts the item into the user column and NULL into the
                    // group column.
                    queryDelete.Append(@"INSERT INTO `sys_settingsremindersettingspersonusersandgroups` (`Hashcode`, `SettingsReminderSettingsHashcode`,`CreatedByHashcode`,`PersonUserHashcode`,`PersonUserGroupHashcode`,`Created`)");
                    queryDelete.Append(@"VALUES ( @hashcode" + index + ", @settingsHashcode, @createdBy" + index + ", @item" + index + ", NULL, CURRENT_TIMESTAMP );");
                    parameters.Add(new KeyValuePair<string, object>("@hashcode" + index, System.Guid.NewGuid().ToString("N")));
                    parameters.Add(new KeyValuePair<string, object>("@createdBy" + index, DataCollection.CurrentInstance.CurrentUser.Hashcode));
                    parameters.Add(new KeyValuePair<string, object>("@item" + index, item));
                    index++;
                }
                // Runs on a connection opened just for this batch rather than through
                // QueueDbStoredProcCommand as Load does; the using blocks dispose command and
                // connection even when execution throws.
                using (IDbConnection conn = _client.CreateOpenConnection())
                {
                    using (IDbCommand cmd = _client.CreateCommand(queryDelete.ToString(), conn))
                    {
                        foreach (var parameter in parameters)
                        {
                            cmd.Parameters.Add(_client.CreateParameter(parameter.Key, parameter.Value));
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public void Store()
        {

        }

        public void Delete()
        {

        }
        #endregion
    }
}
