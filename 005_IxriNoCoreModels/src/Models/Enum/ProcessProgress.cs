/*
 * Bit flags recording how far a process has got: the document kinds use bits 0 to 19 and the
 * production, delivery, planning and completion stages use bits 20 to 31. Because each member owns
 * a single bit, one value can hold several at once. For example, Invoice | ReadyForInvoice = 8 +
 * 4194304 = 4194312, and HasFlag finds each of the two in it.
 */
using System;


namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	[Flags()]
	public enum ProcessProgress {
		
		
		None = 0,
		
		
		Offer = 1,
		
		
		Confirmation = 2,
		
		
		DeliveryNote = 4,
		
		
		Invoice = 8,
		
		
		Reminder = 16,
		
		
		ProformaInvoice = 32,
		
		
		CreditNote = 64,
		
		
		ReLi = 128,
		
		
		Inquiry = 256,
		
		
		Order = 512,
		
		
		ReceiptNote = 1024,
		
		
		ReturnDelivery = 2048,
		
		
		Letter = 4096,
		
		
		Packlist = 8192,

		IncomingInvoice = 16384,
		
		IncomingCreditNote = 32768,
		
		PartialDeliveryNote = 65536,
		
		PartialInvoice = 131072,

		ConfirmationRET1 =262144,

		ConfirmationRET2=524288,

		/// <summary>
		/// Stages of production, delivery, invoicing, planning and service beside the documents.
		/// </summary>
		InProduction = 1 << 20,
		InDelivery = 1 << 21,
		ReadyForInvoice = 1 << 22,
		PlaningDone = 1 << 23,
		PolicyConformSchedule = 1 << 24,
		NonConformInPlan = 1 << 25,
		InstancesSupplied = 1 << 26,
		InstancesBought = 1 << 27,
		Started = 1 << 28,
		StartedWithException = 1 << 29,
		Completed = 1 << 30,
		/// <summary>
		/// 1 &lt;&lt; 31 sets the sign bit of an int, so this member's value is negative
		/// (int.MinValue) and sorts before every other member.
		/// </summary>
		CompletedWithException = 1 << 31

	}
	
	
}
