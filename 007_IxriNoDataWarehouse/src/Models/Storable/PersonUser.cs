/*
 * Represents an application user account stored as master data, extending a Person with login
 * identity, rights bitmasks, per-process monetary limits, warehouse and assignment links, and
 * rights and configuration objects that are stored as serialized byte arrays. Users are read
 * through stored procedures that look them up by login, user name, Windows account or hashcode.
 * DefinitionReadDataReader then fills the user-specific columns, LoadGroups collects the group
 * hashcodes, those hashcodes are matched against groups cached in DataCollection.CurrentInstance,
 * and UserRightsController.CalculateRights runs last. Store, Update and Delete first call the
 * Person base and then queue the user-specific procedures and group relation rows. The
 * storing-event hooks turn ProcessTypeRights and UserConfiguration into byte arrays before a
 * generic store and back into objects after a generic load. Static helpers build an agent tree
 * from ParentHashcode links.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices.AccountManagement;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using System.DirectoryServices;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using IxriNo.Core.Storing;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Generic storing maps this type to the personuser table, keyed by PersonHashcode, which it
    /// shares with the base Person row. Members marked StorableProperty become columns, and
    /// ColumnOverrideName supplies the column name wherever it differs from the property name.
    /// </summary>
    [StorableClass(TableName = "personuser", BaseIdentifier = "PersonHashcode", TableType = StorableClass.DatabaseTableType.MasterData)]
    public class PersonUser : Person, IStorable, IStorableBase, IExportable, IStoringEventListener
    {
        public const string ADMINISTRATOR_HASHCODE = "2f64fcc626fc70d4536e1922b4bf99a8";

        #region StorableProperties

        /// <summary>
        /// Every setter in this region goes through the base helper SetPropertyField and passes a
        /// string equal to the property's own name.
        /// </summary>
        [StorableProperty]
        public string Username
        {
            get { return _username; }
            set { SetPropertyField(ref _username, value, "Username"); }
        }

        /// <summary>
        /// Holds the password value exactly as the user-definition procedure returns it.
        /// StoreDefinitionUser and UpdateDefinitionUser write it back unchanged, while
        /// GetUserByLogin hashes the typed password before comparing.
        /// </summary>
        [StorableProperty]
        public string Password
        {
            get { return _password; }
            set { SetPropertyField(ref _password, value, "Password"); }
        }

        /// <summary>
        /// Windows account name that GetUserByWinDomainUser sends to its procedure, but only after
        /// the same name and password pass Windows credential validation.
        /// </summary>
        [StorableProperty]
        public string WinDomainUser
        {
            get { return _winDomainUser; }
            set { SetPropertyField(ref _winDomainUser, value, "WinDomainUser"); }
        }

        /// <summary>
        /// Kept as a string in the Rights column. DefinitionReadDataReader copies it into
        /// CombinedRightsBitMask before any group rights are calculated.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Rights")]
        public string RightsBitMask
        {
            get { return _rightsBitMask; }
            set { SetPropertyField(ref _rightsBitMask, value, "RightsBitMask"); }
        }

        /// <summary>
        /// DefinitionReadDataReader reads this only when its additionalUserRights flag is true.
        /// Otherwise the property keeps its earlier value, which is null on a freshly constructed
        /// user.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "AdditionalRights")]
        public string AdditionalRightsBitMask
        {
            get { return _additionalRightsBitMask; }
            set { SetPropertyField(ref _additionalRightsBitMask, value, "AdditionalRightsBitMask"); }
        }

        /// <summary>
        /// DefinitionReadDataReader does not fill this counter. GetPersonUserLoginAttempts reads it
        /// and UpdateAllowedLoginAttempts writes it, each through its own procedure.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "FailedLoginAttempts")]
        public int FailedLoginAttemptCounter
        {
            get { return _failedLoginAttemptCounter; }
            set { SetPropertyField(ref _failedLoginAttemptCounter, value, "FailedLoginAttemptCounter"); }
        }

        /// <summary>
        /// Not storable. Each load seeds these two from the user's own masks, and
        /// UserRightsController.CalculateRights is called afterwards once the groups are attached.
        /// </summary>
        public string CombinedRightsBitMask { get; set; }
        public string CombinedAdditionalRightsBitMask { get; set; }

        /// <summary>
        /// The persisted key for AssignedAssignment. The object property below resolves it on
        /// demand and keeps it in sync when assigned.
        /// </summary>
        [StorableProperty]
        public string AssignedAssignmentHashcode { get; set; }

        [StorableProperty]
        public Assignment AssignedAssignment
        {
            // Resolves the assignment lazily from DataCollection.CurrentInstance, so that instance
            // must be set before the first read when a hashcode is present. Only a non-null result
            // is cached, so a failed lookup is tried again on the next read.
            get
            {
                if (_assignedAssignment == null && !string.IsNullOrEmpty(AssignedAssignmentHashcode))
                {
                    _assignedAssignment = DataCollection.CurrentInstance.GetAssignment(AssignedAssignmentHashcode);
                }
                return _assignedAssignment;
            }
            set
            {
                // Writes the field directly, without SetPropertyField. Assigning null, or an
                // assignment whose Hashcode is empty, sets AssignedAssignmentHashcode to null;
                // assigning one with Hashcode "a1" stores "a1".
                _assignedAssignment = value;
                if (_assignedAssignment != null && !string.IsNullOrEmpty(_assignedAssignment.Hashcode))
                {
                    AssignedAssignmentHashcode = _assignedAssignment.Hashcode;
                }
                else
                {
                    AssignedAssignmentHashcode = null;
                }
            }
        }


        /// <summary>
        /// Defaults to true from the field initializer until a load overwrites it.
        /// </summary>
        [StorableProperty]
        public bool ShowReminderPopUp
        {
            get { return _showReminderPopUp; }
            set { SetPropertyField(ref _showReminderPopUp, value, "ShowReminderPopUp"); }
        }

        [StorableProperty]
        public bool ShowSaveQuestionOnClosing
        {
            get { return _showSaveQuestionOnClosing; }
            set { SetPropertyField(ref _showSaveQuestionOnClosing, value, "ShowSaveQuestionOnClosing"); }
        }

        /// <summary>
        /// The seven offer/confirmation limits map to the LimitRental … LimitManufacturing columns.
        /// GetLimit chooses one of them when the process variation is Offer or Confirmation.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "LimitRental")]
        public decimal LimitRentalOfferConfirmation
        {
            get { return _limitRentalOfferConfirmation; }
            set { SetPropertyField(ref _limitRentalOfferConfirmation, value, "LimitRentalOfferConfirmation"); }
        }

        [StorableProperty(ColumnOverrideName = "LimitSales")]
        public decimal LimitSalesOfferConfirmation
        {
            get { return _limitSalesOfferConfirmation; }
            set { SetPropertyField(ref _limitSalesOfferConfirmation, value, "LimitSalesOfferConfirmation"); }
        }

        [StorableProperty(ColumnOverrideName = "LimitService")]
        public decimal LimitServiceOfferConfirmation
        {
            get { return _limitServiceOfferConfirmation; }
            set { SetPropertyField(ref _limitServiceOfferConfirmation, value, "LimitServiceOfferConfirmation"); }
        }

        [StorableProperty(ColumnOverrideName = "LimitCharter")]
        public decimal LimitCharterOfferConfirmation
        {
            get { return _limitCharterOfferConfirmation; }
            set { SetPropertyField(ref _limitCharterOfferConfirmation, value, "LimitCharterOfferConfirmation"); }
        }

        [StorableProperty(ColumnOverrideName = "LimitPurchase")]
        public decimal LimitPurchaseOfferConfirmation
        {
            get { return _limitPurchaseOfferConfirmation; }
            set { SetPropertyField(ref _limitPurchaseOfferConfirmation, value, "LimitPurchaseOfferConfirmation"); }
        }

        [StorableProperty(ColumnOverrideName = "LimitInstallation")]
        public decimal LimitInstallationOfferConfirmation
        {
            get { return _limitInstallationOfferConfirmation; }
            set { SetPropertyField(ref _limitInstallationOfferConfirmation, value, "LimitInstallationOfferConfirmation"); }
        }

        [StorableProperty(ColumnOverrideName = "LimitManufacturing")]
        public decimal LimitManufacturingOfferConfirmation
        {
            get { return _limitManufacturingOfferConfirmation; }
            set { SetPropertyField(ref _limitManufacturingOfferConfirmation, value, "LimitManufacturingOfferConfirmation"); }
        }

        /// <summary>
        /// The seven invoice/credit-note limits keep their property names as column names. GetLimit
        /// reads them for the Invoice and CreditNote variations.
        /// </summary>
        [StorableProperty]
        public decimal LimitRentalInvoiceCreditNote
        {
            get { return _limitRentalInvoiceCreditNote; }
            set { SetPropertyField(ref _limitRentalInvoiceCreditNote, value, "LimitRentalInvoiceCreditNote"); }
        }

        [StorableProperty]
        public decimal LimitSalesInvoiceCreditNote
        {
            get { return _limitSalesInvoiceCreditNote; }
            set { SetPropertyField(ref _limitSalesInvoiceCreditNote, value, "LimitSalesInvoiceCreditNote"); }
        }

        [StorableProperty]
        public decimal LimitServiceInvoiceCreditNote
        {
            get { return _limitServiceInvoiceCreditNote; }
            set { SetPropertyField(ref _limitServiceInvoiceCreditNote, value, "LimitServiceInvoiceCreditNote"); }
        }

        [StorableProperty]
        public decimal LimitCharterInvoiceCreditNote
        {
            get { return _limitCharterInvoiceCreditNote; }
            set { SetPropertyField(ref _limitCharterInvoiceCreditNote, value, "LimitCharterInvoiceCreditNote"); }
        }

        [StorableProperty]
        public decimal LimitPurchaseInvoiceCreditNote
        {
            get { return _limitPurchaseInvoiceCreditNote; }
            set { SetPropertyField(ref _limitPurchaseInvoiceCreditNote, value, "LimitPurchaseInvoiceCreditNote"); }
        }

        [StorableProperty]
        public decimal LimitInstallationInvoiceCreditNote
        {
            get { return _limitInstallationInvoiceCreditNote; }
            set { SetPropertyField(ref _limitInstallationInvoiceCreditNote, value, "LimitInstallationInvoiceCreditNote"); }
        }

        [StorableProperty]
        public decimal LimitManufacturingInvoiceCreditNote
        {
            get { return _limitManufacturingInvoiceCreditNote; }
            set { SetPropertyField(ref _limitManufacturingInvoiceCreditNote, value, "LimitManufacturingInvoiceCreditNote"); }
        }

        /// <summary>
        /// Not storable. Loaders fill this by matching PersonUserGroupHashcodes against
        /// DataCollection.CurrentInstance.PersonUserGroups, and CreatePersonUserGroupRelations
        /// writes relation rows from this list, not from the hashcode list.
        /// </summary>
        public List<PersonUserGroup> PersonUserGroups { get; set; }
        /// <summary>
        /// Filled by LoadGroups or BulkLoadGroups, which clear it before adding one entry per
        /// returned row.
        /// </summary>
        public List<string> PersonUserGroupHashcodes { get; set; }

        /// <summary>
        /// Defaults to true, like PasswordEditAllowed, until a load reads the stored flag.
        /// </summary>
        [StorableProperty]
        public bool AppUseAllowed
        {
            get { return _appUseAllowed; }
            set { SetPropertyField(ref _appUseAllowed, value, "AppUseAllowed"); }
        }

        [StorableProperty]
        public bool PasswordEditAllowed
        {
            get { return _passwordEditAllowed; }
            set { SetPropertyField(ref _passwordEditAllowed, value, "PasswordEditAllowed"); }
        }

        /// <summary>
        /// Stored in the AppShowOnlyAssignedProcesses column, the same name used as the procedure
        /// parameter.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "AppShowOnlyAssignedProcesses")]
        public bool ShowOnlyAssignedProcesses
        {
            get { return _showOnlyAssignedProcesses; }
            set { SetPropertyField(ref _showOnlyAssignedProcesses, value, "ShowOnlyAssignedProcesses"); }
        }


        /// <summary>
        /// Carries no storable attribute, yet DefinitionReadDataReader reads it and the definition
        /// procedures write it explicitly.
        /// </summary>
        public string WarehouseStoragePlaceHashcode { get; set; }
        [StorableProperty]
        public WarehouseStoragePlace WarehouseStoragePlace
        {
            get
            {
                // Unlike AssignedAssignment, this getter also checks that
                // DataCollection.CurrentInstance exists, so without a data collection it returns
                // null instead of calling into it.
                if (_warehouseStoragePlace == null &&
                    !string.IsNullOrEmpty(WarehouseStoragePlaceHashcode) &&
                    DataCollection.CurrentInstance != null)
                {
                    _warehouseStoragePlace =
                        DataCollection.CurrentInstance.GetWarehouseStoragePlace(WarehouseStoragePlaceHashcode);
                }

                return _warehouseStoragePlace;
            }
            set
            {
                // The setter first updates the field through SetPropertyField and then mirrors the
                // new object's Hashcode into WarehouseStoragePlaceHashcode. It clears that
                // hashcode when the object is null or its Hashcode is empty.
                SetPropertyField(ref _warehouseStoragePlace, value, "WarehouseStoragePlace");
                if (_warehouseStoragePlace != null && !string.IsNullOrEmpty(_warehouseStoragePlace.Hashcode))
                {
                    WarehouseStoragePlaceHashcode = _warehouseStoragePlace.Hashcode;
                }
                else
                {
                    WarehouseStoragePlaceHashcode = null;
                }
            }
        }

        /// <summary>
        /// A comma-separated list of warehouse hashcodes kept in one column. WarehouseHashcodesList
        /// splits and joins it.
        /// </summary>
        [StorableProperty]
        public string WarehouseHashcodes
        {
            get { return _warehouseHashcodes; }
            set { SetPropertyField(ref _warehouseHashcodes, value, "WarehouseHashcodes"); }
        }

        public List<string> WarehouseHashcodesList
        {
            get
            {
                // Reading the list turns a null string into an empty one through the setter. Even
                // a read therefore goes through SetPropertyField.
                if (WarehouseHashcodes == null)
                {
                    WarehouseHashcodes = string.Empty;
                }

                // Splits only on commas and does no trimming. "w1,w2" gives ["w1","w2"], "w1, w2"
                // gives ["w1"," w2"], and an empty string gives a list with one empty entry.
                var parts = WarehouseHashcodes.Split(new[] { ',' });
                if (parts == null)
                {
                    return null;
                }
                else
                {
                    return parts.ToList();
                }
            }

            set
            {
                // Joins with a comma and no spaces, so ["w1","w2"] is stored as "w1,w2" and an
                // empty list is stored as an empty string.
                WarehouseHashcodes = string.Join(",", value);
            }
        }

        public List<Warehouse> Warehouses
        {
            // Builds a new list on every read from the warehouses loaded in
            // DataCollection.CurrentInstance. The Where predicate reads WarehouseHashcodesList
            // again for each warehouse, so the string is split once per warehouse checked.
            get {return DataCollection.CurrentInstance.Warehouse.Where(w => WarehouseHashcodesList.Contains(w.Hashcode)).ToList();}
        }

        /// <summary>
        /// The live configuration object. UserConfigurationByteArray holds its serialized form only
        /// around the storing events.
        /// </summary>
        public Configuration UserConfiguration { get; set; }

        /// <summary>
        /// Filled by OnBeforeObjectStored and emptied again in OnObjectUpdated and OnObjectLoaded,
        /// so outside those hooks it is usually null.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Configuration")]
        public byte[] UserConfigurationByteArray
        {
            get { return _userConfigurationByteArray; }
            set { SetPropertyField(ref _userConfigurationByteArray, value, "UserConfigurationByteArray"); }
        }

        /// <summary>
        /// The constructors and DefinitionReadDataReader start this as a new instance with All set
        /// to true when no stored value exists.
        /// </summary>
        public PersonUserProcessTypeRights ProcessTypeRights { get; set; }

        /// <summary>
        /// Like the configuration bytes, this is the serialized image that the storing hooks
        /// produce and consume.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ProcessTypeRights")]
        public byte[] ProcessTypeRightsByteArray
        {
            get { return _processTypeRightsByteArray; }
            set { SetPropertyField(ref _processTypeRightsByteArray, value, "ProcessTypeRightsByteArray"); }
        }

        public Person SynchronizedWith
        {
            get
            {
                // The partner person is computed only once per instance. _synchronizationChecked
                // becomes true even when nothing is found, so a null result stays cached.
                if (!_synchronizationChecked)
                {
                    var relations = DataCollection.CurrentInstance.GetPersonSynchronizeRelationsForPersonRecursive(this, null);
                    if (relations != null && relations.Count > 0)
                    {
                        // Takes the first relation and returns whichever side is not this user. If
                        // Person2 is another person it wins; if Person2 is this user, Person1 is
                        // returned. If both sides carry this user's hashcode, the result stays
                        // null.
                        if (relations[0].Person2?.Hashcode != Hashcode)
                        {
                            _synchronizedWith = relations[0].Person2;
                        }
                        else if (relations[0].Person1?.Hashcode != Hashcode)
                        {
                            _synchronizedWith = relations[0].Person1;
                        }
                    }
                    _synchronizationChecked = true;
                }

                return _synchronizedWith;
            }
        }

        [StorableProperty]
        public string SignatureHashcode
        {
            get { return _signatureHashcode; }
            set { SetPropertyField(ref _signatureHashcode, value, "SignatureHashcode"); }
        }

        [StorableProperty]
        public string SharepointUsername
        {
            get { return _sharepointUsername; }
            set { SetPropertyField(ref _sharepointUsername, value, "SharepointUsername"); }
        }

        [StorableProperty]
        public string SharepointPassword
        {
            get { return _sharepointPassword; }
            set { SetPropertyField(ref _sharepointPassword, value, "SharepointPassword"); }
        }

        [StorableProperty]
        public string ProductionTypeHashcode
        {
            get { return _productionTypeHashcode; }
            set { SetPropertyField(ref _productionTypeHashcode, value, "ProductionTypeHashcode"); }
        }

        /// <summary>
        /// Unlike the other linked objects, this getter does not resolve from
        /// ProductionTypeHashcode. After DefinitionReadDataReader only the hashcode is set, and the
        /// object stays null until it is assigned.
        /// </summary>
        [StorableProperty]
        public ProductionType ProductionType
        {
            get { return _productionType; }
            set
            {
                SetPropertyField(ref _productionType, value, "ProductionType");
                // Keeps the hashcode in step with the object, and a null object clears it.
                ProductionTypeHashcode = value != null ? value.Hashcode : null;
            }
        }

        #endregion

        #region private attributes

        private Assignment _assignedAssignment;
        private WarehouseStoragePlace _warehouseStoragePlace;
        /// <summary>
        /// Guards SynchronizedWith so the recursive relation lookup runs at most once per instance.
        /// </summary>
        private bool _synchronizationChecked;
        private Person _synchronizedWith;
        /// <summary>
        /// Backing fields for Parent and UserTeam. Their setters write these directly and do not go
        /// through SetPropertyField.
        /// </summary>
        private PersonUser _parent;
        private UserTeam _userTeam;
        /// <summary>
        /// Only written through the Session setter. LoggedInColumn reads it to decide whether a
        /// session is attached.
        /// </summary>
        private Session _session;
        private string _username;
        private string _password;
        private string _winDomainUser;
        private string _rightsBitMask;
        private string _additionalRightsBitMask;
        private int _failedLoginAttemptCounter;
        private decimal _limitRentalOfferConfirmation;
        private decimal _limitSalesOfferConfirmation;
        private decimal _limitServiceOfferConfirmation;
        private decimal _limitCharterOfferConfirmation;
        private decimal _limitPurchaseOfferConfirmation;
        private decimal _limitInstallationOfferConfirmation;
        private decimal _limitManufacturingOfferConfirmation;
        private decimal _limitRentalInvoiceCreditNote;
        private decimal _limitSalesInvoiceCreditNote;
        private decimal _limitServiceInvoiceCreditNote;
        private decimal _limitCharterInvoiceCreditNote;
        private decimal _limitPurchaseInvoiceCreditNote;
        private decimal _limitInstallationInvoiceCreditNote;
        private decimal _limitManufacturingInvoiceCreditNote;
        private bool _showOnlyAssignedProcesses;
        private string _signatureHashcode;
        private string _sharepointUsername;
        private string _sharepointPassword;
        private byte[] _processTypeRightsByteArray;
        private byte[] _userConfigurationByteArray;
        private string _warehouseHashcodes;
        /// <summary>
        /// These four flags default to true. The other fields start at their type defaults until a
        /// load or setter changes them.
        /// </summary>
        private bool _showReminderPopUp = true;
        private bool _showSaveQuestionOnClosing = true;
        private string _productionTypeHashcode;
        private ProductionType _productionType;
        private bool _appUseAllowed = true;
        private bool _passwordEditAllowed = true;

        #endregion

        #region constructors

        /// <summary>
        /// Every new user starts as PersonType.User with empty group and sub-user lists and with
        /// ProcessTypeRights allowing all. Loaders replace these values after the base Person setup
        /// has run.
        /// </summary>
        public PersonUser(Configuration configuration, DatabaseApi.Adapter.Database client)
            : base(configuration, client)
        {
            this.PersonType = PersonType.User;
            this.PersonUserGroups = new List<PersonUserGroup>();
            this.PersonUserGroupHashcodes = new List<string>();
            this.SubUsers = new List<PersonUser>();

            ProcessTypeRights = new PersonUserProcessTypeRights();
            ProcessTypeRights.All = true;
        }

        /// <summary>
        /// Does the same setup as the constructor above but passes no configuration or database
        /// client to the base.
        /// </summary>
        public PersonUser()
        {
            this.PersonType = PersonType.User;
            this.PersonUserGroups = new List<PersonUserGroup>();
            this.PersonUserGroupHashcodes = new List<string>();
            this.SubUsers = new List<PersonUser>();

            ProcessTypeRights = new PersonUserProcessTypeRights();
            ProcessTypeRights.All = true;
        }

        #endregion

        /// <summary>
        /// Returns the user whose name and hashed password match, or null when no row is returned.
        /// Each row builds a new user, loads its definition, and optionally loads its groups and
        /// rights, so when several rows come back the last one wins. Errors are logged, and
        /// whatever user had been assigned so far is returned.
        /// </summary>
        public static PersonUser GetUserByLogin(Configuration configuration, DatabaseApi.Adapter.Database client, string userName, string userPassword, bool additionalRights = true, bool limits = true, bool usergroups = true)
        {
            PersonUser user = null;

            try
            {
                // The method reads user after this call returns, so it depends on the callback
                // having run by then.
                client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_GET_BY_LOGIN", command =>
                {
                    // The typed password is hashed here, and the procedure compares that hash
                    // against the stored value.
                    string hashedPassword = UserController.HashPassword(userPassword);
                    command.Parameters.Add(client.CreateParameter("@username", userName));
                    command.Parameters.Add(client.CreateParameter("@password", hashedPassword));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            user = new PersonUser(configuration, client);
                            user.IsStored = true;

                            user.Hashcode = ReaderConversion.ToString(reader, "PersonHashcode");

                            // Runs a second procedure by hashcode to fill the user columns while
                            // the first reader is still open.
                            user.LoadUserDefinition(additionalRights, limits);

                            // Marked loaded before the groups are read, so the flag does not
                            // depend on group loading succeeding.
                            user.IsLoaded = true;

                            if (usergroups)
                            {
                                // Order matters: group hashcodes first, then matching them to
                                // cached group objects, then calculating rights. Without a
                                // DataCollection the hashcodes are loaded but neither the groups
                                // nor the rights are resolved.
                                user.LoadGroups();
                                if (DataCollection.CurrentInstance != null)
                                {
                                    user.PersonUserGroups =
                                        DataCollection.CurrentInstance.PersonUserGroups.Where(pug =>
                                            user.PersonUserGroupHashcodes.Contains(pug.Hashcode)).ToList();
                                    UserRightsController.CalculateRights(user);
                                }
                            }

                            if (DataCollection.CurrentInstance != null)
                            {
                                // Client links are attached whether or not groups were requested,
                                // but only when a data collection exists.
                                user.PersonClients = DataCollection.CurrentInstance.PersonClients
                                    .Where(puc => puc.PersonHashcode == user.Hashcode).ToList();
                            }
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return user;
        }

        /// <summary>
        /// Same flow as GetUserByLogin but without any password check. All three loading flags must
        /// be passed explicitly here.
        /// </summary>
        public static PersonUser GetUserByUserName(Configuration configuration, DatabaseApi.Adapter.Database client, string userName, bool loadAdditionalRights, bool limits, bool usergroups)
        {
            PersonUser user = null;

            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_GET_BY_USERNAME", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@username", userName));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            user = new PersonUser(configuration, client);
                            user.IsStored = true;

                            user.Hashcode = ReaderConversion.ToString(reader, "PersonHashcode");

                            user.LoadUserDefinition(loadAdditionalRights, limits);

                            user.IsLoaded = true;

                            if (usergroups)
                            {
                                user.LoadGroups();
                                if (DataCollection.CurrentInstance != null)
                                {
                                    user.PersonUserGroups =
                                        DataCollection.CurrentInstance.PersonUserGroups.Where(pug =>
                                            user.PersonUserGroupHashcodes.Contains(pug.Hashcode)).ToList();
                                    UserRightsController.CalculateRights(user);
                                }
                            }

                            if (DataCollection.CurrentInstance != null)
                            {
                                user.PersonClients = DataCollection.CurrentInstance.PersonClients
                                    .Where(puc => puc.PersonHashcode == user.Hashcode).ToList();
                            }
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return user;
        }

        /// <summary>
        /// Authenticates the account against Windows first and queries the database only when the
        /// credentials validate, so a wrong password returns null. This lookup does not fill
        /// PersonClients.
        /// </summary>
        public static PersonUser GetUserByWinDomainUser(Configuration configuration, DatabaseApi.Adapter.Database client, string winDomainUser, string winUserPassword, bool additionalRights = true, bool limits = true, bool usergroups = true)
        {
            PersonUser user = null;
            bool authenticated = false;

            try
            {
                //Try domain authentication first. We don't want to fail when a user is not in a domain
                try
                {
                    // Domain validation runs inside its own try so that a machine without a
                    // domain, which makes PrincipalContext throw, falls through to the local
                    // machine check.
                    using (var context = new PrincipalContext(ContextType.Domain))  //try for domain user
                    {
                        authenticated = context.ValidateCredentials(winDomainUser, winUserPassword);
                    }
                }
                catch { }

                if (!authenticated)
                {
                    // Reached when domain validation failed or threw. Errors here are not
                    // swallowed locally; they end in the outer catch, which logs them and returns
                    // null.
                    using (var context = new PrincipalContext(ContextType.Machine))    //try for local user
                    {
                        authenticated = context.ValidateCredentials(winDomainUser, winUserPassword);
                    }
                }

                if (authenticated)
                {
                    // Looks the user up by the same account string that was just validated.
                    client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_GET_BY_WIN_DOMAIN_USER", command =>
                    {
                        command.Parameters.Add(client.CreateParameter("@winDomainUser", winDomainUser));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                user = new PersonUser(configuration, client);
                                user.IsStored = true;

                                user.Hashcode = ReaderConversion.ToString(reader, "PersonHashcode");

                                user.LoadUserDefinition(additionalRights, limits);

                                user.IsLoaded = true;

                                if (usergroups)
                                {
                                    user.LoadGroups();
                                    if (DataCollection.CurrentInstance != null)
                                    {
                                        user.PersonUserGroups =
                                            DataCollection.CurrentInstance.PersonUserGroups.Where(pug =>
                                                user.PersonUserGroupHashcodes.Contains(pug.Hashcode)).ToList();
                                        UserRightsController.CalculateRights(user);
                                    }
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return user;
        }

        public static bool IsValidDomainUser(string winDomainUser)
        {
            try
            {
                return DirectoryEntry.Exists($"WinNT://{winDomainUser.Replace('\\', '/')},user");
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Resolves the assignment from the given collection by hashcode and assigns it through the
        /// AssignedAssignment setter, which then re-derives AssignedAssignmentHashcode from the
        /// result.
        /// </summary>
        public void AugmentPersonUserByRessources(DataCollection dataCollection)
        {
            AssignedAssignment = dataCollection.Assignments[AssignedAssignmentHashcode];
        }

        /// <summary>
        /// Persists the counter of the user passed in, not of this instance. Errors raised inside
        /// the callback are logged and not rethrown, so the caller cannot tell that the write
        /// failed.
        /// </summary>
        public void UpdateAllowedLoginAttempts(DatabaseApi.Adapter.Database client, PersonUser user)
        {
            client.QueueDbStoredProcCommand("PUBLIC_USER_UPDATE_LOGIN_ATTEMPTS", command =>
            {
                try
                {
                    command.Parameters.Add(client.CreateParameter("@personHashcode", user.Hashcode));
                    command.Parameters.Add(client.CreateParameter("@failedLoginAttempts",
                        user.FailedLoginAttemptCounter));
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            });
        }

        /// <summary>
        /// Returns 0 when no row comes back, and the last row's value when there are several. If
        /// the command throws, the exception is discarded and whatever counter held at that moment
        /// is returned.
        /// </summary>
        public int GetPersonUserLoginAttempts(DatabaseApi.Adapter.Database client, string personHashcode)
        {
            int counter = 0;
            client.QueueDbStoredProcCommand("PUBLIC_USER_GET_FAILED_LOGIN_ATTEMPTS", command =>
            {
                try
                {
                    command.Parameters.Add(client.CreateParameter("@personHashcode", personHashcode));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            counter = ReaderConversion.ToInt32(reader, "FailedLoginAttempts");
                        }
                    }
                }
                catch
                {
                    return;
                }
            });
            return counter;
        }

        //--EXPORTABLE METHODS
        #region IExportable

        public string ExportName => Configuration.TranslationCollection.GetTranslation("Agent");

        /// <summary>
        /// Reads a public property by name through reflection; GetGetMethod(true) also accepts a
        /// non-public getter. An unknown key makes GetProperty return null, and the resulting
        /// exception is logged and rethrown.
        /// </summary>
        public object GetProperty(string key)
        {
            object value = null;
            try
            {
                value = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null,
                        null);
                //Exporhandling
                if (value != null)
                {
                    // Lookup objects are exported as their display text instead of as objects.
                    if (value is Country ||
                        value is Salutation ||
                        value is Title ||
                        value is PersonGroup ||
                        value is Currency ||
                        value is PriceGroup)
                    {
                        value = value.ToString();
                    }
                }
                if (value is DateTime)
                {
                    // Dates are formatted with the configured date format. Nulls become an empty
                    // string, so export callers never receive null.
                    value = ((DateTime)value).ToString(Configuration.DateFormat.DateFormat);
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
            if (value == null)
            {
                return string.Empty;
            }
            else
            {
                return value;
            }
        }

        #endregion

        /// <summary>
        /// Wraps LoadDefinitionUser; failures are logged and rethrown to the caller.
        /// </summary>
        public void LoadUserDefinition(bool additionalRights = true, bool limits = true, bool configuration = true)
        {
            try
            {
                LoadDefinitionUser(additionalRights, limits, configuration);
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Full single-user load: the Person base first, then the user columns, then groups and
        /// rights. Unlike Store, Update and Delete, errors are logged and swallowed here, so a
        /// failed load leaves a partly filled object without throwing.
        /// </summary>
        public override void Load()
        {
            try
            {
                base.Load();
                LoadDefinitionUser();
                IsLoaded = true;
                LoadGroups();
                if (DataCollection.CurrentInstance != null)
                {
                    this.PersonUserGroups = DataCollection.CurrentInstance.PersonUserGroups.Where(pug => PersonUserGroupHashcodes.Contains(pug.Hashcode)).ToList();
                    UserRightsController.CalculateRights(this);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }

        /// <summary>
        /// Reads the user columns for this instance's Hashcode using the base class's _client. If
        /// no row matches, nothing is changed.
        /// </summary>
        public void LoadDefinitionUser(bool additionalUserRights = true, bool limits = true, bool configuration = true)
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_GET_BY_HASHCODE", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DefinitionReadDataReader(this, reader, additionalUserRights, limits, configuration);
                    }
                }
            });
        }

        /// <summary>
        /// Loads the definitions of many users with one procedure instead of one query each.
        /// ToDictionary throws on duplicate hashcodes in persons, rows for users not in the list
        /// are skipped, and configuration is never read here.
        /// </summary>
        public static void BulkLoadDefinitionUser(DatabaseApi.Adapter.Database _client, List<PersonUser> persons, bool additionalUserRights = true, bool assignedAssignment = true, bool limits = true)
        {
            var dict = persons.ToDictionary(p => p.Hashcode);
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_GET_ALL_WITHOUT_CONFIGURATION", command =>
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        PersonUser user = dict.GetValueOrDefault(ReaderConversion.ToString(reader, "PersonHashcode"));
                        if (user != null)
                        {
                            // Passes false for configuration, which keeps DefinitionReadDataReader
                            // from asking this reader for a Configuration column.
                            DefinitionReadDataReader(user, reader, additionalUserRights, limits, false);
                        }
                    }
                }
            });
        }

        public void LoadGroups()
        {
            // Clearing first makes repeated calls replace the list instead of appending
            // duplicates.
            PersonUserGroupHashcodes.Clear();

            _client.QueueDbStoredProcCommand("PUBLIC_PERSONUSER_GET_GROUPS", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personUserHashcode", Hashcode));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        PersonUserGroupHashcodes.Add(ReaderConversion.ToString(reader, "PersonUserGroupHashcode"));
                    }
                }
            });
        }

        /// <summary>
        /// Group version of the bulk load. Every listed user's hashcode list is cleared first, then
        /// one procedure returns all relations, which are routed to users by PersonUserHashcode;
        /// rows for unknown users are ignored.
        /// </summary>
        public static void BulkLoadGroups(DatabaseApi.Adapter.Database _client, List<PersonUser> persons)
        {
            var dict = persons.ToDictionary(p => p.Hashcode);
            foreach (var p in persons)
            {
                p.PersonUserGroupHashcodes.Clear();
            }

            _client.QueueDbStoredProcCommand("PUBLIC_PERSONUSER_GET_GROUPS_BULK", command =>
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        PersonUser user = dict.GetValueOrDefault(ReaderConversion.ToString(reader, "PersonUserHashcode"));
                        if (user != null)
                        {
                            user.PersonUserGroupHashcodes.Add(ReaderConversion.ToString(reader, "PersonUserGroupHashcode"));
                        }
                    }
                }
            });
        }


        /// <summary>
        /// The shared column mapping used by both single and bulk loads. The flags skip additional
        /// rights, limits and configuration. Skipped limits keep their current values, and a
        /// skipped AdditionalRights leaves CombinedAdditionalRightsBitMask copied from the old
        /// value.
        /// </summary>
        public static void DefinitionReadDataReader(PersonUser user, IDataReader reader,
            bool additionalUserRights, bool limits, bool configuration)
        {
            user.Username = ReaderConversion.ToString(reader, "Username");
            user.Password = ReaderConversion.ToString(reader, "Password");
            user.RightsBitMask = ReaderConversion.ToString(reader, "Rights");
            user.WinDomainUser = ReaderConversion.ToString(reader, "WinDomainUser");
            user.SharepointUsername = ReaderConversion.ToString(reader, "SharepointUsername");
            user.SharepointPassword = ReaderConversion.ToString(reader, "SharepointPassword");
            if (additionalUserRights)
            {
                user.AdditionalRightsBitMask = ReaderConversion.ToString(reader, "AdditionalRights");
            }
            user.AssignedAssignmentHashcode = ReaderConversion.ToString(reader, "AssignedAssignmentHashcode");

            // The combined masks are reset to the user's own masks on every read, so rights have
            // to be calculated again after each load.
            user.CombinedRightsBitMask = user.RightsBitMask;
            user.CombinedAdditionalRightsBitMask = user.AdditionalRightsBitMask;

            user.ShowReminderPopUp = ReaderConversion.ToBool(reader, "ShowReminderPopUp");
            user.ShowSaveQuestionOnClosing = ReaderConversion.ToBool(reader, "ShowSaveQuestionOnClosing");
            if (limits)
            {
                user.LimitRentalOfferConfirmation = ReaderConversion.ToDecimal(reader, "LimitRental");
                user.LimitSalesOfferConfirmation = ReaderConversion.ToDecimal(reader, "LimitSales");
                user.LimitServiceOfferConfirmation = ReaderConversion.ToDecimal(reader, "LimitService");
                user.LimitCharterOfferConfirmation = ReaderConversion.ToDecimal(reader, "LimitCharter");
                user.LimitPurchaseOfferConfirmation = ReaderConversion.ToDecimal(reader, "LimitPurchase");
                user.LimitInstallationOfferConfirmation = ReaderConversion.ToDecimal(reader, "LimitInstallation");
                user.LimitManufacturingOfferConfirmation = ReaderConversion.ToDecimal(reader, "LimitManufacturing");

                user.LimitRentalInvoiceCreditNote = ReaderConversion.ToDecimal(reader, "LimitRentalInvoiceCreditNote");
                user.LimitSalesInvoiceCreditNote = ReaderConversion.ToDecimal(reader, "LimitSalesInvoiceCreditNote");
                user.LimitServiceInvoiceCreditNote = ReaderConversion.ToDecimal(reader, "LimitServiceInvoiceCreditNote");
                user.LimitCharterInvoiceCreditNote = ReaderConversion.ToDecimal(reader, "LimitCharterInvoiceCreditNote");
                user.LimitPurchaseInvoiceCreditNote = ReaderConversion.ToDecimal(reader, "LimitPurchaseInvoiceCreditNote");
                user.LimitInstallationInvoiceCreditNote =
                    ReaderConversion.ToDecimal(reader, "LimitInstallationInvoiceCreditNote");
                user.LimitManufacturingInvoiceCreditNote =
                    ReaderConversion.ToDecimal(reader, "LimitManufacturingInvoiceCreditNote");
            }

            user.WarehouseStoragePlaceHashcode = ReaderConversion.ToString(reader, "WarehouseStoragePlaceHashcode");
            user.WarehouseHashcodes = ReaderConversion.ToString(reader, "WarehouseHashcodes");
            user.ProductionTypeHashcode = ReaderConversion.ToString(reader, "ProductionTypeHashcode");
            user.AppUseAllowed = ReaderConversion.ToBool(reader, "AppUseAllowed");
            user.PasswordEditAllowed = ReaderConversion.ToBool(reader, "PasswordEditAllowed");
            user.ShowOnlyAssignedProcesses = ReaderConversion.ToBool(reader, "AppShowOnlyAssignedProcesses");
            user.SignatureHashcode = ReaderConversion.ToString(reader, "SignatureHashcode");
            user.ParentHashcode = ReaderConversion.ToString(reader, "ParentHashcode");
            user.UserTeamHashcode = ReaderConversion.ToString(reader, "UserTeamHashcode");
            // Deserializes the stored rights. A null result, for example from a null column, falls
            // back to a fresh object with All set to true, the same default the constructors use.
            user.ProcessTypeRights = SerializationController.ByteArrayToObject<PersonUserProcessTypeRights>(ReaderConversion.ToByteArray(reader, "ProcessTypeRights"));

            if (user.ProcessTypeRights == null)
            {
                user.ProcessTypeRights = new PersonUserProcessTypeRights();
                user.ProcessTypeRights.All = true;
            }

            try
            {
                // Because && evaluates left to right, GetOrdinal is never reached when
                // configuration is false. This matters for procedures that return no Configuration
                // column.
                if (configuration && !reader.IsDBNull(reader.GetOrdinal("Configuration")))
                {
                    var config = SerializationController.ByteArrayToObject<Configuration>(ReaderConversion.ToByteArray(reader, "Configuration"));

                    JsonController jsonController = new JsonController();

                    user.UserConfiguration = config;
                    // Keeps the language's numeric value separately so it can be used to look up
                    // the matching loaded language below.
                    user.UserConfiguration.TranslationCollectionNumericValue = user.UserConfiguration.TranslationCollection?.NumericValue ?? 0;

                    if (config != null && config.TranslationCollection != null && DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.Languages.Count > 0)
                    {
                        // Replaces the deserialized translation collection with the instance from
                        // the loaded language list that has the same numeric value, but only when
                        // languages are loaded.
                        config.TranslationCollection = DataCollection.CurrentInstance.GetLanguage(config.TranslationCollectionNumericValue);
                    }
                }
            }
            catch
            {
                //User hat keine Konfiguration
            }
        }

        //--DATABASE-METHODS

        public override void Store()
        {
            // Insert order: the Person row first, then the user definition, then one relation row
            // per group. Any failure is logged and rethrown, and steps already completed are not
            // undone here.
            try
            {
                base.Store();
                StoreDefinitionUser();
                CreatePersonUserGroupRelations();
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Sends every user column as an explicit procedure parameter, including ProcessTypeRights
        /// serialized inline. UserConfiguration is not among them. Its parameter list matches
        /// UpdateDefinitionUser, so a new column has to be added to both.
        /// </summary>
        private void StoreDefinitionUser()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_CREATE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                command.Parameters.Add(_client.CreateParameter("@username", Username));
                command.Parameters.Add(_client.CreateParameter("@password", Password));
                command.Parameters.Add(_client.CreateParameter("@winDomainUser", WinDomainUser));
                command.Parameters.Add(_client.CreateParameter("@rights", RightsBitMask));
                command.Parameters.Add(_client.CreateParameter("@additionalRights", AdditionalRightsBitMask));
                command.Parameters.Add(_client.CreateParameter("@assignedAssignmentHashcode", AssignedAssignmentHashcode));

                command.Parameters.Add(_client.CreateParameter("@showReminderPopUp", ShowReminderPopUp));
                command.Parameters.Add(_client.CreateParameter("@limitRental", LimitRentalOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitSales", LimitSalesOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitService", LimitServiceOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitCharter", LimitCharterOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitPurchase", LimitPurchaseOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitInstallation", LimitInstallationOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitManufacturing", LimitManufacturingOfferConfirmation));

                command.Parameters.Add(_client.CreateParameter("@limitRentalInvoiceCreditNote", LimitRentalInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitSalesInvoiceCreditNote", LimitSalesInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitServiceInvoiceCreditNote", LimitServiceInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitCharterInvoiceCreditNote", LimitCharterInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitPurchaseInvoiceCreditNote", LimitPurchaseInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitInstallationInvoiceCreditNote", LimitInstallationInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitManufacturingInvoiceCreditNote", LimitManufacturingInvoiceCreditNote));

                command.Parameters.Add(_client.CreateParameter("@warehouseStoragePlaceHashcode", WarehouseStoragePlaceHashcode));
                command.Parameters.Add(_client.CreateParameter("@warehouseHashcodes", WarehouseHashcodes));
                command.Parameters.Add(_client.CreateParameter("@productionTypeHashcode", ProductionTypeHashcode));
                command.Parameters.Add(_client.CreateParameter("@appUseAllowed", AppUseAllowed));
                command.Parameters.Add(_client.CreateParameter("@passwordEditAllowed", PasswordEditAllowed));
                command.Parameters.Add(_client.CreateParameter("@appShowOnlyAssignedProcesses", ShowOnlyAssignedProcesses));
                command.Parameters.Add(_client.CreateParameter("@showSaveQuestionOnClosing", ShowSaveQuestionOnClosing));
                command.Parameters.Add(_client.CreateParameter("@sharepointUsername", SharepointUsername));
                command.Parameters.Add(_client.CreateParameter("@sharepointPassword", SharepointPassword));
                command.Parameters.Add(_client.CreateParameter("@signatureHashcode", SignatureHashcode));
                command.Parameters.Add(_client.CreateParameter("@parentHashcode", ParentHashcode));
                command.Parameters.Add(_client.CreateParameter("@userTeamHashcode", UserTeamHashcode));
                command.Parameters.Add(_client.CreateParameter("@processTypeRights", SerializationController.ObjectToByteArray(ProcessTypeRights)));

                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Group membership is replaced rather than merged. All relation rows are deleted and then
        /// recreated from PersonUserGroups, so an empty list leaves the user without groups.
        /// </summary>
        public override void Update()
        {
            try
            {
                base.Update();
                UpdateDefinitionUser();

                DeletePersonUserGroupRelations();
                CreatePersonUserGroupRelations();
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        private void UpdateDefinitionUser()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_UPDATE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                command.Parameters.Add(_client.CreateParameter("@username", Username));
                command.Parameters.Add(_client.CreateParameter("@password", Password));
                command.Parameters.Add(_client.CreateParameter("@winDomainUser", WinDomainUser));
                command.Parameters.Add(_client.CreateParameter("@rights", RightsBitMask));
                command.Parameters.Add(_client.CreateParameter("@additionalRights", AdditionalRightsBitMask));
                command.Parameters.Add(_client.CreateParameter("@assignedAssignmentHashcode", AssignedAssignmentHashcode));
                command.Parameters.Add(_client.CreateParameter("@showReminderPopUp", ShowReminderPopUp));
                command.Parameters.Add(_client.CreateParameter("@limitRental", LimitRentalOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitSales", LimitSalesOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitService", LimitServiceOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitCharter", LimitCharterOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitPurchase", LimitPurchaseOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitInstallation", LimitInstallationOfferConfirmation));
                command.Parameters.Add(_client.CreateParameter("@limitManufacturing", LimitManufacturingOfferConfirmation));

                command.Parameters.Add(_client.CreateParameter("@limitRentalInvoiceCreditNote", LimitRentalInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitSalesInvoiceCreditNote", LimitSalesInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitServiceInvoiceCreditNote", LimitServiceInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitCharterInvoiceCreditNote", LimitCharterInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitPurchaseInvoiceCreditNote", LimitPurchaseInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitInstallationInvoiceCreditNote", LimitInstallationInvoiceCreditNote));
                command.Parameters.Add(_client.CreateParameter("@limitManufacturingInvoiceCreditNote", LimitManufacturingInvoiceCreditNote));

                command.Parameters.Add(_client.CreateParameter("@warehouseStoragePlaceHashcode", WarehouseStoragePlaceHashcode));
                command.Parameters.Add(_client.CreateParameter("@warehouseHashcodes", WarehouseHashcodes));
                command.Parameters.Add(_client.CreateParameter("@productionTypeHashcode", ProductionTypeHashcode));
                command.Parameters.Add(_client.CreateParameter("@appUseAllowed", AppUseAllowed));
                command.Parameters.Add(_client.CreateParameter("@passwordEditAllowed", PasswordEditAllowed));
                command.Parameters.Add(_client.CreateParameter("@appShowOnlyAssignedProcesses", ShowOnlyAssignedProcesses));
                command.Parameters.Add(_client.CreateParameter("@showSaveQuestionOnClosing", ShowSaveQuestionOnClosing));
                command.Parameters.Add(_client.CreateParameter("@sharepointUsername", SharepointUsername));
                command.Parameters.Add(_client.CreateParameter("@sharepointPassword", SharepointPassword));
                command.Parameters.Add(_client.CreateParameter("@signatureHashcode", SignatureHashcode));
                command.Parameters.Add(_client.CreateParameter("@parentHashcode", ParentHashcode));
                command.Parameters.Add(_client.CreateParameter("@userTeamHashcode", UserTeamHashcode));
                command.Parameters.Add(_client.CreateParameter("@processTypeRights", SerializationController.ObjectToByteArray(ProcessTypeRights)));

                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Removes the Person part first and then the user definition row. Failures are logged and
        /// rethrown.
        /// </summary>
        public void Delete()
        {
            try
            {
                base.Delete();
                DeleteDefinitionUser();
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        private void DeleteDefinitionUser()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_DELETE_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@personHashcode", Hashcode));
                command.ExecuteNonQuery();
            });
        }


        //--PERSONUSER-PERSONUSERGROUP relation

        private void DeletePersonUserGroupRelations()
        {
            // Removes every group relation of this user in a single procedure call. Update calls
            // this just before recreating them.
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_PERSONUSER_DELETE_PERSONUSERGROUP", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@personUserHashcode", Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Queues one procedure call per group in PersonUserGroups. Each relation row gets a fresh
        /// GUID in "N" format, 32 hex digits without hyphens, as its own hashcode.
        /// </summary>
        private void CreatePersonUserGroupRelations()
        {
            try
            {
                foreach (PersonUserGroup group in PersonUserGroups)
                {
                    _client.QueueDbStoredProcCommand("PUBLIC_PERSONUSER_CREATE_PERSONUSERGROUP", command =>
                    {
                        // Each foreach iteration captures its own group variable, so every queued
                        // callback writes its own group's hashcode.
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Guid.NewGuid().ToString("N")));
                        command.Parameters.Add(_client.CreateParameter("@personUserHashcode", Hashcode));
                        command.Parameters.Add(_client.CreateParameter("@personUserGroupHashcode", group.Hashcode));
                        command.ExecuteNonQuery();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        //--OVERRIDE METHODS
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            // CustomNameAddition is used only when there is also a name, and it is written
            // directly in front of that name with no separator.
            if (!string.IsNullOrEmpty(CustomNameAddition) && !string.IsNullOrEmpty(LastnameFirstname))
            {
                builder.Append(CustomNameAddition);
            }

            builder.Append(LastnameFirstname);

            // With name "X" and Username "u1" the result is "X (u1)"; with no name it is just
            // "u1"; with neither it is an empty string.
            if (!string.IsNullOrEmpty(Username))
            {
                if (builder.Length > 0)
                {
                    builder.Append(" (" + Username + ")");
                }
                else
                {
                    builder.Append(Username);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Optional text shown before the name in ToString.
        /// </summary>
        public string CustomNameAddition { get; set; }

        //--DUMMY METHODS
        public static PersonUser GetDummyPersonUser(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            // Builds an unsaved user filled with fixed sample values for the inherited Person
            // fields only. None of the user-specific members are set, so they keep their
            // constructor defaults.
            PersonUser personUser = new PersonUser(configuration, client);

            personUser.Company = "Sample Freight Lines";
            personUser.Name2 = "";
            personUser.Street = "Wall Street 4";
            personUser.Zipcode = "33166";
            personUser.City = "Berlin";
            personUser.Country = Country.GetCountry("DE");
            personUser.Gender = new Salutation { Name = "Herr" };
            personUser.Title = new Title { Name = "Prof." };
            personUser.Firstname = "Henry";
            personUser.Lastname = "Jones";
            personUser.Tel = "0123 4567890";
            personUser.Tel2 = "0123 4567890";
            personUser.Mobile = "0123 4567890";
            personUser.PhoneIsBlocked = false;
            personUser.Fax = "0123 4567890";
            personUser.Email = "hj@samplefreight.example";
            personUser.WebAddress = "www.samplefreight.example";
            personUser.CustomerNumber = "1234";
            personUser.PersonGroup = new PersonGroup { Name = "Lorem ipsum" };
            personUser.Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            personUser.Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            personUser.Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            personUser.CustomerSince = new DateTime(2011, 05, 23);
            personUser.Birthday = new DateTime(1963, 08, 11);
            personUser.AdvertisingAllowed = false;
            personUser.Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut";
            personUser.Block = false;
            return personUser;
        }

        /// <summary>
        /// Picks one of the fourteen limit properties by variation group and process type. Offer or
        /// Confirmation with RentalProcess gives LimitRentalOfferConfirmation, while Invoice with
        /// PurchaseProcess gives LimitPurchaseInvoiceCreditNote. Any other variation or type
        /// returns 0.
        /// </summary>
        public decimal GetLimit(ProcessType processType, ProcessVariation processVariation)
        {
            decimal limit = 0;

            if (processVariation == ProcessVariation.Offer || processVariation == ProcessVariation.Confirmation)
            {
                if (processType == ProcessType.RentalProcess)
                {
                    limit = LimitRentalOfferConfirmation;
                }
                else if (processType == ProcessType.SellingProcess)
                {
                    limit = LimitSalesOfferConfirmation;
                }
                else if (processType == ProcessType.ServiceProcess)
                {
                    limit = LimitServiceOfferConfirmation;
                }
                else if (processType == ProcessType.CharterProcess)
                {
                    limit = LimitCharterOfferConfirmation;
                }
                else if (processType == ProcessType.PurchaseProcess)
                {
                    limit = LimitPurchaseOfferConfirmation;
                }
                else if (processType == ProcessType.InstallationProcess)
                {
                    limit = LimitInstallationOfferConfirmation;
                }
                else if (processType == ProcessType.ManufacturingProcess)
                {
                    limit = LimitManufacturingOfferConfirmation;
                }
            }
            else if (processVariation == ProcessVariation.Invoice || processVariation == ProcessVariation.CreditNote)
            {
                if (processType == ProcessType.RentalProcess)
                {
                    limit = LimitRentalInvoiceCreditNote;
                }
                else if (processType == ProcessType.SellingProcess)
                {
                    limit = LimitSalesInvoiceCreditNote;
                }
                else if (processType == ProcessType.ServiceProcess)
                {
                    limit = LimitServiceInvoiceCreditNote;
                }
                else if (processType == ProcessType.CharterProcess)
                {
                    limit = LimitCharterInvoiceCreditNote;
                }
                else if (processType == ProcessType.PurchaseProcess)
                {
                    limit = LimitPurchaseInvoiceCreditNote;
                }
                else if (processType == ProcessType.InstallationProcess)
                {
                    limit = LimitInstallationInvoiceCreditNote;
                }
                else if (processType == ProcessType.ManufacturingProcess)
                {
                    limit = LimitManufacturingInvoiceCreditNote;
                }
            }

            return limit;
        }

        public string ParentHashcode { get; set; }
        public PersonUser Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // Writes the field directly and mirrors the parent's Hashcode into ParentHashcode,
                // or null when there is no parent or it has no hashcode.
                _parent = value;
                if (_parent != null && !string.IsNullOrEmpty(_parent.Hashcode))
                {
                    ParentHashcode = _parent.Hashcode;
                }
                else
                {
                    ParentHashcode = null;
                }
            }
        }

        /// <summary>
        /// Persisted through the definition procedures. The UserTeam getter only returns what was
        /// assigned and does not look up this hashcode.
        /// </summary>
        public string UserTeamHashcode { get; set; }
        public UserTeam UserTeam
        {
            get
            {
                return _userTeam;
            }
            set
            {
                // Same sync rule as Parent: assigning a team copies its Hashcode, and assigning
                // null or a team without a hashcode clears it.
                _userTeam = value;
                if (_userTeam != null && !string.IsNullOrEmpty(_userTeam.Hashcode))
                {
                    UserTeamHashcode = _userTeam.Hashcode;
                }
                else
                {
                    UserTeamHashcode = null;
                }
            }
        }

        /// <summary>
        /// Child users in the agent tree. The constructors start it empty and
        /// AssignChildrenToParent rebuilds it.
        /// </summary>
        public List<PersonUser> SubUsers { get; set; }

        /// <summary>
        /// Roots are users with an empty ParentHashcode, and their descendants are attached
        /// recursively. With A as root, B pointing to A and C pointing to B, the result is [A],
        /// with A.SubUsers = [B] and B.SubUsers = [C]. Users whose parent is not in the list are
        /// left out of the tree.
        /// </summary>
        public static List<PersonUser> CreateAgentsHierarchyTreeFromPlainPersonUserList(List<PersonUser> list)
        {
            List<PersonUser> returnList = new List<PersonUser>();
            for (int i = 0; i < list.Count; i++)
            {
                PersonUser personUser = list[i];
                if (string.IsNullOrEmpty(personUser.ParentHashcode))
                {
                    returnList.Add(personUser);
                    AssignChildrenToParent(personUser, list);
                }
            }
            return returnList;
        }

        private static void AssignChildrenToParent(PersonUser parentUser, List<PersonUser> list)
        {
            // Clearing first lets the tree be rebuilt from the same list without duplicate
            // children.
            parentUser.SubUsers.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                PersonUser user = list[i];
                if (user.ParentHashcode == parentUser.Hashcode)
                {
                    // Linking through the Parent setter also rewrites ParentHashcode from the
                    // parent's Hashcode.
                    user.Parent = parentUser;
                    parentUser.SubUsers.Add(user);
                    AssignChildrenToParent(user, list);
                }
            }
        }

        /// <summary>
        /// Returns all descendants depth-first, each child before its own children. For the tree
        /// A→B→C, calling it on A gives [B, C]; it does not include the user itself.
        /// </summary>
        public static List<PersonUser> GetAllChildrenOfPersonUser(PersonUser personUser)
        {
            List<PersonUser> list = new List<PersonUser>();
            for (int i = 0; i < personUser.SubUsers.Count; i++)
            {
                list.Add(personUser.SubUsers[i]);
                if (personUser.SubUsers[i].SubUsers.Count > 0)
                {
                    list.AddRange(GetAllChildrenOfPersonUser(personUser.SubUsers[i]));
                }
            }

            return list;
        }

        /// <summary>
        /// Serializes the rights and configuration objects into their storable byte arrays before a
        /// generic store. The configuration's numeric language value is refreshed first so it can
        /// be resolved again on load. With no configuration an empty array is stored instead of
        /// null.
        /// </summary>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
            ProcessTypeRightsByteArray = SerializationController.ObjectToByteArray(ProcessTypeRights);
            if (UserConfiguration != null)
            {
                UserConfiguration.TranslationCollectionNumericValue = UserConfiguration.TranslationCollection?.NumericValue ?? 0;
                UserConfigurationByteArray = SerializationController.ObjectToByteArray(UserConfiguration);
            }
            else
            {
                UserConfigurationByteArray = new byte[0];
            }
        }

        public void OnObjectStored(StorableEventArgs args)
        {
        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Drops the serialized images after an update. Only OnBeforeObjectStored fills them;
        /// OnBeforeObjectUpdated does nothing.
        /// </summary>
        public void OnObjectUpdated(StorableEventArgs args)
        {
            ProcessTypeRightsByteArray = null;
            UserConfigurationByteArray = null;
        }

        public void OnObjectDeleted(StorableEventArgs args)
        {
        }

        /// <summary>
        /// After a generic load, deserializes the rights and configuration only when the loading
        /// options include them, then releases the byte arrays. Rights are calculated on every load
        /// regardless of those options.
        /// </summary>
        public void OnObjectLoaded(StorableEventArgs args)
        {
            if (GenericStorableUtils.PropertyIncluded("ProcessTypeRights", args.LoadingOptions))
            {
                ProcessTypeRights = SerializationController.ByteArrayToObject<PersonUserProcessTypeRights>(ProcessTypeRightsByteArray);
                ProcessTypeRightsByteArray = null;
            }

            if (GenericStorableUtils.PropertyIncluded("UserConfiguration", args.LoadingOptions))
            {
                UserConfiguration = SerializationController.ByteArrayToObject<Configuration>(UserConfigurationByteArray);
                if (UserConfiguration != null && DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.Languages.Count > 0)
                {
                    // As in DefinitionReadDataReader, the language object is swapped for the
                    // loaded language that has the same numeric value.
                    UserConfiguration.TranslationCollection = DataCollection.CurrentInstance.GetLanguage(UserConfiguration.TranslationCollectionNumericValue);
                }
                UserConfigurationByteArray = null;
            }
            UserRightsController.CalculateRights(this);
        }

        /// <summary>
        /// Setter-only, so the session can be assigned from outside but never read back. Each
        /// assignment raises a change notice for LoggedInColumn.
        /// </summary>
        public Session Session
        {
            set
            {
                _session = value;
                OnPropertyChanged("LoggedInColumn");
            }
        }

        public bool LoggedInColumn
        {
            get
            {
                // True whenever a session has been assigned, and false again once null is
                // assigned.
                return _session != null;
            }
        }
    }
}
