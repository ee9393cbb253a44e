/*
 * Provides the stored fields that sub-groups share: name, order, short description, hide flags for
 * several views, a summarize flag for export, and the parent sub-group's hashcode. It carries no
 * StorableClass attribute and so names no table itself; derived types such as
 * SubGroupTemplateSubGroup declare the table. TypedSubGroupBase adds a typed parent object that
 * keeps ParentPositionSubGroupHashcode in step with it.
 */
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Xml.Serialization;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class SubGroupBase : StorableBase
    {
        string _name;

        [StorableProperty]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                SetPropertyField(ref _name, value, "Name");
            }
        }

        /// <summary>
        /// New instances start with an Order of 999 rather than 0 unless a value is assigned.
        /// </summary>
        int _order = 999;

        [StorableProperty]
        public int Order
        {
            get
            {
                return _order;
            }

            set
            {
                SetPropertyField(ref _order, value, "Order");
            }
        }

        string _shortDescription;

        [StorableProperty]
        public string ShortDescription
        {
            get
            {
                return _shortDescription;
            }

            set
            {
                SetPropertyField(ref _shortDescription, value, "ShortDescription");
            }
        }

        bool _isHidden;

        [StorableProperty]
        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }

            set
            {
                SetPropertyField(ref _isHidden, value, "IsHidden");
            }
        }

        bool _hideInTimeTracking;

        [StorableProperty]
        public bool HideInTimeTracking
        {
            get
            {
                return _hideInTimeTracking;
            }

            set
            {
                SetPropertyField(ref _hideInTimeTracking, value, "HideInTimeTracking");
            }
        }

        bool _hideInEmploymentOverview;

        [StorableProperty]
        public bool HideInEmploymentOverview
        {
            get
            {
                return _hideInEmploymentOverview;
            }

            set
            {
                SetPropertyField(ref _hideInEmploymentOverview, value, "HideInEmploymentOverview");
            }
        }

        bool _summarizeInDeploymentCustomerExport;

        [StorableProperty]
        public bool SummarizeInDeploymentCustomerExport
        {
            get
            {
                return _summarizeInDeploymentCustomerExport;
            }

            set
            {
                SetPropertyField(ref _summarizeInDeploymentCustomerExport, value, "SummarizeInDeploymentCustomerExport");
            }
        }

        /// <summary>
        /// Holds the parent link as a plain string. It can be set on its own, so a parent known
        /// only by its hashcode is kept even when no parent object is loaded. TypedSubGroupBase
        /// overwrites this value whenever its parent object is assigned, and sets it to null when
        /// that object is null.
        /// </summary>
        string _parentPositionSubGroupHashcode;

        [StorableProperty]
        public string ParentPositionSubGroupHashcode
        {
            get
            {
                return _parentPositionSubGroupHashcode;
            }

            set
            {
                SetPropertyField(ref _parentPositionSubGroupHashcode, value, "ParentPositionSubGroupHashcode");
            }
        }

        /// <summary>
        /// Not a stored property, so it holds in-memory state only and is false on every new
        /// instance until code sets it.
        /// </summary>
        public bool HasChildren { get; set; } = false;
    }
}
