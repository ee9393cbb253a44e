
/*
 * Registers the nine SpecialDateRelativeDayOfMonth members with the generic base collection and
 * gives the storable controller a delegate that maps a stored number back to a member through
 * GetObject. DataCollection.CurrentInstance and its controller must be non-null when Setup runs.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultSpecialDateRelativeDayOfMonthCollection: StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>
    {
        public static void Setup()
        {
            // The delegate runs only when the controller invokes it; a stored 6 is cast to int 6
            // and looked up with GetObject(6).
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(SpecialDateRelativeDayOfMonth),
                (numericValue) => GetObject((int)numericValue));
            
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.Immediately);
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.FirstDay);
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.FirstWorkingDay);
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.Medio);
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.MedioWorkingDayBefore);
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.MedioWorkingDayAfter);
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.LastDay);
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.LastWorkingDay);
            // LastDayPreviousMonth is the last member handed over, making it the ninth in
            // registration order.
            StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.RegisterObject(SpecialDateRelativeDayOfMonth.LastDayPreviousMonth);
        }
    }
}
