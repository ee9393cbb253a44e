/*
 * Dashboard widget that shows the reminder grid. Initialize must run first: it stores the owner,
 * data and tab manager, sets up the grid and fills it. Afterwards Refresh refills the grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources.DashboardWidgets;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources.DashboardWidgets
{
    public partial class DashboardWidgetReminders
        : UserControl, IDashboardWidgetUserControl
    {
        #region Local variables

        private DataCollection _dataCollection;
        private Window _owner;
        private ITabManager _tabManager;
        #endregion

        #region Constructions

        public DashboardWidgetReminders()
        {
            InitializeComponent();
        }

        #endregion

        #region Interface implementation

        public string WidgetName
        {
            // The name is looked up at each read in the current instance's translation collection
            // under this widget's key, not through the stored _dataCollection.
            get { return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DashboardWidgetReminders"); }
        }

        public DashboardWidget Widget { get; set; }
        
        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;

            // The grid is initialised before AugmentControl is called on it, the same order
            // Refresh relies on when it calls AugmentControl alone.
            this.ReminderGridUserControl.Initialize(_owner, _dataCollection, true);
            this.ReminderGridUserControl.AugmentControl();
        }

        /// <summary>
        /// Ignores the sending widget; this grid's contents change only through Initialize and
        /// Refresh.
        /// </summary>
        public void Update(IDashboardWidgetUserControl sender)
        {
        }

        public void Refresh()
        {
            // Failures while refilling are logged and swallowed, so the exception never reaches
            // the caller of Refresh.
            try
            {
                this.ReminderGridUserControl.AugmentControl();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;

        #endregion
    }
}
