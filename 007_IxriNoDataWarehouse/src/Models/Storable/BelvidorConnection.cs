/*
 * Describes a stored connection record in the jaasconnections table: an enabled flag, a flag for a
 * connection to the own database, a URL, a tenant id and login values, a supplier and a customer
 * on each side, and a partner client hashcode. Name comes from StorableBaseNamed. Each property
 * declared here writes its field through the base class's SetPropertyField. Clone is the only
 * behaviour, and it copies these values onto another instance.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "jaasconnections")]
    public class BelvidorConnection : StorableBaseNamed
    {
        #region „Fields“
        bool _isEnabled;
        bool _isConnectionToOwnDatabase;
        string _url;
        string _tenantId;
        string _username;
        string _password;
        Supplier _supplier;
        Customer _customer;
        Supplier _partnerSupplier;
        Customer _partnerCustomer;
        string _partnerClientHashcode;



        #endregion

        #region „Properties“
        [StorableProperty] public bool IsEnabled { get => _isEnabled; set => SetPropertyField(ref _isEnabled, value); }
        [StorableProperty] public bool IsConnectionToOwnDatabase { get => _isConnectionToOwnDatabase; set => SetPropertyField(ref _isConnectionToOwnDatabase, value); }
        [StorableProperty] public string Url { get => _url; set => SetPropertyField(ref _url, value); }
        [StorableProperty] public string TenantId { get => _tenantId; set => SetPropertyField(ref _tenantId, value); }
        [StorableProperty] public string Username { get => _username; set => SetPropertyField(ref _username, value); }
        [StorableProperty] public string Password { get => _password; set => SetPropertyField(ref _password, value); }
        [StorableProperty] public Supplier Supplier { get => _supplier; set => SetPropertyField(ref _supplier, value); }
        [StorableProperty] public Customer Customer { get => _customer; set => SetPropertyField(ref _customer, value); }
        [StorableProperty] public Supplier PartnerSupplier { get => _partnerSupplier; set => SetPropertyField(ref _partnerSupplier, value); }
        [StorableProperty] public Customer PartnerCustomer { get => _partnerCustomer; set => SetPropertyField(ref _partnerCustomer, value); }
        [StorableProperty] public string PartnerClientHashcode { get => _partnerClientHashcode; set => SetPropertyField(ref _partnerClientHashcode, value); }
        #endregion

        #region „Methods“
        /// <summary>
        /// Writes into an instance the caller already holds instead of returning a new one, so a
        /// null argument throws NullReferenceException at the first assignment. It assigns all
        /// eleven properties declared here plus the inherited Name, each through the target's own
        /// setter. Other inherited members of the target are left as they were.
        /// </summary>
        public void Clone(BelvidorConnection cloned)
        {
            cloned.IsEnabled = IsEnabled;
            cloned.Url = Url;
            cloned.IsConnectionToOwnDatabase = IsConnectionToOwnDatabase;
            cloned.Name = Name;
            cloned.TenantId = TenantId;
            cloned.Customer = Customer;
            cloned.PartnerClientHashcode = PartnerClientHashcode;
            cloned.Password = Password;
            cloned.Supplier = Supplier;
            cloned.PartnerSupplier = PartnerSupplier;
            cloned.PartnerCustomer = PartnerCustomer;
            cloned.Username = Username;
        }
        #endregion

    }
}
