/*
 * Stores one entry of the queue_deliverynotes table: the process and sub group hashcodes, whether
 * to create a print job and on which print server, an amount, and reservation and execution data.
 * The class itself never sets Reserved, ReservedBy or Executed, so they stay null until something
 * assigns them.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "queue_deliverynotes")]
    public class CreateDeliveryNoteTaskQueueItem : StorableBase
    {
        #region „Fields“
        string _processHashcode;
        string _subGroupHashcode;
        bool _createPrintJob;
        string _printServerHashcode;
        /// <summary>
        /// New instances start at 1 rather than 0. The initializer writes the field directly and
        /// does not go through SetPropertyField.
        /// </summary>
        int _amount = 1;
        DateTime? _reserved;
        string _reservedBy;
        DateTime? _executed;

        #endregion

        #region „Properties“
        [StorableProperty]
        public string ProcessHashcode { get => _processHashcode; set => SetPropertyField(ref _processHashcode, value); }
        [StorableProperty]
        public string SubGroupHashcode { get => _subGroupHashcode; set => SetPropertyField(ref _subGroupHashcode, value); }
        [StorableProperty]
        public bool CreatePrintJob { get => _createPrintJob; set => SetPropertyField(ref _createPrintJob, value); }
        [StorableProperty]
        public string PrintServerHashcode { get => _printServerHashcode; set => SetPropertyField(ref _printServerHashcode, value); }
        [StorableProperty]
        public int Amount { get => _amount; set => SetPropertyField(ref _amount, value); }
        [StorableProperty]
        public DateTime? Reserved { get => _reserved; set => SetPropertyField(ref _reserved, value); }
        [StorableProperty]
        public string ReservedBy { get => _reservedBy; set => SetPropertyField(ref _reservedBy, value); }
        [StorableProperty]
        public DateTime? Executed { get => _executed; set => SetPropertyField(ref _executed, value); }

        #endregion

    }
}
