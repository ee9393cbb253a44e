/*
 * Maps a row of the scancodes table that ties a scanned code string to an owner, identified by the
 * pair OwnerType and OwnerHashcode. Each property is a storable column written through
 * SetPropertyField, and the field _scanCode is exposed as the Code column.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "scancodes")]
    public class ScanCode : TransferStorableBase
    {
        private string _scanCode;
        [StorableProperty]
        public string Code
        {
            get { return _scanCode; }
            set { SetPropertyField(ref _scanCode, value); }
        }

        private OwnerType _ownerType;
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get { return _ownerType; }
            set { SetPropertyField(ref _ownerType, value); }
        }

        private string _ownerHashcode;
        [StorableProperty]
        public string OwnerHashcode
        {
            get { return _ownerHashcode; }
            set { SetPropertyField(ref _ownerHashcode, value); }
        }
    }
}
