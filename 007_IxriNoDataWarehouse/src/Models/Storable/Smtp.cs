/*
 * Stores mail server settings in "smtps": host, port, SSL flag, user, password, sender address and
 * display name, and a BCC receiver. It also stores Microsoft Exchange settings (client id, tenant
 * id, client secret, user account), selected by UseMicrosoftExchange. Password and ClientSecret
 * are kept as set and exposed through computed properties that pass them through
 * Settings.DecryptString on every read. Clone delegates to GenericCloneController, and GetDummy
 * returns one shared placeholder.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using Microsoft.Identity.Client;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "smtps")]
    public class Smtp : StorableBase, ICloneable<Smtp>
    {
        #region Prop

        private string _name;
        [StorableProperty]
        public string Name
        { get => _name; set => SetPropertyField(ref _name, value); }

        private string _host;
        [StorableProperty]
        public string Host
        { get => _host; set => SetPropertyField(ref _host, value); }

        private int _port;
        [StorableProperty]
        public int Port
        { get => _port; set => SetPropertyField(ref _port, value); }

        private bool _useSsl;
        [StorableProperty]
        public bool UseSsl
        { get => _useSsl; set => SetPropertyField(ref _useSsl, value); }


        private string _user;
        [StorableProperty]
        public string User
        { get => _user; set => SetPropertyField(ref _user, value); }

        private string _password;
        [StorableProperty]
        public string Password
        { get => _password; set => SetPropertyField(ref _password, value); }

        /// <summary>
        /// Not storable and not cached. Each read calls DecryptString on the stored Password again.
        /// </summary>
        public string DecryptedPassword
        { get => Settings.DecryptString(Password); }


        private string _mailAddress;
        [StorableProperty]
        public string MailAddress
        { get => _mailAddress; set => SetPropertyField(ref _mailAddress, value); }

        private string _displayName;
        [StorableProperty]
        public string DisplayName
        { get => _displayName; set => SetPropertyField(ref _displayName, value); }

        private string _bccReceiver;
        [StorableProperty]
        public string BccReceiver
        { get => _bccReceiver; set => SetPropertyField(ref _bccReceiver, value); }


        private bool _useMicrosoftExchange;
        [StorableProperty]
        public bool UseMicrosoftExchange
        { get => _useMicrosoftExchange; set => SetPropertyField(ref _useMicrosoftExchange, value); }

        private string _clientId;
        [StorableProperty]
        public string ClientId
        { get => _clientId; set => SetPropertyField(ref _clientId, value); }


        private string _tenantId;
        [StorableProperty]
        public string TenantId
        { get => _tenantId; set => SetPropertyField(ref _tenantId, value); }

        private string _clientSecret;
        [StorableProperty]
        public string ClientSecret
        { get => _clientSecret; set => SetPropertyField(ref _clientSecret, value); }

        /// <summary>
        /// Same as DecryptedPassword, applied to ClientSecret.
        /// </summary>
        public string ClientSecretDecrypted
        { get => Settings.DecryptString(ClientSecret); }

        private string _userAccount;
        [StorableProperty]
        public string UserAccount
        { get => _userAccount; set => SetPropertyField(ref _userAccount, value); }

        #endregion Prop
        #region Controller

        /// <summary>
        /// Fills the caller's instance in place. The ref parameter itself is never reassigned.
        /// </summary>
        public void Clone(ref Smtp clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }
        #endregion Controller
        #region Default
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Created on the first GetDummy call with Name "-" and reused afterwards. Every caller
        /// gets the same instance, so a change made through one caller is seen by all of them.
        /// </summary>
        private static Smtp _dummy;
        public static Smtp GetDummy()
        {
            if (_dummy == null)
            {
                _dummy = new Smtp()
                {
                    Name="-"
                };
            }

            return _dummy;
        }
        #endregion Default
    }
}
