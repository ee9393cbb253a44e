/*
 * Stores one entry of queue_invoicesendout that points to a process by hash code, with nullable
 * Reserved and Executed timestamps and a ReservedBy string. The class only carries these values
 * and enforces no order between them.
 */
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "queue_invoicesendout")]
	public class InvoiceConvertAndSendoutTaskQueueItem : TransferStorableBase
	{
		private string _processHashcode;
		private DateTime? _reserved;
		private string _reservedBy;
		private DateTime? _executed;

		[StorableProperty]
		public string ProcessHashcode
		{
			get => _processHashcode;

			set => SetPropertyField(ref _processHashcode, value);
		}

		/// <summary>
		/// Null means no reservation time has been recorded.
		/// </summary>
		[StorableProperty]
		public DateTime? Reserved
		{
			get => _reserved;

			set => SetPropertyField(ref _reserved, value);
		}
				
		[StorableProperty]
		public string ReservedBy
		{
			get => _reservedBy;

			set => SetPropertyField(ref _reservedBy, value);
		}
				
		[StorableProperty]
		public DateTime? Executed
		{
			get => _executed;

			set => SetPropertyField(ref _executed, value);
		}		
	}
}
