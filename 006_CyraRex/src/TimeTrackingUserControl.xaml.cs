using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex
{
    /// <summary>
    /// The time tracking tab: the ribbon with its filter on top, the grid of all time trackings
    /// below. The grid binds its commands to this ribbon once it becomes visible.
    /// </summary>
    public partial class TimeTrackingUserControl : UserControl, ITabUserControl
    {
        public string Identification { get; set; }

        public TimeTrackingUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            Identification = identification;
            // The ribbon initializes its filter with the user-control row limit; the grid reads
            // that filter, and with no person given it shows every person's time trackings.
            RibbonTimeTracking.Initialize(dataCollection, owner);
            GridTimeTracking.Initialize(owner, dataCollection, RibbonTimeTracking.FilterControl);
        }

        public void CleanUpGarbage()
        {
            RibbonTimeTracking.CleanUpGarbage();
            GridTimeTracking.CleanUpGarbage();
        }
    }
}
