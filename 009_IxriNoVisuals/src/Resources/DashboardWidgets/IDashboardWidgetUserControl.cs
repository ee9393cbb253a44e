/*
 * Dashboard widget contract: Initialize supplies the owner, data collection and tab manager, and
 * Refresh reloads. Update takes a widget as sender, the same type that the PropertyChanged handler
 * carries.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.DashboardWidgets
{
    public interface IDashboardWidgetUserControl
    {
        event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;

        string WidgetName { get; }

        DashboardWidget Widget { get; set; }

        void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager);

        void Update(IDashboardWidgetUserControl sender);
        void Refresh();
    }
}
