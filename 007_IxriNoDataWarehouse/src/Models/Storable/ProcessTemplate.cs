/*
 * Link row in processtemplates pairing an owner hashcode with a template hashcode, each set
 * through SetPropertyField. It holds no object reference to either side.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processtemplates")]
    public class ProcessTemplate : StorableBase
    {
        private string _ownerHashcode;
        private string _templateHashcode;

        [StorableProperty]
        public string OwnerHashcode
        {
            get => _ownerHashcode;
            set => SetPropertyField(ref _ownerHashcode, value);
        }
        [StorableProperty]
        public string TemplateHashcode
        {
            get => _templateHashcode;
            set => SetPropertyField(ref _templateHashcode, value);
        }
    }
}
