namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Which electronic invoice is always attached to outgoing invoices. The numbers work as flags:
    /// Both is ZUGFeRD and XInvoice together.
    /// </summary>
    public class ForceEInvoiceSetting : TranslatableEnum
    {
        public static ForceEInvoiceSetting None = new ForceEInvoiceSetting() { NumericValue = 0, TranslationKey = "ForceEInvoiceSettingNone" };
        public static ForceEInvoiceSetting ZUGFeRD = new ForceEInvoiceSetting() { NumericValue = 1, TranslationKey = "ForceEInvoiceSettingZUGFeRD" };
        public static ForceEInvoiceSetting XInvoice = new ForceEInvoiceSetting() { NumericValue = 2, TranslationKey = "ForceEInvoiceSettingXInvoice" };
        public static ForceEInvoiceSetting Both = new ForceEInvoiceSetting() { NumericValue = 3, TranslationKey = "ForceEInvoiceSettingBoth" };
    }
}
