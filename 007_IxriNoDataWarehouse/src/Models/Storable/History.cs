/*
 * Records one history entry and writes it to the database through a stored procedure. An entry is
 * an action with an optional duration between a source and a target participant, plus the user who
 * performed it. Entries read back from the database go through the static
 * DefinitionReadDataReader, which fills an existing instance from one row. New entries get a fresh
 * GUID hashcode and empty participants in the constructor. The creating user is kept both as
 * CreatedByHashcode and as a display string, and AugmentPersonUser later resolves that hashcode
 * against a list of loaded users. Store writes only when history was enabled at construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class History : IStorable, IStorableBase
    {
        #region Fields
        private Enum.HistoryAction _action;
        private PersonUser _personUser;
        private int _duration;
        /// <summary>
        /// Both _client and _historyEnabled are fixed by the constructor; Store uses the client for
        /// its command and skips all work when _historyEnabled is false.
        /// </summary>
        private Database _client;
        private bool _historyEnabled;
        #endregion

        #region Propeties
        public DateTime? DateTime { get; set; }

        public Enum.HistoryAction Action
        {
            get => _action;
            set => _action = value;
        }

        public string ContactVia { get; set; }

        public HistoryParticipator Source { get; set; }

        public HistoryParticipator Target { get; set; }

        /// <summary>
        /// Setting a user copies its hashcode into CreatedByHashcode only when the user is already
        /// stored, so an unstored user leaves the previous CreatedByHashcode in place while
        /// PersonUserString is still replaced by the user's ToString; setting null clears both.
        /// </summary>
        public PersonUser PersonUser
        {
            get => _personUser;
            set
            {
                _personUser = value;
                if (_personUser != null)
                {
                    if (_personUser.IsStored)
                        CreatedByHashcode = _personUser.Hashcode;
                    PersonUserString = _personUser.ToString();
                }
                else
                {
                    CreatedByHashcode = null;
                    PersonUserString = null;
                }
            }
        }

        public string PersonUserString { get; set; }

        public int Duration
        {
            get => _duration;
            set => _duration = value;
        }

        /// <summary>
        /// Duration counts seconds: 3725 becomes 1 h 2 min 5 s and the result reads as the action
        /// name followed by (01:02:05). The hh specifier shows only the hours within a day, so
        /// 90000 seconds prints (01:00:00). A zero or negative duration shows the bare action name,
        /// and a missing action yields an empty string.
        /// </summary>
        public string ActionDisplayName
        {
            get
            {
                if (Action == null)
                    return string.Empty;
                if (Duration > 0)
                {
                    var time = new TimeSpan(0, 0, Duration);
                    return Action.DisplayName + " (" + time.ToString(@"hh\:mm\:ss") + ")";
                }
                return Action.DisplayName;

            }
            set {  }

        }

        #endregion

        #region ctor

        /// <summary>
        /// Static, so every constructed History overwrites the one value shared by all instances.
        /// </summary>
        public static Configuration Configuration { get; set; }

        public History(Configuration configuration, Database client, bool historyEnabled)
        {
            // A new entry gets a 32-character GUID without dashes; DefinitionReadDataReader
            // overwrites it with the stored value.
            Hashcode = System.Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
            _historyEnabled = historyEnabled;
            // Both participants start as empty objects, so a freshly built entry has a non-null
            // Source and Target for Store.
            Source = new HistoryParticipator(configuration);
            Target = new HistoryParticipator(configuration);
        }
        #endregion

        #region IStorable

        public string Identification
        {
            get { return "History"; }
        }

        public string Hashcode { get; set; }

        public bool IsStored
        {
            get; set;
        }

        public bool IsLoaded
        {
            get; set;
        }

        public bool HasChanged
        {
            get; set;
        }

        public bool IsDeleted
        {
            get; set;
        }

        #endregion

        #region Load
        public void Load()
        {

        }

        #endregion

        #region StoreDefinition


        /// <summary>
        /// Fills an existing History from the current row of reader; the caller owns the reader and
        /// advances it. Action and participant types are resolved from their stored integers
        /// through configuration. Source is always rebuilt, while Target is replaced only when the
        /// TargetHashcode column is non-null; otherwise the instance keeps the Target it already
        /// had.
        /// </summary>
        public static void DefinitionReadDataReader(
            Configuration configuration,
            Database client,
            History history,
            IDataReader reader)
        {
            history.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            history.DateTime = ReaderConversion.ToDateTime(reader, "DateTime");
            history.Action = HistoryAction.GetAction(configuration, ReaderConversion.ToInt32(reader, "Action"));
            history.Duration = ReaderConversion.ToInt32(reader, "Duration");

            history.Source = new HistoryParticipator(configuration);
            history.Source.Hashcode = ReaderConversion.ToString(reader, "SourceHashcode");
            history.Source.Name = ReaderConversion.ToString(reader, "SourceName");
            history.Source.Type = HistoryParticipatorType.GetType(configuration, ReaderConversion.ToInt32(reader, "SourceType"));

            history.ContactVia = ReaderConversion.ToString(reader, "ContactVia");

            // Names of shipping-status participants are replaced by their translation, looked up
            // in the global DataCollection instance's configuration rather than the configuration
            // argument.
            if (history.Source.Type == HistoryParticipatorType.ProcessShippingStatus)
            {
                history.Source.Name = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(history.Source.Name);
            }

            var targetHashcode = ReaderConversion.ToString(reader, "TargetHashcode");
            if (targetHashcode != null)
            {
                history.Target = new HistoryParticipator(configuration);
                history.Target.Hashcode = targetHashcode;
                history.Target.Name = ReaderConversion.ToString(reader, "TargetName");
                history.Target.Type = HistoryParticipatorType.GetType(configuration, ReaderConversion.ToInt32(reader, "TargetType"));
                if (history.Target.Type == HistoryParticipatorType.ProcessShippingStatus)
                {
                    history.Target.Name = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(history.Target.Name);
                }
            }


            // These are set directly rather than through PersonUser, which stays unset until
            // AugmentPersonUser finds a matching user.
            history.PersonUserString = ReaderConversion.ToString(reader, "PersonUserString");

            history.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            history.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
        }

        /// <summary>
        /// Queues PUBLIC_HISTORY_CREATE_DEFINITION with every field. A missing participant is sent
        /// as empty strings with type 0, and a missing action as 0. Any exception is logged against
        /// this entry and rethrown.
        /// </summary>
        public void Store()
        {
            if (_historyEnabled)
            {
                try
                {
                    _client.QueueDbStoredProcCommand("PUBLIC_HISTORY_CREATE_DEFINITION", (command) =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_client.CreateParameter("@dateTime", DateTime));
                        command.Parameters.Add(_client.CreateParameter("@action", Action != null ? Action.NumericValue : 0));
                        command.Parameters.Add(_client.CreateParameter("@contactVia", ContactVia));

                        command.Parameters.Add(_client.CreateParameter("@sourceHashcode", Source != null ? Source.Hashcode : string.Empty));
                        command.Parameters.Add(_client.CreateParameter("@sourceName", Source != null ? Source.Name : string.Empty));
                        command.Parameters.Add(_client.CreateParameter("@sourceType", Source != null && Source.Type != null ? Source.Type.NumericValue : 0));

                        command.Parameters.Add(_client.CreateParameter("@targetHashcode", Target != null ? Target.Hashcode : string.Empty));
                        command.Parameters.Add(_client.CreateParameter("@targetName", Target != null ? Target.Name : string.Empty));
                        command.Parameters.Add(_client.CreateParameter("@duration", Duration));
                        command.Parameters.Add(_client.CreateParameter("@targetType", Target != null && Target.Type != null ? Target.Type.NumericValue : 0));

                        command.Parameters.Add(_client.CreateParameter("@personUserString", PersonUserString));

                        command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                        command.ExecuteNonQuery();

                    });
                }
                catch (Exception e)
                {
                    e.Log(this);
                    throw;
                }
            }
        }

        #endregion

        /// <summary>
        /// Takes the first user whose hashcode equals CreatedByHashcode, ignoring case, and assigns
        /// it through PersonUser, which also refreshes PersonUserString; when nothing matches, the
        /// entry is unchanged.
        /// </summary>
        public void AugmentPersonUser(List<PersonUser> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (string.Compare(list[i].Hashcode, this.CreatedByHashcode, true) == 0)
                {
                    PersonUser = list[i];
                    break;
                }
            }
        }


        #region Update
        public void Update()
        {

        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion


        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
        public string CreatedByHashcode { get; set; }
        public string LastModifiedByHashcode { get; set; }
    }
}
