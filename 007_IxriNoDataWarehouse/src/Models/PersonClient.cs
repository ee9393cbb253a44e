/*
 * Storable link row in the personclients table that ties a person to a client through their
 * hashcodes.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing;

namespace IxriNo.DataWarehouse.Models
{
    [StorableClass(TableName = "personclients")]
    public class PersonClient : StorableBase
    {
        #region PersonHashcode Property

        private string _personHashcode;
        [StorableProperty(ColumnOverrideName="PersonHashcode")]
        public string PersonHashcode
        {
            get { return _personHashcode; }
            set { SetPropertyField(ref _personHashcode, value, "PersonHashcode"); }
        }

        #endregion

        #region Person Property

        private Storable.Person _person;
        /// <summary>
        /// Person and PersonHashcode name the same PersonHashcode column, so the object and its
        /// hashcode map to one stored value.
        /// </summary>
        [StorableProperty(ColumnOverrideName="PersonHashcode")]
        public Storable.Person Person
        {
            get { return _person; }
            set 
            { 
                SetPropertyField(ref _person, value, "Person");
                // Setting the person also sets its hashcode, and null clears it; assigning
                // PersonHashcode alone leaves Person as it was.
                PersonHashcode = (value != null) ? value.Hashcode : null;
            }
        }

        #endregion

        #region ClientHashcode Property

        private string _clientHashcode;
        [StorableProperty]
        public string ClientHashcode
        {
            get { return _clientHashcode; }
            set { SetPropertyField(ref _clientHashcode, value, "ClientHashcode"); }
        }

        #endregion

        #region Client Property

        private Storable.Client _client;
        [StorableProperty]
        public Storable.Client Client
        {
            get { return _client; }
            set 
            { 
                SetPropertyField(ref _client, value, "Client");
                // Same pairing as Person: assigning a client copies its hashcode into
                // ClientHashcode, and null clears it.
                ClientHashcode = (value != null) ? value.Hashcode : null;
            }
        }

        #endregion
    }
}
