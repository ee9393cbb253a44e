using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A named set of timetable entry templates that can be put into a process timetable at once.
    /// Stored in "timetabletemplates"; the entry templates point back by TimeTableTemplateHashcode.
    /// </summary>
    [StorableClass(TableName = "timetabletemplates")]
    public class TimeTableTemplate : StorableBase
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        /// <summary>
        /// Entry templates are children of the template; those removed from the list are deleted
        /// when the template is saved.
        /// </summary>
        [StorableProperty(TableName = "timetableentrytemplates", CollectionType = StorableProperty.CollectionDataType.OneToMany, DeleteRemovedChildren = true)]
        public List<TimetableEntryTemplate> TimetableEntryTemplates { get; set; } = new List<TimetableEntryTemplate>();

        /// <summary>
        /// Copies the name and new copies of all entry templates; the target keeps its own
        /// hashcode.
        /// </summary>
        public void Clone(ref TimeTableTemplate clonedObject)
        {
            clonedObject.Name = Name;
            clonedObject.TimetableEntryTemplates = new List<TimetableEntryTemplate>();
            foreach (TimetableEntryTemplate entryTemplate in TimetableEntryTemplates)
            {
                clonedObject.TimetableEntryTemplates.Add(new TimetableEntryTemplate
                {
                    Name = entryTemplate.Name,
                    TimeTableCategory = entryTemplate.TimeTableCategory,
                    SortingNumber = entryTemplate.SortingNumber,
                    NotNeeded = entryTemplate.NotNeeded,
                    Details = entryTemplate.Details,
                    TimeTableTemplateHashcode = clonedObject.Hashcode
                });
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
