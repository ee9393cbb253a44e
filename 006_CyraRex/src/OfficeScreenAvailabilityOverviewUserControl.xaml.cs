using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using IxriNo.Visuals.Models;

namespace CyraRex
{
    /// <summary>
    /// The availability overview as an office screen tab.
    /// </summary>
    public partial class OfficeScreenAvailabilityOverviewUserControl : UserControl, ITabUserControl
    {
        public string Identification { get; set; }

        public OfficeScreenAvailabilityOverviewUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification, IArticleChooseManager articleChooseManager)
        {
            InitializeComponent();
            Identification = identification;
            // Initialize attaches the data collection events; CleanUpGarbage detaches them.
            AvailabilityOverviewUserControl.Initialize(dataCollection, owner, articleChooseManager, TabManager.GetInstantiatedTabManager());
        }

        /// <summary>
        /// The tab was closed (CleanUpGarbage) and is shown again: the events are attached again.
        /// </summary>
        public void ReOpen()
        {
            AvailabilityOverviewUserControl.AddEventsToDataCollection();
        }

        public void CleanUpGarbage()
        {
            AvailabilityOverviewUserControl.CleanUpGarbage();
        }
    }
}
