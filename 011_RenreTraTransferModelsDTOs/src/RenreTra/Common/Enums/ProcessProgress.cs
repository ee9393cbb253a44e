/*
 * Progress stages of a process as bit flags, one bit per stage, so several stages reached combine
 * into one value, e.g. Offer | Invoice is 9 (1 + 8).
 */
namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Same members and numbers as IxriNo.DataWarehouse.Models.Enum.ProcessProgress.
    /// </summary>
    [System.Flags]
    public enum ProcessProgress
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for every value; test for it with equality
        /// instead.
        /// </summary>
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
        ConfirmationRET1 = 262144,
        ConfirmationRET2 = 524288
    }
}
