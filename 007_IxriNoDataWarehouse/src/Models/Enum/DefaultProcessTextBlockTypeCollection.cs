/*
 * Registers ProcessTextBlockType for numeric lookup through the storable controller, then adds
 * four members, Undefined, PreText, PostText and EmailText, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessTextBlockTypeCollection : StaticTranslatableEnumCollection<ProcessTextBlockType>
    {
        public static void Setup()
        {
            // The lookup is installed before the members are registered, and creating the delegate
            // does not run its body.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessTextBlockType), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProcessTextBlockType>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProcessTextBlockType>.RegisterObject(ProcessTextBlockType.Undefined);
            StaticTranslatableEnumCollection<ProcessTextBlockType>.RegisterObject(ProcessTextBlockType.PreText);
            StaticTranslatableEnumCollection<ProcessTextBlockType>.RegisterObject(ProcessTextBlockType.PostText);
            StaticTranslatableEnumCollection<ProcessTextBlockType>.RegisterObject(ProcessTextBlockType.EmailText);
        }
    }
}
