/*
 * Registers BookEntryType's getter with the storable controller, casting to int for GetObject,
 * then registers the Debtor and Creditor instances.
 */
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultBookEntryTypeCollection : StaticTranslatableEnumCollection<BookEntryType>
  {
    public static void Setup()
    {
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(BookEntryType), (numericValue) => GetObject((int)numericValue));

      RegisterObject(BookEntryType.Debtor);
      RegisterObject(BookEntryType.Creditor);
    }

  }
}
