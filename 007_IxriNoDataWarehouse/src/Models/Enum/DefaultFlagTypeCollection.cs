/*
 * Registers the FlagType values and hooks them into numeric lookup. Setup first registers a get
 * method for FlagType with the current data collection's generic storable controller. It then adds
 * each listed flag to the inherited collection through RegisterObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="FlagType"/>.
    /// </summary>
    public class DefaultFlagTypeCollection : StaticTranslatableEnumCollection<FlagType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // A numericValue passed by the controller is cast to int and handed to GetObject. The
            // lambda runs only when called, so it sees every flag registered below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(FlagType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(FlagType.Undefined);
            RegisterObject(FlagType.CashbackInformationExported);
            RegisterObject(FlagType.DeliveryNotificationSent);
            RegisterObject(FlagType.InvoiceExported);
            RegisterObject(FlagType.ServiceDeviceReveivedNotificationSent);
            RegisterObject(FlagType.NECOrderInventorySalesExported);
            RegisterObject(FlagType.CancelledInvoiceExported);
            RegisterObject(FlagType.AutomationCustomerEmailSent);
            RegisterObject(FlagType.AutomationOfferEmailSent);
            RegisterObject(FlagType.OptOutReportEmailSent);
            RegisterObject(FlagType.NewsletterExport);
            RegisterObject(FlagType.IsAutomatedServiceProcess);
            RegisterObject(FlagType.OriginDeviceCheck);
            RegisterObject(FlagType.PersonChanged);
            RegisterObject(FlagType.SEPAExport);
            RegisterObject(FlagType.ReminderEmailSent);
            RegisterObject(FlagType.ReminderCreationEmailSent);
            RegisterObject(FlagType.ProcessReminderAutomationReturnDeliveryOverdue);
            RegisterObject(FlagType.ProcessReminderAutomationOrderExpiring);
            RegisterObject(FlagType.DatevPositionExported);
            RegisterObject(FlagType.AddedSerialExported);
            // ExitedSerialExported is the last of 22 flags registered here, counting Undefined,
            // with no flag named twice. A FlagType static added elsewhere needs its own call in
            // this list to be registered.
            RegisterObject(FlagType.ExitedSerialExported);
        }
    }
}
