/*
 * Stores a time table category in "timetablecategories": name, required flag, color code string,
 * sort order and ProductionType. Clone copies these five values one by one into an instance the
 * caller supplies. ToString shows Name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "timetablecategories")]
    public class TimeTableCategory : StorableBase
    {
        #region Prop
        private string _name;
        [StorableProperty()]
        public string Name
        { get => _name; set => SetPropertyField(ref _name, value); }


        private bool _isRequired;
        [StorableProperty()]
        public bool IsRequired
        { get => _isRequired; set => SetPropertyField(ref _isRequired, value); }


        private string _colorCode;
        [StorableProperty()]
        public string ColorCode
        { get => _colorCode; set => SetPropertyField(ref _colorCode, value); }

        private int _sortOrder;
        [StorableProperty()]
        public int SortOrder
        { get => _sortOrder; set => SetPropertyField(ref _sortOrder, value); }

        private ProductionType _productionType;
        [StorableProperty()]
        public ProductionType ProductionType
        { get => _productionType; set => SetPropertyField(ref _productionType, value); }

        #endregion Prop
        #region Controller

        /// <summary>
        /// Copies only the five listed properties. Hashcode and base fields are left untouched, and
        /// a property added later must be added here to be cloned.
        /// </summary>
        public void Clone(ref TimeTableCategory clonedTimeTableCategory)
        {
            clonedTimeTableCategory.SortOrder = SortOrder;
            clonedTimeTableCategory.Name = Name;
            clonedTimeTableCategory.IsRequired = IsRequired;
            clonedTimeTableCategory.ColorCode = ColorCode;
            clonedTimeTableCategory.ProductionType = this.ProductionType;
        }
        #endregion Controller
        #region Default

       

        public override string ToString()
        {
            return Name;
        }


        #endregion Default
    }
}
