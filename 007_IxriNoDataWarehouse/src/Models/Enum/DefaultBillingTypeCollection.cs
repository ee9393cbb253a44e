/*
 * Registers BillingType's getter with the storable controller, which casts the numeric value to
 * int for GetObject, then registers its three instances.
 */
using IxriNo.DataWarehouse.Controller;
using System.Windows.Markup;

namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultBillingTypeCollection : StaticTranslatableEnumCollection<BillingType>
  {
    public static void Setup()
    {
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(BillingType), (numericValue) => GetObject((int)numericValue));

      RegisterObject(BillingType.Normal);
      RegisterObject(BillingType.FlatRate);
      RegisterObject(BillingType.Free);
    }

  }
}
