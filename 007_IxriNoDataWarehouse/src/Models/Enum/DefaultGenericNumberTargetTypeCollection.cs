/*
 * Builds the static collection of GenericNumberTargetType values and lets the
 * GenericStorableController turn stored numbers back into them. Setup first gives the controller a
 * lookup delegate for the GenericNumberTargetType type, then adds each listed value through the
 * inherited RegisterObject. At that point the delegate is only stored, not run. If the controller
 * calls it only after Setup returns, every value below is registered before the first lookup.
 * Setup reads DataCollection.CurrentInstance, so that instance must exist before Setup is called.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultGenericNumberTargetTypeCollection : StaticTranslatableEnumCollection<GenericNumberTargetType>
    {
        public static void Setup()
        {
            // The registration is keyed by typeof(GenericNumberTargetType). The two other
            // collections in this folder register their own enum types through the same call, so
            // each type gets its own delegate.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(
                typeof(GenericNumberTargetType), delegate(object numericValue)
                {
                    // On an object, (int) is an unboxing conversion. numericValue must be a boxed
                    // int or a boxed enum whose underlying type is int. A boxed long such as 5L
                    // throws InvalidCastException, and null throws NullReferenceException. The
                    // delegate itself catches neither.
                    return GetObject((int) numericValue);
                });

            // Undefined goes through the same RegisterObject call as the document kinds, so it
            // sits in this collection alongside them rather than being left out as a placeholder.
            RegisterObject(GenericNumberTargetType.Undefined);

            // Setup adds only the members named in these calls. A new GenericNumberTargetType
            // member needs its own RegisterObject line here to be part of this collection. This
            // first block covers article kinds, rental and selling documents, and customer,
            // employee, supplier and transport numbers.
            RegisterObject(GenericNumberTargetType.RentalArticle);
            RegisterObject(GenericNumberTargetType.SellingArticle);
            RegisterObject(GenericNumberTargetType.CrewArticle);
            RegisterObject(GenericNumberTargetType.TransportArticle);
            RegisterObject(GenericNumberTargetType.ConsumableArticle);
            RegisterObject(GenericNumberTargetType.InventoryArticle);
            RegisterObject(GenericNumberTargetType.RentalConfirmation);
            RegisterObject(GenericNumberTargetType.SellingConfirmation);
            RegisterObject(GenericNumberTargetType.RentalCreditNote);
            RegisterObject(GenericNumberTargetType.RentalCancelledCreditNote);
            RegisterObject(GenericNumberTargetType.SellingCreditNote);
            RegisterObject(GenericNumberTargetType.SellingCancelledCreditNote);
            RegisterObject(GenericNumberTargetType.CustomerNumber);
            RegisterObject(GenericNumberTargetType.RentalDelivery);
            RegisterObject(GenericNumberTargetType.SellingDelivery);
            RegisterObject(GenericNumberTargetType.EmployeeNumber);
            RegisterObject(GenericNumberTargetType.PurchaseInquiry);
            RegisterObject(GenericNumberTargetType.RentingInquiry);
            RegisterObject(GenericNumberTargetType.RentalInvoice);
            RegisterObject(GenericNumberTargetType.RentalCancelledInvoice);
            RegisterObject(GenericNumberTargetType.SellingInvoice);
            RegisterObject(GenericNumberTargetType.SellingCancelledInvoice);
            RegisterObject(GenericNumberTargetType.Letter);
            RegisterObject(GenericNumberTargetType.RentalOffer);
            RegisterObject(GenericNumberTargetType.SellingOffer);
            RegisterObject(GenericNumberTargetType.PurchaseOrder);
            RegisterObject(GenericNumberTargetType.RentingOrder);
            RegisterObject(GenericNumberTargetType.RentalProformaInvoice);
            RegisterObject(GenericNumberTargetType.SellingProformaInvoice);
            RegisterObject(GenericNumberTargetType.RentalReLi);
            RegisterObject(GenericNumberTargetType.SellingReLi);
            RegisterObject(GenericNumberTargetType.RentalReminder);
            RegisterObject(GenericNumberTargetType.SellingReminder);
            RegisterObject(GenericNumberTargetType.RentingReturn);
            RegisterObject(GenericNumberTargetType.PurchaseReturn);
            RegisterObject(GenericNumberTargetType.SupplierNumber);
            RegisterObject(GenericNumberTargetType.TransportNumber);
            RegisterObject(GenericNumberTargetType.Project);
            RegisterObject(GenericNumberTargetType.PurchaseReceiptNote);
            RegisterObject(GenericNumberTargetType.RentingReceiptNote);
            RegisterObject(GenericNumberTargetType.SellingReceiptNote);
            RegisterObject(GenericNumberTargetType.RentalReceiptNote);

            // The service block repeats the document kinds of the rental and selling lines above.
            // It adds ServiceInquiry, ServiceOrder and ServiceReturnDelivery alongside them.
            RegisterObject(GenericNumberTargetType.ServiceArticle);
            RegisterObject(GenericNumberTargetType.ServiceConfirmation);
            RegisterObject(GenericNumberTargetType.ServiceCreditNote);
            RegisterObject(GenericNumberTargetType.ServiceCancelledCreditNote);
            RegisterObject(GenericNumberTargetType.ServiceDeliveryNote);
            RegisterObject(GenericNumberTargetType.ServiceInvoice);
            RegisterObject(GenericNumberTargetType.ServiceCancelledInvoice);
            RegisterObject(GenericNumberTargetType.ServiceOffer);
            RegisterObject(GenericNumberTargetType.ServiceProformaInvoice);
            RegisterObject(GenericNumberTargetType.ServiceReLi);
            RegisterObject(GenericNumberTargetType.ServiceReminder);
            RegisterObject(GenericNumberTargetType.ServiceReceiptNote);
            RegisterObject(GenericNumberTargetType.ServiceInquiry);
            RegisterObject(GenericNumberTargetType.ServiceOrder);
            RegisterObject(GenericNumberTargetType.ServiceReturnDelivery);

            // These three members stand apart from the document groups and are registered together
            // between the service and transport blocks.
            RegisterObject(GenericNumberTargetType.StocklessArticle);
            RegisterObject(GenericNumberTargetType.DeviceCheckProtocol);
            RegisterObject(GenericNumberTargetType.UILanguage);

            // The transport process, shipment and package kinds are registered here, separately
            // from TransportArticle and TransportNumber in the first block.
            RegisterObject(GenericNumberTargetType.TransportProcess);
            RegisterObject(GenericNumberTargetType.TransportShipment);
            RegisterObject(GenericNumberTargetType.TransportPackage);
            RegisterObject(GenericNumberTargetType.CashBook);

            RegisterObject(GenericNumberTargetType.AbsenceReservation);
            RegisterObject(GenericNumberTargetType.AbsenceBooking);

            // Installation gets nine document kinds here. Its cancelled invoice and cancelled
            // credit note are registered further down, next to DebtorNumber, so changes to this
            // group may touch both places.
            RegisterObject(GenericNumberTargetType.InstallationOffer);
            RegisterObject(GenericNumberTargetType.InstallationConfirmation);
            RegisterObject(GenericNumberTargetType.InstallationProformaInvoice);
            RegisterObject(GenericNumberTargetType.InstallationDelivery);
            RegisterObject(GenericNumberTargetType.InstallationInvoice);
            RegisterObject(GenericNumberTargetType.InstallationReLi);
            RegisterObject(GenericNumberTargetType.InstallationReminder);
            RegisterObject(GenericNumberTargetType.InstallationCreditNote);
            RegisterObject(GenericNumberTargetType.InstallationReceiptNote);

            // Manufacturing mirrors the nine installation kinds above. Its cancelled invoice and
            // cancelled credit note also appear only further down, beside the installation ones.
            RegisterObject(GenericNumberTargetType.ManufacturingOffer);
            RegisterObject(GenericNumberTargetType.ManufacturingConfirmation);
            RegisterObject(GenericNumberTargetType.ManufacturingProformaInvoice);
            RegisterObject(GenericNumberTargetType.ManufacturingDelivery);
            RegisterObject(GenericNumberTargetType.ManufacturingInvoice);
            RegisterObject(GenericNumberTargetType.ManufacturingReLi);
            RegisterObject(GenericNumberTargetType.ManufacturingReminder);
            RegisterObject(GenericNumberTargetType.ManufacturingCreditNote);
            RegisterObject(GenericNumberTargetType.ManufacturingReceiptNote);


            // Incoming documents exist here for Purchase, Renting and Service only. Each gets four
            // entries: invoice, cancelled invoice, credit note and cancelled credit note.
            // Installation and Manufacturing have no incoming kinds in this list.
            RegisterObject(GenericNumberTargetType.PurchaseIncomingInvoice);
            RegisterObject(GenericNumberTargetType.PurchaseCancelledIncomingInvoice);
            RegisterObject(GenericNumberTargetType.PurchaseIncomingCreditNote);
            RegisterObject(GenericNumberTargetType.PurchaseCancelledIncomingCreditNote);
            RegisterObject(GenericNumberTargetType.RentingIncomingInvoice);
            RegisterObject(GenericNumberTargetType.RentingCancelledIncomingInvoice);
            RegisterObject(GenericNumberTargetType.RentingIncomingCreditNote);
            RegisterObject(GenericNumberTargetType.RentingCancelledIncomingCreditNote);
            RegisterObject(GenericNumberTargetType.ServiceIncomingInvoice);
            RegisterObject(GenericNumberTargetType.ServiceCancelledIncomingInvoice);
            RegisterObject(GenericNumberTargetType.ServiceIncomingCreditNote);
            RegisterObject(GenericNumberTargetType.ServiceCancelledIncomingCreditNote);

            // This mixed block holds the debtor and creditor numbers and the remaining
            // installation and manufacturing cancellations. It also holds the dispatch and
            // procurement lists, the process project and the three template kinds.
            RegisterObject(GenericNumberTargetType.DebtorNumber);
            RegisterObject(GenericNumberTargetType.CreditorNumber);
            RegisterObject(GenericNumberTargetType.InstallationCancelledInvoice);
            RegisterObject(GenericNumberTargetType.InstallationCancelledCreditNote);
            RegisterObject(GenericNumberTargetType.ManufacturingCancelledInvoice);
            RegisterObject(GenericNumberTargetType.ManufacturingCancelledCreditNote);
            RegisterObject(GenericNumberTargetType.DispatchList);
            RegisterObject(GenericNumberTargetType.ProcurementList);
            RegisterObject(GenericNumberTargetType.ProcessProject);
            RegisterObject(GenericNumberTargetType.RentalTemplate);
            RegisterObject(GenericNumberTargetType.InstallationTemplate);
            RegisterObject(GenericNumberTargetType.ManufacturingTemplate);

            // ArticleLocationProtocol and IncomingInquiry are registered last, each on its own,
            // after all grouped blocks.
            RegisterObject(GenericNumberTargetType.ArticleLocationProtocol);

            RegisterObject(GenericNumberTargetType.IncomingInquiry);

        }
    }
}
