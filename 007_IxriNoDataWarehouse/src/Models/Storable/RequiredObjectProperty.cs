/*
 * Storable entry in sys_requiredobjectproperties pairing an ObjectProperty with an IsRequired
 * flag. TmpRequired is a plain auto-property beside them, with no StorableProperty attribute and
 * no SetPropertyField call.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "sys_requiredobjectproperties")]
    public class RequiredObjectProperty : Generator.StorableBase
    {
        private ObjectProperty _objectProperty;
        private bool _isRequired;

        [StorableProperty]
        public ObjectProperty ObjectProperty
        {
            get { return _objectProperty; }
            set { SetPropertyField(ref _objectProperty, value, "ObjectProperty"); }
        }
        [StorableProperty]
        public bool IsRequired
        {
            get { return _isRequired; }
            set { SetPropertyField(ref _isRequired, value, "IsRequired"); }
        }

        public bool TmpRequired { get; set; }
    }
}
