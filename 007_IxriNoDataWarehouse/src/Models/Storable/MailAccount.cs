/*
 * Storable mail account in the mailaccounts table. It holds a name and type, host, port, SSL and
 * delete-mail flags, username and password, the last import time, and client, tenant,
 * client-secret and user-account fields. Password and ClientSecret are kept as given.
 * DecryptedPassword and ClientSecretDecrypted run them through Settings.DecryptString on each
 * read. DropDownName builds a label from the name and, when a last import is recorded, its date.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "mailaccounts")]
    public class MailAccount : Generator.StorableBase, ICloneable<MailAccount>
    {
        #region Fields
        private string _name;

        public Enum.MailAccountType _mailAccountType;

        private string _host;

        private string _username;

        private string _password;

        private int _port;

        private bool _enableSsl;

        private bool _deleteMail;

        /// <summary>
        /// Nullable: with no value, no import time is recorded, and DropDownName shows only the
        /// name.
        /// </summary>
        private DateTime? _lastImport;
        private bool _useMicrosoftExchange;
        private string _clientId;
        private string _tenantId;
        private string _clientSecret;
        private string _userAccount;


        #endregion Fields

        #region Properties

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }

        [StorableProperty(ColumnOverrideName = "MailAccountType")]
        public Enum.MailAccountType MailAccountType
        {
            get { return _mailAccountType; }
            set { SetPropertyField(ref _mailAccountType, value, "MailAccountType"); }
        }

        [StorableProperty]
        public string Host
        {
            get { return _host; }
            set { SetPropertyField(ref _host, value, "Host"); }
        }

        [StorableProperty]
        public string Username
        {
            get { return _username; }
            set { SetPropertyField(ref _username, value, "Username"); }
        }

        [StorableProperty]
        public string Password
        {
            get { return _password; }
            set { SetPropertyField(ref _password, value, "Password"); }
        }
        /// <summary>
        /// Decrypts on every read via Settings.DecryptString. Nothing is cached, and this property
        /// carries no storage attribute.
        /// </summary>
        public string DecryptedPassword
        {
            get
            {
                return Settings.DecryptString(Password);
            }
        }

        [StorableProperty]
        public int Port
        {
            get { return _port; }
            set { SetPropertyField(ref _port, value, "Port"); }
        }

        [StorableProperty]
        public bool EnableSsl
        {
            get { return _enableSsl; }
            set { SetPropertyField(ref _enableSsl, value, "EnableSsl"); }
        }

        [StorableProperty]
        public bool DeleteMail
        {
            get { return _deleteMail; }
            set { SetPropertyField(ref _deleteMail, value, "DeleteMail"); }
        }

        [StorableProperty]
        public DateTime? LastImport
        {
            get { return _lastImport; }
            set { SetPropertyField(ref _lastImport, value, "LastImport"); }
        }

        [StorableProperty]
        public bool UseMicrosoftExchange
        {
            get { return _useMicrosoftExchange; }
            set { SetPropertyField(ref _useMicrosoftExchange, value, "UseMicrosoftExchange"); }
        }
        [StorableProperty]
        public string ClientId
        {
            get { return _clientId; }
            set { SetPropertyField(ref _clientId, value, "ClientId"); }
        }

        [StorableProperty]
        public string TenantId
        {
            get { return _tenantId; }
            set { SetPropertyField(ref _tenantId, value, "TenantId"); }
        }

        [StorableProperty]
        public string ClientSecret
        {
            get { return _clientSecret; }
            set { SetPropertyField(ref _clientSecret, value, "ClientSecret"); }
        }

        /// <summary>
        /// Same pattern as DecryptedPassword, applied to ClientSecret.
        /// </summary>
        public string ClientSecretDecrypted
        {
            get
            {
                return Settings.DecryptString(ClientSecret);
            }
        }
        [StorableProperty]
        public string UserAccount
        {
            get { return _userAccount; }
            set { SetPropertyField(ref _userAccount, value, "UserAccount"); }
        }

        #endregion Properties

        /// <summary>
        /// clonedObject goes to GenericCloneController by value, so the controller can fill that
        /// instance but cannot swap the caller's reference.
        /// </summary>
        public void Clone(ref MailAccount clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }

        public override string ToString()
        {
            return Name;
        }
        
        /// <summary>
        /// Starts from ToString(), which is Name. With a LastImport value it instead fills the
        /// translated EmailImportLastImportMessage format, using Name as {0} and the import time,
        /// formatted by the configured date format, as {1}. Without a LastImport value it stays the
        /// plain name.
        /// </summary>
        public string DropDownName
        {
            get
            {
                string name = ToString();
                if (_lastImport.HasValue)
                {
                    // Reads the field _lastImport directly. The translation string decides where
                    // and whether the two values appear.
                    name = string.Format(DataCollection.CurrentInstance.GetTranslation("EmailImportLastImportMessage"), Name, _lastImport.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat));
                }
                return name;
            }
        }
    }
}
