/*
 * Stores a scan code string attached to an owner, given by owner type and owner hashcode, in the
 * "scancodes" table. Instances sort and display by their code text.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "scancodes")]
    public class ScanCode : StorableBase, IComparable
    {
        #region Properties

        private string _scanCode;

        [StorableProperty]
        public string Code
        {
            get => _scanCode;
            set => SetPropertyField(ref _scanCode, value);
        }

        private OwnerType _ownerType;

        /// <summary>
        /// The enum is stored in a column named explicitly "OwnerType".
        /// </summary>
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get => _ownerType;
            set => SetPropertyField(ref _ownerType, value);
        }

        /// <summary>
        /// A plain hashcode string. Together with OwnerType it identifies which record the code
        /// belongs to.
        /// </summary>
        private string _ownerHashcode;

        [StorableProperty]
        public string OwnerHashcode
        {
            get => _ownerHashcode;
            set => SetPropertyField(ref _ownerHashcode, value);
        }

        #endregion

        #region Methods


        #endregion


        public override string ToString()
        {
            return Code;
        }

        /// <summary>
        /// Compares the code text of both sides with a culture-sensitive string comparison. A null
        /// obj or null code sorts first: code "A" against null gives 1, and two null codes give 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(this.ToString(), obj?.ToString());
        }
    }
}
