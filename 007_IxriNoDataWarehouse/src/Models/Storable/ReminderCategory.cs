/*
 * Stores a named reminder category in the remindercategories table. It holds a flag that locks
 * details until a new entry, a calendar switch, connection settings (ClientId, TenantId,
 * ClientSecret, UserAccount and CalendarName) and a flag marking it as the default for import.
 * Name comes from StorableBaseNamed, and every stored property passes through SetPropertyField.
 */
using System;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using System.Xml.Serialization;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "remindercategories")]
    public class ReminderCategory : StorableBaseNamed, ICloneable<ReminderCategory>
    {
        bool _lockDetailsUntilNewEntry;

        [StorableProperty]
        public bool LockDetailsUntilNewEntry
        {
            get
            {
                return _lockDetailsUntilNewEntry;
            }

            set
            {
                SetPropertyField(ref _lockDetailsUntilNewEntry, value, "LockDetailsUntilNewEntry");
            }
        }

        bool _useMicrosoftCalendar;

        [StorableProperty]
        public bool UseMicrosoftCalendar
        {
            get
            {
                return _useMicrosoftCalendar;
            }

            set
            {
                SetPropertyField(ref _useMicrosoftCalendar, value, "UseMicrosoftCalendar");
            }
        }

        string _clientId;

        [StorableProperty]
        public string ClientId
        {
            get
            {
                return _clientId;
            }

            set
            {
                SetPropertyField(ref _clientId, value, "ClientId");
            }
        }

        string _tenantId;

        [StorableProperty]
        public string TenantId
        {
            get
            {
                return _tenantId;
            }

            set
            {
                SetPropertyField(ref _tenantId, value, "TenantId");
            }
        }

        string _clientSecret;

        /// <summary>
        /// Held in the form that Settings.DecryptString reads back; code that needs the plain value
        /// goes through ClientSecretDecrypted.
        /// </summary>
        [StorableProperty]
        public string ClientSecret
        {
            get
            {
                return _clientSecret;
            }

            set
            {
                SetPropertyField(ref _clientSecret, value, "ClientSecret");
            }
        }

        public string ClientSecretDecrypted
        {
            get
            {
                // Decrypted again on every read and not kept in a field, so the plain value exists
                // only in the string that is returned.
                return Settings.DecryptString(ClientSecret);
            }
        }

        string _userAccount;

        [StorableProperty]
        public string UserAccount
        {
            get
            {
                return _userAccount;
            }

            set
            {
                SetPropertyField(ref _userAccount, value, "UserAccount");
            }
        }

        string _calendarName;

        [StorableProperty]
        public string CalendarName
        {
            get
            {
                return _calendarName;
            }

            set
            {
                SetPropertyField(ref _calendarName, value, "CalendarName");
            }
        }

        bool _isDefaultForImport;

        [StorableProperty]
        public bool IsDefaultForImport
        {
            get
            {
                return _isDefaultForImport;
            }

            set
            {
                SetPropertyField(ref _isDefaultForImport, value, "IsDefaultForImport");
            }
        }

        public ReminderCategory() { }

        /// <summary>
        /// Copies only Name and LockDetailsUntilNewEntry into the given object; the connection
        /// settings, the calendar switch and IsDefaultForImport keep whatever values the target
        /// already has. The method changes only the target's properties, never the caller's
        /// variable itself.
        /// </summary>
        public void Clone(ref ReminderCategory clonedObject)
        {
            clonedObject.Name = Name;
            clonedObject.LockDetailsUntilNewEntry = LockDetailsUntilNewEntry;
        }
    }
}
