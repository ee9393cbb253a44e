namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="ForceEInvoiceSetting"/>.
    /// </summary>
    public class DefaultForceEInvoiceSettingCollection : StaticTranslatableEnumCollection<ForceEInvoiceSetting>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // E-invoice settings are read back by casting the stored number to int and looking it
            // up here.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ForceEInvoiceSetting), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(ForceEInvoiceSetting.None);
            // Both is registered as a member of its own, so the combination resolves as a single
            // registered value.
            RegisterObject(ForceEInvoiceSetting.ZUGFeRD);
            RegisterObject(ForceEInvoiceSetting.XInvoice);
            RegisterObject(ForceEInvoiceSetting.Both);
        }
    }
}
