/*
 * Holds a name plus the hashcode string of a time-tracking preset template, stored under the table
 * timetrackingpresettemplatepresets.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "timetrackingpresettemplatepresets")]
    public class TimeTrackingPresetTemplatePreset : StorableBase
    {
        /// <summary>
        /// The template is referenced by its hashcode string, not by an object reference.
        /// </summary>
        private string _timeTrackingPresetTemplateHashcode;
        [StorableProperty()]
        public string TimeTrackingPresetTemplateHashcode
        {
            get => _timeTrackingPresetTemplateHashcode;
            set => SetPropertyField(ref _timeTrackingPresetTemplateHashcode, value);
        }

        private string _name;
        [StorableProperty()]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }
    }
}
