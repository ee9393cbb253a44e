/*
 * Gives each process variation a fixed number; a field left unset reads as Undefined, the zero
 * member.
 */
namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable ProcessVariation: each member carries its NumericValue.
    /// </summary>
    public enum ProcessVariation
    {
        Undefined = 0,
        Offer = 1,
        Confirmation = 2,
        Invoice = 3,
        DeliveryNote = 4,
        Reminder = 5,
        ProformaInvoice = 6,
        CreditNote = 7,
        ReLi = 8,
        Inquiry = 9,
        Order = 10,
        ReceiptNote = 11,
        ReturnDelivery = 12,
        Letter = 13,
        Reminder2 = 14,
        Reminder3 = 15,
        /// <summary>
        /// No member holds 16, since Reminder3 is 15 and IncomingInvoice is 17, so a transferred 16
        /// casts to an unnamed value.
        /// </summary>
        IncomingInvoice = 17,
        IncomingCreditNote = 18,
        CancelledInvoice = 19,
        CancelledIncomingInvoice = 20,
        CancelledCreditNote = 21,
        CancelledIncomingCreditNote = 22,
        OpenPaymentsExport = 23,
        Template = 24,
        IncomingInquiry = 25
    }
}
