
/*
 * Registers the fourteen SpecialDateRelativeToToday members with
 * StaticTranslatableEnumCollection<SpecialDateRelativeToToday> and hooks a numeric lookup for that
 * type into the storable controller. The registration lines and the GetObject call in the delegate
 * reach the same closed generic base type, so a stored value is resolved against the members
 * listed here. DataCollection.CurrentInstance must be set before Setup runs.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultSpecialDateRelativeToTodayCollection: StaticTranslatableEnumCollection<SpecialDateRelativeToToday>
    {
        public static void Setup()
        {
            // The controller stores this delegate and runs it later, not here. The incoming value
            // is cast to int before GetObject sees it, so 3 becomes GetObject(3).
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(SpecialDateRelativeToToday),
                (numericValue) => GetObject((int)numericValue));
            
            // Members are passed in the order of these lines, starting with Today; this code does
            // not sort them.
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Today);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Yesterday);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.ThisMonth);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.LastMonth);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Last7Days);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Tomorrow);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.AfterTomorrow);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.NextBusinessDay);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Past7Days);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.ThisYear);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.LastYear);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Minus3Plus30);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Minus1Plus7);
            StaticTranslatableEnumCollection<SpecialDateRelativeToToday>.RegisterObject(SpecialDateRelativeToToday.Next14Days);
        }
    }
}
