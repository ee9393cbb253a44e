/*
 * Enumerates the document variants a process can take, such as offers, invoices, delivery notes,
 * reminders and cancelled documents, as shared static instances. Each pairs a string code and
 * numeric value with a translation key and a full display name. Most also have a short progress
 * label and a display colour parsed from an HTML-style hex string. Unlike ProcessType, the
 * constructor is public and the short name and tracking flag have public setters. Code elsewhere
 * can therefore create further instances or change those two properties on a shared one.
 * Translations and colours are resolved once, when the static fields initialize.
 */
using IxriNo.Core.Storing.Controller;
using NJsonSchema.Annotations;
using System;
using System.Drawing;
using ColorTranslator = IxriNo.Core.Storing.Controller.ColorTranslator;

namespace IxriNo.Core.Models.Enum
{
    [JsonSchemaFlatten]
    public class ProcessVariation : ValuedTranslatableEnum
    {
        /// <summary>
        /// String codes assigned to Value through the inherited setter. REMINDER2 and REMINDER3 are
        /// separate variants, not a counter on REMINDER.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        public const string OFFER = "OFFER";
        public const string CONFIRMATION = "CONFIRMATION";
        public const string INVOICE = "INVOICE";
        public const string DELIVERYNOTE = "DELIVERYNOTE";
        public const string REMINDER = "REMINDER";
        public const string REMINDER2 = "REMINDER2";
        public const string REMINDER3 = "REMINDER3";
        public const string PROFORMAINVOICE = "PROFORMAINVOICE";
        public const string CREDITNOTE = "CREDITNOTE";
        public const string RELI = "RELI";
        public const string INQUIRY = "INQUIRY";
        public const string ORDER = "ORDER";
        public const string RECEIPTNOTE = "RECEIPTNOTE";
        public const string RETURNDELIVERY = "RETURNDELIVERY";
        public const string LETTER = "LETTER";
        public const string INCOMINGINVOICE = "INCOMINGINVOICE";
        public const string INCOMINGCREDITNOTE = "INCOMINGCREDITNOTE";
        public const string CANCELLEDINVOICE = "CANCELLEDINVOICE";
        public const string CANCELLEDINCOMINGINVOICE = "CANCELLEDINCOMINGINVOICE";
        public const string CANCELLEDCREDITNOTE = "CANCELLEDCREDITNOTE";
        public const string CANCELLEDINCOMINGCREDITNOTE = "CANCELLEDINCOMINGCREDITNOTE";
        public const string OPENPAYMENTSEXPORT = "OPENPAYMENTSEXPORT";

        private string _displayShortName;

        /// <summary>
        /// Short progress label, read from a "ProcessProgress"-prefixed translation key. It stays
        /// null for Reminder2, Reminder3 and OpenPaymentsExport, which never set it.
        /// </summary>
        public string DisplayShortName
        {
            get { return _displayShortName; }
            set { _displayShortName = value; }
        }

        /// <summary>
        /// Can only be set during initialization. Undefined and OpenPaymentsExport assign no
        /// colour, so they keep default(Color), which is Color.Empty. Colours are not unique:
        /// CreditNote and IncomingCreditNote share one value, and all four cancelled variants share
        /// another.
        /// </summary>
        public Color Color { get; private set; }
        /// <summary>
        /// True only for DeliveryNote and ReturnDelivery; every other instance below leaves it
        /// false. Because it has a public setter, changing it on a shared instance affects every
        /// holder of that instance.
        /// </summary>
        public bool IsTrackingInformationAvailable { get; set; }

        /// <summary>
        /// Public and empty, so ProcessVariation objects can also be built outside this class,
        /// unlike ProcessType, whose constructor is private.
        /// </summary>
        public ProcessVariation()
        {
        }

