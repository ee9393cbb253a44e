/*
 * Chooses between a numeric and a Gantt view of the availability overview.
 */
namespace IxriNo.Visuals.Models
{
    public enum AvailabilityOverviewModelType {NUMERIC, GANTT }
}
