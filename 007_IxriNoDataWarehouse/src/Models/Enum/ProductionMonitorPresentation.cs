/*
 * Defines three presentation modes for the production monitor, Grouped at 0, Detailed at 1 and
 * DetailedOpen at 2, each with a translation key.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProductionMonitorPresentation : TranslatableEnum
    {
        public ProductionMonitorPresentation()
        {

        }

        public static ProductionMonitorPresentation Grouped = new ProductionMonitorPresentation() { NumericValue = 0, TranslationKey = "ProductionMonitorPresentationGrouped" };
        public static ProductionMonitorPresentation Detailed = new ProductionMonitorPresentation() { NumericValue = 1, TranslationKey = "ProductionMonitorPresentationDetailed" };
        public static ProductionMonitorPresentation DetailedOpen = new ProductionMonitorPresentation() { NumericValue = 2, TranslationKey = "ProductionMonitorPresentationDetailedOpen" };
    }
}
