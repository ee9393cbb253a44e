/*
 * Registers a lookup that maps a stored int to its WorkingDayType through GetObject, then adds the
 * six working-day types to the collection; DataCollection.CurrentInstance must exist when Setup is
 * called.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultWorkingDayTypeCollection : StaticTranslatableEnumCollection<WorkingDayType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(WorkingDayType), (object numericValue) => GetObject((int)numericValue));

            RegisterObject(WorkingDayType.Charged);
            RegisterObject(WorkingDayType.Uncharged);
            RegisterObject(WorkingDayType.Undefined);
            RegisterObject(WorkingDayType.Picking);
            RegisterObject(WorkingDayType.Shipping);
            RegisterObject(WorkingDayType.Configurable);
        }
    }
}
