/*
 * Describes a production type: a name, a linked ProjectFeeScale and TimeTableTemplate, and a
 * discount for flat rates. It is mapped to the productiontypes table through StorableClass and
 * StorableProperty attributes. Each setter routes through SetPropertyField from StorableBase. The
 * three date and deletion properties are redeclared so that their attributes can name the
 * DateCreated, DateChanged and Deleted columns given on the class.
 */
using IxriNo.Core.Models;
using IxriNo.Core.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Windows;
using Newtonsoft.Json;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "productiontypes", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class ProductionType : StorableBase
    {
        private string _name ;

        [StorableProperty]
        public string Name
        {
            get => _name; 
            set => SetPropertyField(ref _name, value, "Name");
        }

        
        private ProjectFeeScale _projectFeeScale ;
        /// <summary>
        /// The whole ProjectFeeScale object is marked storable; how it is written is left to the
        /// StorableBase machinery.
        /// </summary>
        [StorableProperty]
        public ProjectFeeScale ProjectFeeScale
        {
            get => _projectFeeScale; 
            set => SetPropertyField(ref _projectFeeScale, value, "ProjectFeeScale");
        }

        
        private TimeTableTemplate _timeTableTemplate ;
        [StorableProperty]
        public TimeTableTemplate TimeTableTemplate
        {
            get => _timeTableTemplate; 
            set => SetPropertyField(ref _timeTableTemplate, value, "TimeTableTemplate");
        }

        
        private decimal _discountForFlatRates ;
        [StorableProperty]
        public decimal DiscountForFlatRates  {
            get => _discountForFlatRates; 
            set => SetPropertyField(ref _discountForFlatRates, value, "DiscountForFlatRates");
        }



        /// <summary>
        /// The new keyword only hides the base property so that it can carry the column override;
        /// get and set still use base.Created, so both views share one value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        public void Clone(ref ProductionType refProductionType)
        {
            // Copies Name, the same ProjectFeeScale and TimeTableTemplate instances, and
            // DiscountForFlatRates into a target the caller has created. Hashcode and dates are
            // left unchanged.
            refProductionType.Name = Name;
            refProductionType.ProjectFeeScale = ProjectFeeScale;
            refProductionType.TimeTableTemplate = TimeTableTemplate;
            refProductionType.DiscountForFlatRates = DiscountForFlatRates; 
        }

        /// <summary>
        /// Returns Name unchanged, which is null for an instance whose name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
