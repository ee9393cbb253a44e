/*
 * Fills the PositionType collection from code. Setup registers a delegate with the current
 * storable controller that unboxes an int and resolves it through the inherited GetObject. It then
 * passes each listed position type to the inherited RegisterObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPositionTypeCollection : StaticTranslatableEnumCollection<PositionType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PositionType), delegate (object numericValue)
            {
                // The unboxing cast accepts only a boxed int. A boxed long throws
                // InvalidCastException and a null value throws NullReferenceException, both before
                // GetObject runs.
                return GetObject((int)numericValue);
            });

            RegisterObject(PositionType.Article);
            RegisterObject(PositionType.Text);
            RegisterObject(PositionType.SubTotal);
            RegisterObject(PositionType.Wrap);
            RegisterObject(PositionType.SupplyArticle);
            RegisterObject(PositionType.Fee);
            RegisterObject(PositionType.Line);
            RegisterObject(PositionType.ProjectFee);
            RegisterObject(PositionType.DownPayment);
            RegisterObject(PositionType.LatePaymentInterest);
            RegisterObject(PositionType.DroppedArticle);
            RegisterObject(PositionType.Insurance);
            RegisterObject(PositionType.Service);
            RegisterObject(PositionType.Discount);
            RegisterObject(PositionType.FeePrePayment);
            RegisterObject(PositionType.ReceivedArticle);
            RegisterObject(PositionType.CaseArticle);
            // DeviceMovementRental closes the list of 18 calls that starts with Article. Any
            // PositionType member missing from the list gets no registration here.
            RegisterObject(PositionType.DeviceMovementRental);
        }
    }

}
