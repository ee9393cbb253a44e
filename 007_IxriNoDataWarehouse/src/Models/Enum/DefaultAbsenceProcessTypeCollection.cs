/*
 * Registers the AbsenceProcessType values in two steps. It first gives the generic storable
 * controller a getter that casts a numeric value to int for GetObject, then registers the thirteen
 * shared instances.
 */
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Enum
{
  public class DefaultAbsenceProcessTypeCollection : StaticTranslatableEnumCollection<AbsenceProcessType>
  {
    public static void Setup()
    {
      // The lambda runs only when the controller calls it, so it also sees the objects registered
      // after this line.
      DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(AbsenceProcessType), (numericValue) => GetObject((int)numericValue));

      RegisterObject(AbsenceProcessType.Undefined);
      RegisterObject(AbsenceProcessType.Office);
      RegisterObject(AbsenceProcessType.Warehouse);
      RegisterObject(AbsenceProcessType.Appointment);
      RegisterObject(AbsenceProcessType.Education);
      RegisterObject(AbsenceProcessType.Vacation);
      RegisterObject(AbsenceProcessType.Balancing);
      RegisterObject(AbsenceProcessType.Disease);
      RegisterObject(AbsenceProcessType.ShortTimeWork);
      RegisterObject(AbsenceProcessType.Workshop);
      RegisterObject(AbsenceProcessType.Delivery);
      RegisterObject(AbsenceProcessType.Collection);
      RegisterObject(AbsenceProcessType.Blocked);
    }
  }
}
