/*
 * Storable row in the smtpassignments table that assigns an SMTP setting to a client for one
 * process variation.
 */
using System;

using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing;

namespace IxriNo.DataWarehouse.Models
{
    [StorableClass(TableName = "smtpassignments")]
    public class SmtpAssignment : StorableBase
    {
        #region Client Property

        Client _client;
        [StorableProperty]
        public Client Client
        {
            get { return _client; }
            // Each setter goes through SetPropertyField with the property's own name, as in the
            // other storable classes.
            set { SetPropertyField(ref _client, value, "Client"); }
        }

        #endregion

        #region Smtp Property

        Smtp _smtp;
        [StorableProperty]
        public Smtp Smtp
        {
            get { return _smtp; }
            set { SetPropertyField(ref _smtp, value, "Smtp"); }
        }

        #endregion

        #region ProcessVariation Property

        Enum.ProcessVariation _processVariation;
        /// <summary>
        /// The ProcessVariation enum is stored in a column explicitly named ProcessVariation.
        /// </summary>
        [StorableProperty(ColumnOverrideName="ProcessVariation")]
        public Enum.ProcessVariation ProcessVariation
        {
            get { return _processVariation; }
            set { SetPropertyField(ref _processVariation, value, "ProcessVariation"); }
        }

        #endregion
    }
}
