/*
 * Registers ProcessProjectTrafficLightStatus for numeric lookup through the storable controller,
 * then adds five members, Undefined, Green, Yellow, Red and Anarchy, to the translatable enum
 * collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessProjectTrafficLightStatusCollection : StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>
    {
        public static void Setup()
        {
            // The registered delegate takes its argument as object and returns whatever GetObject
            // yields for the unboxed int.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessProjectTrafficLightStatus), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>.GetObject((int)numericValue);
            });
            #region [Setup Enum For ProcessProjectTrafficLightStatus]

            // The region only groups lines in the editor and has no effect on the order or
            // behaviour of these registrations.
            StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>.RegisterObject(ProcessProjectTrafficLightStatus.Undefined);
            StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>.RegisterObject(ProcessProjectTrafficLightStatus.Green);
            StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>.RegisterObject(ProcessProjectTrafficLightStatus.Yellow);
            StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>.RegisterObject(ProcessProjectTrafficLightStatus.Red);
            StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>.RegisterObject(ProcessProjectTrafficLightStatus.Anarchy);


            #endregion
        }
    }
}
