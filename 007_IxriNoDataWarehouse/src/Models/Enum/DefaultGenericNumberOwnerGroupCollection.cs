/*
 * Registers the GenericNumberOwnerGroup values so that stored numbers can be turned back into
 * group objects. Setup works in two steps. First it registers, with the generic storable
 * controller of DataCollection.CurrentInstance, a get method keyed by the GenericNumberOwnerGroup
 * type. Then it passes each listed group static to the inherited RegisterObject, starting with
 * Undefined.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="GenericNumberOwnerGroup"/>.
    /// </summary>
    public class DefaultGenericNumberOwnerGroupCollection : StaticTranslatableEnumCollection<GenericNumberOwnerGroup>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // The key is cast to int before GetObject runs, so a stored value of 12 is looked up
            // as the int 12. The lookup itself runs later, whenever the controller calls it, not
            // during Setup.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(GenericNumberOwnerGroup), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(GenericNumberOwnerGroup.Undefined);
            RegisterObject(GenericNumberOwnerGroup.Article);
            RegisterObject(GenericNumberOwnerGroup.Confirmation);
            RegisterObject(GenericNumberOwnerGroup.Customer);
            RegisterObject(GenericNumberOwnerGroup.Delivery);
            RegisterObject(GenericNumberOwnerGroup.Employee);
            RegisterObject(GenericNumberOwnerGroup.Inquiry);
            RegisterObject(GenericNumberOwnerGroup.Invoice);
            RegisterObject(GenericNumberOwnerGroup.IncomingInvoice);
            RegisterObject(GenericNumberOwnerGroup.Letter);
            RegisterObject(GenericNumberOwnerGroup.Offer);
            RegisterObject(GenericNumberOwnerGroup.Order);
            RegisterObject(GenericNumberOwnerGroup.ProformaInvoice);
            RegisterObject(GenericNumberOwnerGroup.Reminder);
            RegisterObject(GenericNumberOwnerGroup.Return);
            RegisterObject(GenericNumberOwnerGroup.Supplier);
            RegisterObject(GenericNumberOwnerGroup.Transport);
            // Groups are registered one RegisterObject call each. Project, and the groups that
            // follow it down to IncomingInquiry, go through the same call as the earlier ones.
            RegisterObject(GenericNumberOwnerGroup.Project);
            RegisterObject(GenericNumberOwnerGroup.ReceiptNote);
            RegisterObject(GenericNumberOwnerGroup.DeviceCheckProtocol);
            RegisterObject(GenericNumberOwnerGroup.Language);
            RegisterObject(GenericNumberOwnerGroup.TransportProcess);
            RegisterObject(GenericNumberOwnerGroup.TransportShipment);
            RegisterObject(GenericNumberOwnerGroup.TransportPackage);
            RegisterObject(GenericNumberOwnerGroup.CashBook);
            RegisterObject(GenericNumberOwnerGroup.AbsenceReservation);
            RegisterObject(GenericNumberOwnerGroup.AbsenceBooking);
            RegisterObject(GenericNumberOwnerGroup.PersonAccountNumber);
            RegisterObject(GenericNumberOwnerGroup.ProcurementList);
            RegisterObject(GenericNumberOwnerGroup.DispatchList);
            RegisterObject(GenericNumberOwnerGroup.ProcessProject);
            RegisterObject(GenericNumberOwnerGroup.ProcessVariationTemplate);
            RegisterObject(GenericNumberOwnerGroup.ArticleLocationProtocol);
            // IncomingInquiry is the last of 34 groups registered, counting Undefined, with no
            // group named twice. A new GenericNumberOwnerGroup static is not registered by Setup
            // until a call for it is added to this list.
            RegisterObject(GenericNumberOwnerGroup.IncomingInquiry);
        }
    }
}
