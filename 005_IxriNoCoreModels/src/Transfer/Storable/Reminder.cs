/*
 * Models a stored reminder in the reminders table, tied to a person, an alternate contact, an
 * assignment and a category, and to related records by hashcode. Both constructors run Initialize,
 * which gives every new reminder an Open status and a type that defaults to ReminderType.Reminder.
 * Recipient users and user groups are kept as metadata collections in their own link tables.
 * TextColor derives a display colour from Date on each read. ParentReminder, WasDone,
 * ReminderToNotice and TextColor carry no StorableProperty.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Models.Enum;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "reminders", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Reminder : TransferStorableBase
    {

        private Person _person;
        private Person _alternateContact;
        private Reminder _parentReminder;
        private string _subject;
        private ReminderCategory _reminderCategory;
        private string _phoneNumber;
        private DateTime? _date;
        private ReminderStatus _reminderStatus;
        private ReminderType _reminderType;
        private Assignment _assignment;
        private string _processHashcode;
        private string _process2Hashcode;
        private string _articleSummaryHashcode;
        private string _articleHashcode;
        private string _completionConditionObjectHashcode;
        private string _details;

        /// <summary>
        /// Starts as an empty list, so the collection is not null on a fresh object. The setter
        /// assigns directly without SetPropertyField and accepts null.
        /// </summary>
        private List<PersonUser> _forPersonUsers = new List<PersonUser>();

        /// <summary>
        /// Link rows live in reminderpersonusers, keyed by PersonUserHashcode. The group collection
        /// below sets no ChildColumnOverrideName.
        /// </summary>
        [StorableProperty(TableName = "reminderpersonusers", CollectionType = StorableProperty.CollectionDataType.Metadata, ChildColumnOverrideName = "PersonUserHashcode", DeletedFlag = "")]
        public List<PersonUser> ForPersonUsers
        {
            get => _forPersonUsers;
            set => _forPersonUsers = value;
        }

        private List<PersonUserGroup> _forPersonUserGroups = new List<PersonUserGroup>();

        [StorableProperty(TableName = "reminderpersonusergroups", CollectionType = StorableProperty.CollectionDataType.Metadata, DeletedFlag = "")]
        public List<PersonUserGroup> ForPersonUserGroups
        {
            get => _forPersonUserGroups;
            set => _forPersonUserGroups = value;
        }

        [StorableProperty]
        public Person Person
        {
            get => _person; set => SetPropertyField(ref _person, value);
        }

        [StorableProperty]
        public Person AlternateContact
        {
            get => _alternateContact; set => SetPropertyField(ref _alternateContact, value);
        }

        /// <summary>
        /// Has no StorableProperty, so the parent link is not among the marked columns, even though
        /// it still goes through SetPropertyField.
        /// </summary>
        public Reminder ParentReminder
        {
            get => _parentReminder; set => SetPropertyField(ref _parentReminder, value);
        }

        [StorableProperty]
        public string Subject
        {
            get => _subject; set => SetPropertyField(ref _subject, value);
        }

        [StorableProperty]
        public ReminderCategory ReminderCategory
        {
            get => _reminderCategory;
            set => SetPropertyField(ref _reminderCategory, value);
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

        public string TextColor
        {
            // Compares the calendar day of Date with today's. Today gives Green and an earlier day
            // gives Red. A later day or a null Date gives Black, because lifted comparisons with
            // null are false. For example, a Date of yesterday at 23:59 yields Red, and one of
            // today at 00:01 yields Green.
            get
            {
                var modifiedDate = Date?.Date;
                if (modifiedDate == DateTime.Now.Date)
                    return "Green";
                else if (modifiedDate < DateTime.Now.Date)
                    return "Red";
                else
                    return "Black";
            }
        }


        /// <summary>
        /// ReminderStatus and ReminderType name their columns explicitly, so renaming either
        /// property leaves its column name unchanged.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ReminderStatus")]
        public ReminderStatus ReminderStatus
        {
            get => _reminderStatus; set => SetPropertyField(ref _reminderStatus, value);
        }

        [StorableProperty(ColumnOverrideName = "ReminderType")]
        public ReminderType ReminderType
        {
            get => _reminderType;
            set => SetPropertyField(ref _reminderType, value);
        }

        [StorableProperty]
        public Assignment Assignment
        {
            get => _assignment;
            set => SetPropertyField(ref _assignment, value);
        }

        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }

        [StorableProperty]
        public string Process2Hashcode
        {
            get => _process2Hashcode;
            set => SetPropertyField(ref _process2Hashcode, value);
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

        [StorableProperty]
        public string Details
        {
            get => _details; set => SetPropertyField(ref _details, value);
        }

        /// <summary>
        /// Plain auto-properties without StorableProperty or SetPropertyField; they start false and
        /// are not part of the marked set.
        /// </summary>
        public bool WasDone { get; set; }
        public bool ReminderToNotice { get; set; }

        /// <summary>
        /// These column names match the CreatedDateFlag, ChangedDateFlag and DeletedFlag values on
        /// the class attribute and must stay in step with them.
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

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        public Reminder()
        {
            Initialize();
        }

        public Reminder(ReminderType type)
        {
            Initialize(type);
        }

        /// <summary>
        /// Public and callable after construction. It replaces ForPersonUsers with an empty list
        /// and forces the status back to Open, but leaves ForPersonUserGroups and every other field
        /// untouched. A null type, whether omitted or passed to the typed constructor, falls back
        /// to ReminderType.Reminder.
        /// </summary>
        public void Initialize(ReminderType type = null)
        {
            ForPersonUsers = new List<PersonUser>();
            ReminderStatus = ReminderStatus.Open;
            if (type == null)
                type = ReminderType.Reminder;
            ReminderType = type;
        }
    }
}
