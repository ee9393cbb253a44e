/*
 * Makes the three working-days usage variations resolvable by numeric value: Setup registers an
 * int-unboxing lookup with the generic storable controller and adds each variation to this
 * collection.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultWorkingDaysUsageVariationCollection : StaticTranslatableEnumCollection<WorkingDaysUsageVariation>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(WorkingDaysUsageVariation), (object numericValue) => GetObject((int)numericValue));

            RegisterObject(WorkingDaysUsageVariation.UseOwnWorkingDays);
            RegisterObject(WorkingDaysUsageVariation.UseProcessWorkingDays);
            RegisterObject(WorkingDaysUsageVariation.UsePositionSubGroupWorkingDays);
        }
    }
}
