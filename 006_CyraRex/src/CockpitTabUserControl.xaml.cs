/*
 * Hosts the cockpit tab: it registers with InitialLoading without a ready callback, stores its tab
 * identification, and hands the data collection, owner window, article chooser and shared tab
 * manager to the embedded CockpitUserControl.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for CockpitTabUserControl.xaml
    /// </summary>
    public partial class CockpitTabUserControl : ITabUserControl
    {
        public string Identification { get; set; }
        public CockpitTabUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification, IArticleChooseManager articleChooseManager)
        {
            this.InitializeComponent();

            // A null callback means nothing extra runs here once loading finishes.
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, null);

            Identification = identification;

            CockpitUserControl.Initialize(dataCollection, owner, articleChooseManager, TabManager.GetInstantiatedTabManager());
        }
    }
}
