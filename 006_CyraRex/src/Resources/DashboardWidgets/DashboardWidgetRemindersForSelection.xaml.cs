/*
 * Dashboard widget that lists reminders for whichever person or process another widget has
 * selected. Update copies the selection from a customer-selection or process-selection widget into
 * _currentStorable, then Rerender fills the grid for a Person or a Process. Refresh reruns
 * Rerender with the stored selection. Initialize must come first so the grid is set up with its
 * filter hidden. Errors in Update and Refresh are logged and swallowed.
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
    public partial class DashboardWidgetRemindersForSelection
        : UserControl, IDashboardWidgetUserControl
    {
        #region Local variables

        /// <summary>
        /// Last selection taken from a sender. It stays null until Update gets one of the two known
        /// widget types and is kept unchanged when any other sender calls.
        /// </summary>
        private IStorableBase _currentStorable;
        private DataCollection _dataCollection;
        /// <summary>
        /// These flags are true only while Refresh or Update runs; the finally blocks reset them
        /// even when rendering throws.
        /// </summary>
        private bool _isRefreshing = false;
        private bool _isUpdating = false;
        private Window _owner;
        private ITabManager _tabManager;

        #endregion

        #region Constructions

        public DashboardWidgetRemindersForSelection()
        {
            InitializeComponent();
        }

        #endregion

        #region Interface implementation

        public string WidgetName
        {
            get { return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DashboardWidgetRemindersForSelection"); }
        }

        public DashboardWidget Widget { get; set; }

        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;

            this.ReminderGridUserControl.Initialize(_owner, _dataCollection, true);
            this.ReminderGridUserControl.HideFilter();
        }

        private void Rerender()
        {
            // A Person is checked before a Process. For null or any other type nothing is rendered
            // and the grid keeps its previous contents.
            if (_currentStorable as Person != null)
            {
                this.ReminderGridUserControl.AugmentForPerson(_currentStorable as Person);
            }
            else if (_currentStorable as Process != null)
            {
                this.ReminderGridUserControl.AugmentForProcess(_currentStorable as Process);
            }
        }

        public void Update(IDashboardWidgetUserControl sender)
        {
            try
            {
                _isUpdating = true;

                // The customer widget is tried first, then the process widget. If SelectedCustomer
                // or SelectedProcess is null, the stored selection becomes null and Rerender
                // leaves the grid as it was.
                var customerSelectionControl = sender as DashboardWidgetCustomerSelection;
                if (customerSelectionControl != null)
                {
                    _currentStorable = customerSelectionControl.SelectedCustomer;
                }
                else
                {
                    var processSelectionControl = sender as DashboardWidgetProcessesForSelection;
                    if (processSelectionControl != null)
                    {
                        _currentStorable = processSelectionControl.SelectedProcess;
                    }
                }

                Rerender();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                _isUpdating = false;
            }
        }

        public void Refresh()
        {
            try
            {
                _isRefreshing = true;

                // Uses the stored selection, so a Refresh before any Update leaves the grid
                // unchanged.
                Rerender();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                _isRefreshing = false;
            }
        }

        public event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;

        #endregion
    }
}
