/*
 * A sub-group stored in subgrouptemplatesubgroups that belongs to a template through
 * SubGroupTemplateHashcode. It can copy its settings into another template sub-group or into a
 * PositionSubGroup. Both Clone overloads copy the same seven display and order settings plus the
 * parent hashcode. Neither copies SubGroupTemplateHashcode or the object's own Hashcode, so the
 * target keeps its own template link and identity.
 */
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "subgrouptemplatesubgroups")]
    public class SubGroupTemplateSubGroup : TypedSubGroupBase<SubGroupTemplateSubGroup>
    {
        string _subGroupTemplateHashcode;

        [StorableProperty]
        public string SubGroupTemplateHashcode
        {
            get
            {
                return _subGroupTemplateHashcode;
            }

            set
            {
                SetPropertyField(ref _subGroupTemplateHashcode, value, "SubGroupTemplateHashcode");
            }
        }

        /// <summary>
        /// The target must be an existing, non-null instance; the method fills it in place and
        /// returns nothing.
        /// </summary>
        public void Clone(SubGroupTemplateSubGroup clonedPositionSubGroup)
        {
            clonedPositionSubGroup.Name = Name;
            clonedPositionSubGroup.ShortDescription = ShortDescription;
            clonedPositionSubGroup.Order = Order;
            clonedPositionSubGroup.IsHidden = IsHidden;
            clonedPositionSubGroup.HideInTimeTracking = HideInTimeTracking;
            clonedPositionSubGroup.HideInEmploymentOverview = HideInEmploymentOverview;
            clonedPositionSubGroup.SummarizeInDeploymentCustomerExport = SummarizeInDeploymentCustomerExport;

            // The parent reference is assigned before the hashcode, so a parent known only by its
            // hashcode keeps it.
            clonedPositionSubGroup.ParentPositionSubGroup = this.ParentPositionSubGroup;
            clonedPositionSubGroup.ParentPositionSubGroupHashcode = this.ParentPositionSubGroupHashcode;
        }

        /// <summary>
        /// Carries over only the parent's hashcode here, not a parent object.
        /// </summary>
        public void Clone(PositionSubGroup clonedPositionSubGroup)
        {
            clonedPositionSubGroup.Name = Name;
            clonedPositionSubGroup.ShortDescription = ShortDescription;
            clonedPositionSubGroup.Order = Order;
            clonedPositionSubGroup.IsHidden = IsHidden;
            clonedPositionSubGroup.HideInTimeTracking = HideInTimeTracking;
            clonedPositionSubGroup.HideInEmploymentOverview = HideInEmploymentOverview;
            clonedPositionSubGroup.SummarizeInDeploymentCustomerExport = SummarizeInDeploymentCustomerExport;

            clonedPositionSubGroup.ParentPositionSubGroupHashcode = this.ParentPositionSubGroupHashcode;
        }
    }
}
