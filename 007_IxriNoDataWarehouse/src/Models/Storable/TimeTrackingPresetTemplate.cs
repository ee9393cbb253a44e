/*
 * Stores a named template of presets in the timetrackingpresettemplates table, with an IsAutomatic
 * flag and a list of Presets.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "timetrackingpresettemplates")]
    public class TimeTrackingPresetTemplate : StorableBase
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

        bool _isAutomatic;

        [StorableProperty]
        public bool IsAutomatic
        {
            get
            {
                return _isAutomatic;
            }

            set
            {
                SetPropertyField(ref _isAutomatic, value, "IsAutomatic");
            }
        }

        /// <summary>
        /// Declared as a one-to-many collection in its own table with DeleteRemovedChildren set. As
        /// an auto-property it starts empty, and assigning a new list skips SetPropertyField.
        /// </summary>
        [StorableProperty(TableName = "timetrackingpresettemplatepresets", CollectionType = StorableProperty.CollectionDataType.OneToMany, DeleteRemovedChildren = true)]
        public List<TimeTrackingPresetTemplatePreset> Presets { get; set; } = new List<TimeTrackingPresetTemplatePreset>();
    }
}
