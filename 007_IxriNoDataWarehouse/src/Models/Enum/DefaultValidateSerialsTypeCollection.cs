/*
 * At startup, registers a numeric-value lookup for ValidateSerialsType with the generic storable
 * controller and adds its three instances to the collection; the lookup unboxes its argument as
 * int.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultValidateSerialsTypeCollection : StaticTranslatableEnumCollection<ValidateSerialsType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ValidateSerialsType), (object numericValue) => GetObject((int)numericValue));

            RegisterObject(ValidateSerialsType.Deactivated);
            RegisterObject(ValidateSerialsType.WithinSameSummary);
            RegisterObject(ValidateSerialsType.OverAll);
        }
    }
}
