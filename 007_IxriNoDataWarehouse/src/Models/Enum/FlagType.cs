/*
 * Defines flag values as shared static instances numbered 0 to 21 without gaps. Each instance sets
 * DisplayName directly from the translation collection while the statics initialize. As a result
 * TranslationKey stays null and the name stays in whatever language was loaded at that time. A raw
 * number maps back to its instance through SetTranslatableEnumValue; for example, "9" yields
 * OptOutReportEmailSent. No registry is filled here, so any lookup works only through reflection
 * over these public static fields.
 */
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class FlagType : TranslatableEnum
    {
        /// <summary>
        /// Can be set on each instance. Because the static instances are shared, a value set on one
        /// of them, such as FlagType.InvoiceExported, is seen by every user of that instance.
        /// </summary>
        public string CustomValue { get; set; }

        /// <summary>
        /// Number 0 uses the shared key "Undefined", the same key that
        /// CalculateArticleAvailabilityType and Contact translate.
        /// </summary>
        public static FlagType Undefined = new FlagType()
        {
            NumericValue = 0,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Undefined")
        };
        public static FlagType CashbackInformationExported = new FlagType()
        {
            NumericValue = 1,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CashbackInformationExported")
        };
        /// <summary>
        /// ExportValue is left unset on every flag, so a non-numeric value given to
        /// SetTranslatableEnumValue matches no flag, and the target property keeps its value.
        /// </summary>
        public static FlagType DeliveryNotificationSent = new FlagType()
        {
            NumericValue = 2,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DeliveryNotificationSent")
        };
        public static FlagType InvoiceExported = new FlagType()
        {
            NumericValue = 3,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("InvoiceExported")
        };
        /// <summary>
        /// The translation key here is "ServiceDeviceReveiced", not the field name, so the
        /// translation entry must use exactly that key.
        /// </summary>
        public static FlagType ServiceDeviceReveivedNotificationSent = new FlagType()
        {
            NumericValue = 4,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ServiceDeviceReveiced")
        };
        public static FlagType NECOrderInventorySalesExported = new FlagType()
        {
            NumericValue = 5,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NECOrderInventorySalesExported")
        };
        public static FlagType CancelledInvoiceExported = new FlagType()
        {
            NumericValue = 6,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CancelledInvoiceExported")
        };
        /// <summary>
        /// Translated with the key "AutomationEmailSent", which differs from the field name.
        /// </summary>
        public static FlagType AutomationCustomerEmailSent = new FlagType()
        {
            NumericValue = 7,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AutomationEmailSent")
        };
        public static FlagType AutomationOfferEmailSent = new FlagType()
        {
            NumericValue = 8,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AutomationOfferEmailSent")
        };
        public static FlagType OptOutReportEmailSent = new FlagType()
        {
            NumericValue = 9,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("OptOutReportEmailSent")
        };
        public static FlagType NewsletterExport = new FlagType()
        {
            NumericValue = 10,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NewsletterExport")
        };
        public static FlagType IsAutomatedServiceProcess = new FlagType()
        {
            NumericValue = 11,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("IsAutomatedServiceProcess")
        };
        public static FlagType OriginDeviceCheck = new FlagType()
        {
            NumericValue = 12,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("OriginDeviceCheck")
        };
        public static FlagType PersonChanged = new FlagType()
        {
            NumericValue = 13,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PersonChanged")
        };
        /// <summary>
        /// Lookups such as SetTranslatableEnumValue match on NumericValue, not on field order.
        /// Renumbering a flag therefore changes which flag an existing number maps to.
        /// </summary>
        public static FlagType SEPAExport = new FlagType()
        {
            NumericValue = 14,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SEPAExport")
        };
        public static FlagType ReminderEmailSent = new FlagType()
        {
            NumericValue = 15,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderEmailSent")
        };
        public static FlagType ReminderCreationEmailSent = new FlagType()
        {
            NumericValue = 16,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderCreationEmailSent")
        };
        public static FlagType ProcessReminderAutomationReturnDeliveryOverdue = new FlagType()
        {
            NumericValue = 17,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessReminderAutomationReturnDeliveryOverdue")
        };
        public static FlagType ProcessReminderAutomationOrderExpiring = new FlagType()
        {
            NumericValue = 18,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ProcessReminderAutomationOrderExpiring")
        };
        public static FlagType DatevPositionExported = new FlagType()
        {
            NumericValue = 19,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DatevPositionExported")
        };
        public static FlagType AddedSerialExported = new FlagType()
        {
            NumericValue = 20,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AddedSerialExported")
        };
        /// <summary>
        /// This is the highest number so far. A new flag needs an unused number, such as 22,
        /// because the first instance with a matching NumericValue wins.
        /// </summary>
        public static FlagType ExitedSerialExported = new FlagType()
        {
            NumericValue = 21,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ExitedSerialExported")
        };
    }
}
