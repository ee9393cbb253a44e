/*
 * Timetable category with a required flag, a color code string and an integer SortOrder used for
 * ordering.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TimeTableCategoryDto : EntityDto
    {
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public string ColorCode { get; set; }
        public int SortOrder { get; set; }
    }
}
