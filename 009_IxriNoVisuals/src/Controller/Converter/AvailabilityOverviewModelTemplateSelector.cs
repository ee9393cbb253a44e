/*
 * Chooses the numeric template for NUMERIC availability models and the Gantt template for every
 * other type.
 */
using IxriNo.Visuals.Models;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controller.Converter
{
    public class AvailabilityOverviewModelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NumericTemplate { get; set; }
        public DataTemplate GanttTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item must be an AvailabilityOverviewModel; any other item throws here.
            if ((item as AvailabilityOverviewModel).AvailabilityOverviewModelType == AvailabilityOverviewModelType.NUMERIC)
                return NumericTemplate;
            return GanttTemplate;
        }
    }
}
