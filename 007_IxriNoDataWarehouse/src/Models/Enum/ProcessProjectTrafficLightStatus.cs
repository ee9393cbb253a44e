/*
 * Defines two small sets of static instances: project traffic-light states numbered 0 to 4 and
 * Gantt working-days view modes numbered 0 to 2. Each instance carries only a numeric value and a
 * translation key.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessProjectTrafficLightStatus : TranslatableEnum
    {
        public ProcessProjectTrafficLightStatus()
        {

        }

        /// <summary>
        /// Undefined takes 0 and an empty key; Green, Yellow, Red and Anarchy follow at 1 to 4.
        /// </summary>
        public static ProcessProjectTrafficLightStatus Undefined = new ProcessProjectTrafficLightStatus() { NumericValue = 0, TranslationKey = "" };
        public static ProcessProjectTrafficLightStatus Green = new ProcessProjectTrafficLightStatus() { NumericValue = 1, TranslationKey = "ProcessProjectTrafficLightStatusGreen" };
        public static ProcessProjectTrafficLightStatus Yellow = new ProcessProjectTrafficLightStatus() { NumericValue = 2, TranslationKey = "ProcessProjectTrafficLightStatusYellow" };
        public static ProcessProjectTrafficLightStatus Red = new ProcessProjectTrafficLightStatus() { NumericValue = 3, TranslationKey = "ProcessProjectTrafficLightStatusRed" };
        public static ProcessProjectTrafficLightStatus Anarchy = new ProcessProjectTrafficLightStatus() { NumericValue = 4, TranslationKey = "ProcessProjectTrafficLightStatusAnarchy" };
    }

    /// <summary>
    /// Shares its namespace with the traffic-light type but is unrelated to it; Full takes 0, while
    /// FirstWorkingDay and LastWorkingDay take 1 and 2.
    /// </summary>
    public class GanttWorkingDaysViewType : TranslatableEnum
    {
        public GanttWorkingDaysViewType()
        {

        }

        public static GanttWorkingDaysViewType Full = new GanttWorkingDaysViewType() { NumericValue = 0, TranslationKey = "WorkingDaysViewTypeFull" };
        public static GanttWorkingDaysViewType FirstWorkingDay = new GanttWorkingDaysViewType() { NumericValue = 1, TranslationKey = "WorkingDaysViewTypeFirstWorkingDay" };
        public static GanttWorkingDaysViewType LastWorkingDay = new GanttWorkingDaysViewType() { NumericValue = 2, TranslationKey = "WorkingDaysViewTypeLastWorkingDay" };
    }
}
