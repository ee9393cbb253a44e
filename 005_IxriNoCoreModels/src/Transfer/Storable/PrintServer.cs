/*
 * Holds one storable print server entry for the "printserver" table, linking a printer name, owner
 * type and template hashcode. Every property keeps a private field that is written only through
 * the inherited SetPropertyField.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "printserver")]
    public class PrintServer : TransferStorableBase
    {
        private string _name;
        [StorableProperty]
        public string Name { get => _name; set=> SetPropertyField(ref _name, value); }
        private OwnerType _ownerType;
        /// <summary>
        /// OwnerType is the only property here given an explicit column name, and that name matches
        /// the property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType { get => _ownerType; set=> SetPropertyField(ref _ownerType, value); }

        private string _templateHashcode;
        [StorableProperty]
        public string TemplateHashcode
        {
            get => _templateHashcode; set=> SetPropertyField(ref _templateHashcode, value);
        }

        private bool _visibleForAll;
        [StorableProperty]
        public bool VisibleForAll { get => _visibleForAll; set=> SetPropertyField(ref _visibleForAll, value); }
        private string _printerName;
        [StorableProperty]
        public string PrinterName { get => _printerName; set=> SetPropertyField(ref _printerName, value); }
    }
}