        /// <summary>
        /// Undefined has NumericValue 0 and a short label, but no colour.
        /// </summary>
        public static ProcessVariation Undefined = new ProcessVariation { Value = UNDEFINED, NumericValue = 0, TranslationKey = "Undefined", DisplayName = CurrentTranslator.GetTranslation("Undefined"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressUndefined") };
        public static ProcessVariation Offer = new ProcessVariation { Value = OFFER, NumericValue = 1, TranslationKey = "Offer", DisplayName = CurrentTranslator.GetTranslation("Offer"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressOffer"), Color = ColorTranslator.FromHtml("#ffff80") };
        public static ProcessVariation Confirmation = new ProcessVariation { Value = CONFIRMATION, NumericValue = 2, TranslationKey = "Confirmation", DisplayName = CurrentTranslator.GetTranslation("Confirmation"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressConfirmation"), Color = ColorTranslator.FromHtml("#64dd64") };
        public static ProcessVariation Invoice = new ProcessVariation { Value = INVOICE, NumericValue = 3, TranslationKey = "Invoice", DisplayName = CurrentTranslator.GetTranslation("Invoice"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressInvoice"), Color = ColorTranslator.FromHtml("#d24242") };
        public static ProcessVariation DeliveryNote = new ProcessVariation { Value = DELIVERYNOTE, NumericValue = 4, TranslationKey = "DeliveryNote", DisplayName = CurrentTranslator.GetTranslation("DeliveryNote"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressDeliveryNote"), IsTrackingInformationAvailable = true, Color = ColorTranslator.FromHtml("#64C4DD") };
        /// <summary>
        /// Reminder, Reminder2 and Reminder3 take NumericValue 5, 14 and 15, each with its own
        /// colour string; only the first also gets a short label.
        /// </summary>
        public static ProcessVariation Reminder = new ProcessVariation { Value = REMINDER, NumericValue = 5, TranslationKey = "Reminder", DisplayName = CurrentTranslator.GetTranslation("Reminder"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressReminder"), Color = ColorTranslator.FromHtml("#CD0000") };
        public static ProcessVariation ProformaInvoice = new ProcessVariation { Value = PROFORMAINVOICE, NumericValue = 6, TranslationKey = "ProformaInvoice", DisplayName = CurrentTranslator.GetTranslation("ProformaInvoice"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressProformaInvoice"), Color = ColorTranslator.FromHtml("#dd6464") };
        /// <summary>
        /// CreditNote uses the same colour string as IncomingCreditNote, so colour alone cannot
        /// tell the two apart.
        /// </summary>
        public static ProcessVariation CreditNote = new ProcessVariation { Value = CREDITNOTE, NumericValue = 7, TranslationKey = "CreditNote", DisplayName = CurrentTranslator.GetTranslation("CreditNote"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressCreditNote"), Color = ColorTranslator.FromHtml("#dd64c3") };
        public static ProcessVariation ReLi = new ProcessVariation { Value = RELI, NumericValue = 8, TranslationKey = "ReLi", DisplayName = CurrentTranslator.GetTranslation("ReLi"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressReLi"), Color = ColorTranslator.FromHtml("#9f64dd") };
        public static ProcessVariation Inquiry = new ProcessVariation { Value = INQUIRY, NumericValue = 9, TranslationKey = "Inquiry", DisplayName = CurrentTranslator.GetTranslation("Inquiry"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressInquiry"), Color = ColorTranslator.FromHtml("#64ddd6") };
        public static ProcessVariation Order = new ProcessVariation { Value = ORDER, NumericValue = 10, TranslationKey = "Order", DisplayName = CurrentTranslator.GetTranslation("Order"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressOrder"), Color = ColorTranslator.FromHtml("#64ddc7") };
        public static ProcessVariation ReceiptNote = new ProcessVariation { Value = RECEIPTNOTE, NumericValue = 11, TranslationKey = "ReceiptNote", DisplayName = CurrentTranslator.GetTranslation("ReceiptNote"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressReceiptNote"), Color = ColorTranslator.FromHtml("#344EE0") };
        public static ProcessVariation ReturnDelivery = new ProcessVariation { Value = RETURNDELIVERY, NumericValue = 12, TranslationKey = "ReturnDelivery", DisplayName = CurrentTranslator.GetTranslation("ReturnDelivery"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressReturnDelivery"), IsTrackingInformationAvailable = true, Color = ColorTranslator.FromHtml("#6485dd") };
        public static ProcessVariation Letter = new ProcessVariation { Value = LETTER, NumericValue = 13, TranslationKey = "Letter", DisplayName = CurrentTranslator.GetTranslation("Letter"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressLetter"), Color = ColorTranslator.FromHtml("#dd64d6") };
        public static ProcessVariation Reminder2 = new ProcessVariation { Value = REMINDER2, NumericValue = 14, TranslationKey = "Reminder2", DisplayName = CurrentTranslator.GetTranslation("Reminder2"), Color = ColorTranslator.FromHtml("#9B0000") };
        public static ProcessVariation Reminder3 = new ProcessVariation { Value = REMINDER3, NumericValue = 15, TranslationKey = "Reminder3", DisplayName = CurrentTranslator.GetTranslation("Reminder3"), Color = ColorTranslator.FromHtml("#690000") };
        /// <summary>
        /// NumericValue jumps from 15 to 17 here; none of these instances uses 16, which matters
        /// for any mapping from number back to variant.
        /// </summary>
        public static ProcessVariation IncomingInvoice = new ProcessVariation { Value = INCOMINGINVOICE, NumericValue = 17, TranslationKey = "IncomingInvoice", DisplayName = CurrentTranslator.GetTranslation("IncomingInvoice"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressIncomingInvoice"), Color = ColorTranslator.FromHtml("#dd6489") };
        public static ProcessVariation IncomingCreditNote = new ProcessVariation { Value = INCOMINGCREDITNOTE, NumericValue = 18, TranslationKey = "IncomingCreditNote", DisplayName = CurrentTranslator.GetTranslation("IncomingCreditNote"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressIncomingCreditNote"), Color = ColorTranslator.FromHtml("#dd64c3") };
        /// <summary>
        /// The four cancelled variants, NumericValue 19 to 22, all share one colour string, so only
        /// code, number and name distinguish them.
        /// </summary>
        public static ProcessVariation CancelledInvoice = new ProcessVariation { Value = CANCELLEDINVOICE, NumericValue = 19, TranslationKey = "CancelledInvoice", DisplayName = CurrentTranslator.GetTranslation("CancelledInvoice"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressCancelledInvoice"), Color = ColorTranslator.FromHtml("#b6b6b6") };
        public static ProcessVariation CancelledIncomingInvoice = new ProcessVariation { Value = CANCELLEDINCOMINGINVOICE, NumericValue = 20, TranslationKey = "CancelledIncomingInvoice", DisplayName = CurrentTranslator.GetTranslation("CancelledIncomingInvoice"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressCancelledIncomingInvoice"), Color = ColorTranslator.FromHtml("#b6b6b6") };
        public static ProcessVariation CancelledCreditNote = new ProcessVariation { Value = CANCELLEDCREDITNOTE, NumericValue = 21, TranslationKey = "CancelledCreditNote", DisplayName = CurrentTranslator.GetTranslation("CancelledCreditNote"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressCancelledCreditNote"), Color = ColorTranslator.FromHtml("#b6b6b6") };
        public static ProcessVariation CancelledIncomingCreditNote = new ProcessVariation { Value = CANCELLEDINCOMINGCREDITNOTE, NumericValue = 22, TranslationKey = "CancelledIncomingCreditNote", DisplayName = CurrentTranslator.GetTranslation("CancelledIncomingCreditNote"), DisplayShortName = CurrentTranslator.GetTranslation("ProcessProgressCancelledIncomingCreditNote"), Color = ColorTranslator.FromHtml("#b6b6b6") };
        /// <summary>
        /// OpenPaymentsExport sets only code, number, key and display name. It therefore has a null
        /// short label, a Color.Empty colour and a false tracking flag.
        /// </summary>
        public static ProcessVariation OpenPaymentsExport = new ProcessVariation { Value = OPENPAYMENTSEXPORT, NumericValue = 23, TranslationKey = "OpenPaymentsExport", DisplayName = CurrentTranslator.GetTranslation("OpenPaymentsExport") };
    }
}
