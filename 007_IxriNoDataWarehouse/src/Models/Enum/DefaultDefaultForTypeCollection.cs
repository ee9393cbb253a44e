/*
 * Lets stored numbers be resolved to DefaultForType values. Setup registers a get method for the
 * type with the generic storable controller, then passes each listed DefaultForType static to
 * RegisterObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="DefaultForType"/>.
    /// </summary>
    public class DefaultDefaultForTypeCollection : StaticTranslatableEnumCollection<DefaultForType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // The lookup is wired as in the other collections: the value is cast to int and
            // resolved through the inherited GetObject at call time.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(DefaultForType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(DefaultForType.Undefined);
            RegisterObject(DefaultForType.RentalProcess);
            RegisterObject(DefaultForType.SellingProcess);
            RegisterObject(DefaultForType.CharterProcess);
            RegisterObject(DefaultForType.PurchaseProcess);
            RegisterObject(DefaultForType.ServiceProcess);
            RegisterObject(DefaultForType.InstallationProcess);
            RegisterObject(DefaultForType.ManufacturingProcess);
            // Reminder is the ninth and last value registered.
            RegisterObject(DefaultForType.Reminder);
        }
    }
}
