#region Using Directives

using System;

using IxriNo.DataWarehouse.Models.Enum;


#endregion

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
	/// Represents default values of the InvoiceReminderType class.
	/// </summary>
    public class DefaultInvoiceReminderTypeCollection : StaticTranslatableEnumCollection<InvoiceReminderType>
	{
		/// <summary>
		/// Sets up default values of the InvoiceReminderType class.
		/// </summary>
		public static void Setup()
		{
			// Reminder stages are resolved from their stored int value, so each stage listed below
			// must keep its numeric value for existing invoices to stay readable.
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof (InvoiceReminderType),
			                                                                           numericValue =>
			                                                                           GetObject((int) numericValue));
			// None is registered as a stage of its own, so an invoice without a reminder still
			// resolves to an object.
			RegisterObject(InvoiceReminderType.None);
			RegisterObject(InvoiceReminderType.Reminder);
			RegisterObject(InvoiceReminderType.Reminder2);
			RegisterObject(InvoiceReminderType.Reminder3);
			RegisterObject(InvoiceReminderType.Encashment);
		}
	}
}
