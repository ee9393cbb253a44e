/*
 * Registers a PaymentPlanState lookup delegate with the current storable controller, then adds six
 * plan states to the inherited collection, from Unconfirmed through Completed.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPaymentPlanStateCollection : StaticTranslatableEnumCollection<PaymentPlanState>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PaymentPlanState), delegate (object numericValue)
            {
                // The cast unboxes the value, so only a boxed int reaches GetObject. Any other
                // boxed numeric type throws InvalidCastException first.
                return GetObject((int)numericValue);
            });

            RegisterObject(PaymentPlanState.Unconfirmed);
            RegisterObject(PaymentPlanState.Confirmed);
            RegisterObject(PaymentPlanState.Ongoing);
            RegisterObject(PaymentPlanState.Paused);
            RegisterObject(PaymentPlanState.Cancelled);
            RegisterObject(PaymentPlanState.Completed);
        }
    }
}
