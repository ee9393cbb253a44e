namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="GanttWorkingDaysViewType"/>.
    /// </summary>
    public class DefaultGanttWorkingDaysViewTypeCollection : StaticTranslatableEnumCollection<GanttWorkingDaysViewType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Gantt view types are resolved from storage through an int cast and a lookup among
            // the three values below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(GanttWorkingDaysViewType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(GanttWorkingDaysViewType.Full);
            // There is no Undefined entry here. Full is registered first, ahead of the two
            // working-day options.
            RegisterObject(GanttWorkingDaysViewType.FirstWorkingDay);
            RegisterObject(GanttWorkingDaysViewType.LastWorkingDay);
        }
    }
}
