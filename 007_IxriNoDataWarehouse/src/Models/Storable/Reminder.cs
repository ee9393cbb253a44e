/*
 * Reminder is a persisted reminder: its attributed properties map to columns of the reminders
 * table, and its two dictionaries map to separate link tables of target users and user groups.
 * Both constructors call Initialize, which captures the client database that later calls need:
 * DeleteReminderRelation, SetToDone and StoreReminderRelation. Static helpers pick the reminders a
 * user should see, either by a stored procedure (GetReadyReminders, GetRemindersToShow) or by
 * filtering in memory (GetStartupReminders). The storing-event hooks write the parent link after
 * the first store, and turn the reminder into a notice after an update when ReminderToNotice is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using CyraRex.Controller;
// ReSharper disable ExplicitCallerInfoArgument

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// The attribute names the table and the columns for the created date, changed date and deleted
    /// flag; these match the ColumnOverrideName values on the Created, Changed and IsDeleted
    /// overrides below.
    /// </summary>
    [StorableClass(TableName = "reminders", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Reminder : StorableBase, IStoringEventListener
    {
        /// <summary>
        /// Set in Initialize from DataCollection.CurrentInstance.Client and not stored;
        /// DeleteReminderRelation, SetToDone and StoreReminderRelation all run against it.
        /// </summary>
        private Database _clientDatabase;
        private Client _client;
        private Person _person;
        private Person _alternateContact;
        /// <summary>
        /// Backs ParentReminder, which has no StorableProperty attribute, so it is not a column; it
        /// is written as a node-network connection in StoreReminderRelation.
        /// </summary>
        private Reminder _parentReminder;
        private string _subject;
        private ReminderCategory _reminderCategory;
        private Enum.CallDirection _callDirection;
        private string _phoneNumber;
        private DateTime? _date;
        private DateTime? _dateEnd;
        private string _calendarId;
        private Enum.ReminderStatus _reminderStatus;
        private Enum.ReminderType _reminderType;
        private Assignment _assignment;
        private Process _process;
        private Process _process2;
        private string _articleSummaryHashcode;
        private string _articleHashcode;
        private string _completionConditionObjectHashcode;
        private Enum.ReminderAutomaticCompletionCondition _completionCondition;
        private string _details;
        private Mail _mail;

        /// <summary>
        /// Stored as a basic dictionary in its own link table rather than as a column. Its getter
        /// returns the field as is, so it is null after a null assignment, for example when Clone
        /// copies from a reminder whose dictionary is null.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.BasicDictionary, TableName = "reminderpersonusers", DeletedFlag = "")]
        public StorableDictionary<PersonUser> ForPersonUsers
        {
            get => _forPersonUsers;
            set => SetPropertyField(ref _forPersonUsers, value);
        }

        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.BasicDictionary, TableName = "reminderpersonusergroups", DeletedFlag = "")]
        public StorableDictionary<PersonUserGroup> ForPersonUserGroups
        {
            get
            {
                // A null assignment is replaced by an empty dictionary on the next read, so this
                // getter never hands out null.
                if (_forPersonUserGroups == null)
                {
                    _forPersonUserGroups = new StorableDictionary<PersonUserGroup>();
                }

                return _forPersonUserGroups;
            }
            set => SetPropertyField(ref _forPersonUserGroups, value);
        }

        [StorableProperty]
        public Client Client
        {
            get => _client;
            set => SetPropertyField(ref _client, value);
        }

        [StorableProperty]
        public Person Person
        {
            get => _person;
            set => SetPropertyField(ref _person, value);
        }

        [StorableProperty]
        public Person AlternateContact
        {
            get => _alternateContact;
            set => SetPropertyField(ref _alternateContact, value);
        }

        public Reminder ParentReminder
        {
            get => _parentReminder;
            set => SetPropertyField(ref _parentReminder, value);
        }

        [StorableProperty]
        public string Subject
        {
            get => _subject;
            set => SetPropertyField(ref _subject, value);
        }

        [StorableProperty]
        public ReminderCategory ReminderCategory
        {
            get => _reminderCategory;
            set => SetPropertyField(ref _reminderCategory, value);
        }

        [StorableProperty(ColumnOverrideName = "CallDirection")]
        public Enum.CallDirection CallDirection
        {
            get => _callDirection;
            set => SetPropertyField(ref _callDirection, value);
        }

        [StorableProperty]
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetPropertyField(ref _phoneNumber, value);
        }

        [StorableProperty]
        public DateTime? Date
        {
            get => _date;
            set => SetPropertyField(ref _date, value);
        }

        [StorableProperty]
        public DateTime? DateEnd
        {
            get => _dateEnd;
            set => SetPropertyField(ref _dateEnd, value);
        }

        [StorableProperty]
        public string CalendarId
        {
            get => _calendarId;
            set => SetPropertyField(ref _calendarId, value);
        }

        [StorableProperty(ColumnOverrideName = "ReminderStatus")]
        public Enum.ReminderStatus ReminderStatus
        {
            get => _reminderStatus;
            set => SetPropertyField(ref _reminderStatus, value);
        }

        [StorableProperty(ColumnOverrideName = "ReminderType")]
        public Enum.ReminderType ReminderType
        {
            get => _reminderType;
            set => SetPropertyField(ref _reminderType, value);
        }

        // Reminder-Verweise auf andere Objekte.
        [StorableProperty]
        public Assignment Assignment
        {
            get => _assignment;
            set => SetPropertyField(ref _assignment, value);
        }

        [StorableProperty]
        public Process Process
        {
            get => _process;
            set => SetPropertyField(ref _process, value);
        }

        [StorableProperty]
        public Process Process2
        {
            get => _process2;
            set => SetPropertyField(ref _process2, value);
        }

        [StorableProperty]
        public string ArticleSummaryHashcode
        {
            get => _articleSummaryHashcode;
            set => SetPropertyField(ref _articleSummaryHashcode, value);
        }

        [StorableProperty]
        public string ArticleHashcode
        {
            get => _articleHashcode;
            set => SetPropertyField(ref _articleHashcode, value);
        }

        [StorableProperty]
        public string CompletionConditionObjectHashcode
        {
            get => _completionConditionObjectHashcode;
            set => SetPropertyField(ref _completionConditionObjectHashcode, value);
        }

        [StorableProperty(ColumnOverrideName = "CompletionCondition")]
        public Enum.ReminderAutomaticCompletionCondition CompletionCondition
        {
            get => _completionCondition;
            set => SetPropertyField(ref _completionCondition, value);
        }

        [StorableProperty]
        public string Details
        {
            get => _details;
            set => SetPropertyField(ref _details, value);
        }

        /// <summary>
        /// The 'new' property hides the base Created only to attach the column mapping; values pass
        /// straight through to the base, so both names see the same date.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty]
        public Mail Mail
        {
            get => _mail;
            set => SetPropertyField(ref _mail, value);
        }

        /// <summary>
        /// WasDone, ReminderToNotice and IsOpened have no StorableProperty attribute and so are not
        /// stored; ReminderToNotice is read in OnObjectUpdated, and IsOpened is filtered out in
        /// GetReadyReminders.
        /// </summary>
        public bool WasDone { get; set; }

        public bool ReminderToNotice { get; set; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        /// <summary>
        /// Merges the direct users with every PersonUser in
        /// DataCollection.CurrentInstance.PersonUser that belongs to at least one of this
        /// reminder's groups, both added through AddUniqueRange. The cost grows with the total
        /// number of users, since each one triggers a dictionary lookup over its group hashcodes.
        /// </summary>
        [Obsolete("Achtung: Rechenaufwendig. Wenn möglich umgehen.")]
        public List<PersonUser> AllReminderPersonUsers
        {
            get
            {
                var personUserList = new List<PersonUser>();
                personUserList.AddUniqueRange(ForPersonUsers);
                if (ForPersonUserGroups != null)
                {
                    // The list indexer returns the entries found for the given hashcodes, so Count
                    // > 0 means the user shares at least one group with this reminder.
                    personUserList.AddUniqueRange(DataCollection.CurrentInstance.PersonUser.Where(pu => ForPersonUserGroups[pu.PersonUserGroups.Select(pug => pug.Hashcode).ToList()].Count > 0).ToList());
                }

                return personUserList;
            }
        }

        /// <summary>
        /// Display text listing the users by ToString and then the groups, each part sorted on its
        /// own. The ", " between the parts is added only when both are non-empty: users B, A and
        /// group G give "A, B, G", and empty collections give "".
        /// </summary>
        public string ForPersonUsersColumn
        {
            get
            {
                var builder = new StringBuilder();
                if (ForPersonUsers != null && ForPersonUsers.Count > 0)
                {
                    builder.Append(string.Join(", ", ForPersonUsers.Select(p => p.ToString()).OrderBy(s => s)));
                    if (ForPersonUserGroups != null && ForPersonUserGroups.Count > 0)
                    {
                        builder.Append(", ");
                    }
                }

                if (ForPersonUserGroups != null && ForPersonUserGroups.Count > 0)
                {
                    builder.Append(string.Join(", ", ForPersonUserGroups.Select(p => p.ToString()).OrderBy(s => s)));
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Same layout as ForPersonUsersColumn but shorter, using Username for users and Name for
        /// groups; for example users "mk" and "al" with group "Sales" give "al, mk, Sales".
        /// </summary>
        public string ForPersonUsersShortColumn
        {
            get
            {
                var builder = new StringBuilder();
                if (ForPersonUsers != null && ForPersonUsers.Count > 0)
                {
                    builder.Append(string.Join(", ", ForPersonUsers.Select(p => p.Username).OrderBy(s => s)));
                    if (ForPersonUserGroups != null && ForPersonUserGroups.Count > 0)
                    {
                        builder.Append(", ");
                    }
                }

                if (ForPersonUserGroups != null && ForPersonUserGroups.Count > 0)
                {
                    builder.Append(string.Join(", ", ForPersonUserGroups.Select(p => p.Name).OrderBy(s => s)));
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Today wins first, so any time today is Green, including times already past. A date
        /// before today's midnight is Red. A future date or a null Date is Black, because both
        /// lifted comparisons are false for null. For example, yesterday 23:00 gives Red and
        /// tomorrow gives Black.
        /// </summary>
        public string TextColor
        {
            get
            {
                if (Date?.Date == DateTime.Now.Date)
                {
                    return "Green";
                }

                if (Date < DateTime.Now.Date)
                {
                    return "Red";
                }

                return "Black";
            }
        }

        public bool IsOpened { get; set; }

        /// <summary>
        /// The field initializers run before either constructor body, so both dictionaries start
        /// empty rather than null.
        /// </summary>
        private StorableDictionary<PersonUser> _forPersonUsers = new StorableDictionary<PersonUser>();

        private StorableDictionary<PersonUserGroup> _forPersonUserGroups = new StorableDictionary<PersonUserGroup>();

        public Reminder()
        {
            this.Initialize(null);
        }

        public Reminder(Enum.ReminderType type)
        {
            this.Initialize(type);
        }

        /// <summary>
        /// Shared by both constructors. A null type falls back to ReminderType.Reminder, and the
        /// status always starts at Open. Both are set through the property setters, like any other
        /// change.
        /// </summary>
        public void Initialize(Enum.ReminderType type = null)
        {
            _clientDatabase = DataCollection.CurrentInstance.Client;
            ReminderStatus = Enum.ReminderStatus.Open;
            if (type == null)
            {
                type = Enum.ReminderType.Reminder;
            }

            ReminderType = type;
        }

        /// <summary>
        /// Copies a subset of fields onto a caller-made instance. The dictionaries are copied with
        /// ToStorableDictionary, while ReminderCategory, Process and Assignment refer to the same
        /// objects. Client, Person, AlternateContact, DateEnd, status, Mail and ParentReminder are
        /// left as the target already has them.
        /// </summary>
        public void Clone(ref Reminder clonedReminder)
        {
            clonedReminder.Subject = Subject;
            clonedReminder.ReminderCategory = ReminderCategory;
            clonedReminder.ForPersonUsers = ForPersonUsers?.ToStorableDictionary();
            clonedReminder.ForPersonUserGroups = ForPersonUserGroups?.ToStorableDictionary();
            clonedReminder.PhoneNumber = PhoneNumber;
            clonedReminder.CallDirection = CallDirection;
            clonedReminder.Date = Date;
            clonedReminder.Process = Process;
            clonedReminder.Assignment = Assignment;
            clonedReminder.Details = Details;
            clonedReminder.ReminderType = ReminderType;
        }

        /// <summary>
        ///     Die Verbindung zwischen zwei Erinnerungen Lösen.
        /// </summary>
        /// <param name="relationReminderHash">Die Hashcode der Erinnerung die mit der Priimären verbunden ist.</param>
        public void DeleteReminderRelation(string relationReminderHash)
        {
            // Deletes the stored connection between this reminder's Hashcode and the given
            // hashcode using a storer on the captured client database. Any failure is logged and
            // rethrown with 'throw;', so the caller still sees the original exception.
            try
            {
                var storer = new ReminderNodeNetworkStorer(_clientDatabase);
                storer.Delete(Hashcode, relationReminderHash);
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        public void SetToDone()
        {
            try
            {
                // If the status is already Done, the whole method does nothing, so repeated calls
                // neither queue the procedure again nor convert again.
                if (ReminderStatus != Enum.ReminderStatus.Done)
                {
                    ReminderStatus = Enum.ReminderStatus.Done;

                    // The callback passes this reminder's hashcode and the current user's hashcode
                    // as the last modifier, then runs the procedure as a non-query.
                    _clientDatabase.QueueDbStoredProcCommand("PUBLIC_REMINDER_SET_TO_DONE", command =>
                    {
                        command.Parameters.Add(_clientDatabase.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_clientDatabase.CreateParameter("@lastModifiedByHashcode", DataCollection.CurrentInstance.CurrentUser.Hashcode));
                        command.ExecuteNonQuery();
                    });
                    // Runs after the status change and the queued command, so
                    // ConvertReminderToNotice sees the reminder already marked Done.
                    ReminderController.ConvertReminderToNotice(DataCollection.CurrentInstance, this);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// A missing endDate becomes the current time. The stored procedure's rows are reduced to
        /// hashcodes and gathered in a HashSet, so duplicate rows collapse into one. The callback
        /// fills that set before it is used as a key list into the caller's dictionary, and
        /// reminders marked IsOpened are then dropped.
        /// </summary>
        public static List<Reminder> GetReadyReminders(StorableDictionary<Reminder> reminders, PersonUser personUser, DateTime? endDate = null)
        {
            if (endDate == null)
            {
                endDate = DateTime.Now;
            }

            var hashcodes = new HashSet<string>();

            DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand("PUBLIC_REMINDER_GETREADYREMINDERS", command =>
            {
                command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@userHashcode", personUser.Hashcode));
                command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@endDate", endDate));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodes.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            return reminders[hashcodes].Where(r => !r.IsOpened).ToList();
        }

        /// <summary>
        /// Narrows the ready reminders for the user down to those whose Date is no more than five
        /// minutes old.
        /// </summary>
        public static List<Reminder> GetRemindersToShow(StorableDictionary<Reminder> reminders, PersonUser personUser)
        {
            var output = new List<Reminder>();
            var readyReminders = GetReadyReminders(reminders, personUser);
            // Taken once before the loop, so every reminder is compared against the same instant.
            var nowMinus5 = DateTime.Now.AddMinutes(-5);
            for (int i = 0; i < readyReminders.Count; i++)
            {
                // Or the reminder date is between 5 minutes ago and now
                // and has not yet been shown
                if (readyReminders[i].Date >= nowMinus5)
                {
                    output.Add(readyReminders[i]);
                }
            }

            return output;
        }

        /// <summary>
        /// Works in memory on any sequence, with no database call. It keeps open reminders whose
        /// Date is now or earlier (a null Date fails the test) and that are aimed at the user, then
        /// sorts the result by Date ascending.
        /// </summary>
        public static List<Reminder> GetStartupReminders(IEnumerable<Reminder> reminders, PersonUser currentUser)
        {
            var output = new List<Reminder>();
            foreach (var reminder in reminders)
            {
                if (reminder.ReminderStatus == Enum.ReminderStatus.Open)
                {
                    if (reminder.Date <= DateTime.Now)
                    {
                        // Because && binds tighter than ||, a reminder matches in three ways: its
                        // non-null Assignment equals the user's assigned one, its user dictionary
                        // has an entry for the user's hashcode, or at least one of the user's
                        // group hashcodes is in its group dictionary.
                        if (reminder.Assignment != null && reminder.Assignment == currentUser.AssignedAssignment || reminder.ForPersonUsers[currentUser.Hashcode] != null || reminder.ForPersonUserGroups != null && reminder.ForPersonUserGroups[currentUser.PersonUserGroupHashcodes].Count > 0)
                        {
                            output.Add(reminder);
                        }
                    }
                }
            }

            return output.OrderBy(r => r.Date).ToList();
        }

        #region Implementation of Interface IStoringEventListener

        /// <summary>
        ///     Called before the Object gets stored in the Database.
        /// </summary>
        /// <param name="args"></param>

        public void OnBeforeObjectStored(StorableEventArgs args)
        {
        }

        /// <summary>
        ///     Called after the Object get stored in the Database.
        /// </summary>
        /// <param name="args"></param>
        public void OnObjectStored(StorableEventArgs args)
        {
            // Runs only after the first store, not after updates, so the parent link is written
            // when a new reminder is saved.
            this.StoreReminderRelation();
        }

        /// <summary>
        /// Does nothing without a ParentReminder. Otherwise it builds a new, empty node network,
        /// connects this reminder to its parent, and saves it through a storer on the captured
        /// client database, so that save carries only this one connection.
        /// </summary>
        public void StoreReminderRelation()
        {
            if (ParentReminder != null)
            {
                var storer = new ReminderNodeNetworkStorer(_clientDatabase);
                var controller = new BasicNodeNetworkController<Reminder, ReminderNodeConnection>();
                storer.NodeNetwork = new BasicNodeNetwork<Reminder, ReminderNodeConnection>();
                storer.NodeNetwork.NodeConnections = new List<ReminderNodeConnection>();
                storer.NodeNetwork.Nodes = new List<Reminder>();

                controller.ConnectNodes(storer.NodeNetwork, this, ParentReminder);
                storer.Save();
            }
        }

        /// <summary>
        ///     Called before the Object gets updated in the Database.
        /// </summary>
        /// <param name="args"></param>
        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
        }

        /// <summary>
        ///     Called after the Object gets updated in the Database.
        /// </summary>
        /// <param name="args"></param>
        public void OnObjectUpdated(StorableEventArgs args)
        {
            // The flag is not reset here, so every later update repeats the conversion while
            // ReminderToNotice stays true.
            if (this.ReminderToNotice)
            {
                ReminderController.ConvertReminderToNotice(DataCollection.CurrentInstance, this);
            }
        }

        /// <summary>
        ///     Called before the Object gets deleted.
        /// </summary>
        /// <param name="args"></param>
        public void OnObjectDeleted(StorableEventArgs args)
        {
        }

        /// <summary>
        ///     Called before the Object is loaded
        /// </summary>
        /// <param name="args"></param>
        public void OnObjectLoaded(StorableEventArgs args)
        {
        }

        #endregion

        public override string ToString()
        {
            // Returns the subject as is, so a reminder without a subject gives null.
            return Subject;
        }
    }
}
