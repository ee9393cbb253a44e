/*
 * Sets up ProcessVariation for numeric lookup through the storable controller and for the
 * translatable enum collection. Setup registers the lookup delegate first, then twenty-four
 * variations. These cover offers, confirmations, invoices, delivery and receipt notes, reminders,
 * credit notes, orders, inquiries, cancellations, letters, an export and a template.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessVariationCollection : StaticTranslatableEnumCollection<ProcessVariation>
    {
        public static void Setup()
        {
            // Setup depends on DataCollection.CurrentInstance being set, because the controller is
            // reached through it before any variation is registered.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessVariation), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProcessVariation>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Offer);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Confirmation);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Invoice);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.DeliveryNote);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Reminder);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.ProformaInvoice);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.CreditNote);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.ReLi);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Inquiry);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Order);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.ReceiptNote);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.ReturnDelivery);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Letter);
            // Reminder, Reminder2 and Reminder3 are three separate members, each with its own
            // call, and Reminder is registered well before the other two.
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Reminder2);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Reminder3);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.IncomingInvoice);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.IncomingCreditNote);
            // Each cancelled variant, such as CancelledInvoice for Invoice, is a distinct member
            // with its own registration; it is not a setting on the base member.
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.CancelledInvoice);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.CancelledIncomingInvoice);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.CancelledCreditNote);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.CancelledIncomingCreditNote);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.OpenPaymentsExport);
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.Template);
            // IncomingInquiry is the last registration. A variation added to the enum is
            // registered by Setup only after a matching RegisterObject call is added here.
            StaticTranslatableEnumCollection<ProcessVariation>.RegisterObject(ProcessVariation.IncomingInquiry);
        }
    }
}
