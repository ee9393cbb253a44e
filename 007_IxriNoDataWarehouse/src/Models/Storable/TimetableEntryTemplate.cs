/*
 * Defines a storable timetable entry template for the timetableentrytemplates table, with a name,
 * a TimeTableCategory, a sorting number, details, a flag and a TimeTableTemplateHashcode string.
 * It derives from StorableBase without IObjectTranslation. Each setter writes its backing field
 * through SetPropertyField by ref.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "timetableentrytemplates")]
    public class TimetableEntryTemplate : StorableBase
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        private TimeTableCategory _timeTableCategory;
        [StorableProperty]
        public TimeTableCategory TimeTableCategory
        {
            get => _timeTableCategory;
            set => SetPropertyField(ref _timeTableCategory, value);
        }

        /// <summary>
        /// This is a plain int with no range check here, so this class accepts negative values and
        /// values that repeat across templates.
        /// </summary>
        private int _sortingNumber;
        [StorableProperty]
        public int SortingNumber
        {
            get => _sortingNumber;
            set => SetPropertyField(ref _sortingNumber, value);
        }

        /// <summary>
        /// Backing field for the NotNeeded property; because it is a bool field, it is false until
        /// it is set.
        /// </summary>
        private bool _notRequired;
        /// <summary>
        /// Used to set a timetableentrytemplate not needed in all timesheets
        /// </summary>
        [StorableProperty]
        public bool NotNeeded
        {
            get => _notRequired;
            set => SetPropertyField(ref _notRequired, value);
        }

        private string _details;
        [StorableProperty]
        public string Details
        {
            get => _details;
            set => SetPropertyField(ref _details, value);
        }

        private string _timeTableTemplateHashcode;
        [StorableProperty]
        public string TimeTableTemplateHashcode
        {
            get => _timeTableTemplateHashcode;
            set => SetPropertyField(ref _timeTableTemplateHashcode, value);
        }
    }
}
