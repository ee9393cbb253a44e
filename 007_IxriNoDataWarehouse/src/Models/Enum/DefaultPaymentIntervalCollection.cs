/*
 * Gives the current data collection's generic storable controller a lookup delegate for
 * PaymentInterval, then registers eight PaymentInterval members in the inherited static
 * collection, starting with Deactivated.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPaymentIntervalCollection : StaticTranslatableEnumCollection<PaymentInterval>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PaymentInterval), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // The calls run in the order written, so Weekly and BiWeekly are registered after
            // Yearly, not next to Monthly.
            RegisterObject(PaymentInterval.Deactivated);
            RegisterObject(PaymentInterval.Monthly);
            RegisterObject(PaymentInterval.BiMonthly);
            RegisterObject(PaymentInterval.Quarterly);
            RegisterObject(PaymentInterval.HalfYearly);
            RegisterObject(PaymentInterval.Yearly);
            RegisterObject(PaymentInterval.Weekly);
            RegisterObject(PaymentInterval.BiWeekly);
        }
    }


}
