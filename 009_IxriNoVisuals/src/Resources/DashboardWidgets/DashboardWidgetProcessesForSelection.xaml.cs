/*
 * Lists the processes of the customer chosen in a customer-selection widget and publishes the
 * highlighted process through SelectedProcess. Initialize sets up the embedded process tab control
 * and subscribes to its selection changes. Each selection change is forwarded as PropertyChanged
 * with this widget as the argument, unless it occurs while Update or Refresh is running. Update
 * reacts only to a DashboardWidgetCustomerSelection sender: it stores that widget's customer and
 * rerenders, while Refresh rerenders for the stored customer.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.DashboardWidgets
{
    public partial class DashboardWidgetProcessesForSelection : UserControl, IDashboardWidgetUserControl
    {

        /// <summary>
        /// Customer whose processes are listed; while it is null, Rerender clears the list instead
        /// of loading processes.
        /// </summary>
        private Person _currentPerson;

        private DataCollection _dataCollection;

        private Window _owner;
        private ITabManager _tabManager;
        private bool _isUpdating;
        private bool _isRefreshing;

        public event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;

        /// <summary>
        /// The as cast yields null when no row is selected or when the selected item is not a
        /// Process.
        /// </summary>
        public Process SelectedProcess => ProcessTabUserControl.DataGridProcesses.SelectedItem as Process;

        public string WidgetName => IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DashboardWidgetProcessesForSelection");

        public IxriNo.DataWarehouse.Models.Storable.DashboardWidget Widget { get; set; }

        public DashboardWidgetProcessesForSelection()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;

            ProcessTabUserControl.Initialize(_owner, _dataCollection, tabManager, TabManagerTabs.Process.StringValue, true);
            // Subscribed after Initialize, so selection changes made during the control's setup do
            // not reach this widget.
            ProcessTabUserControl.SelectionChanged += ProcessTabUserControl_SelectionChanged;
        }

        private void ProcessTabUserControl_SelectionChanged(object sender, Process obj)
        {
            try
            {
                // A selection change raised while Rerender reloads or clears the grid happens with
                // one of these flags set, so it is not reported as a user choice.
                if (!_isUpdating && !_isRefreshing)
                {
                    PropertyChanged?.Invoke(this, this);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Rerender()
        {
            if (_currentPerson is not null)
            {
                // Reloads the grid with the processes of the stored customer.
                ProcessTabUserControl.DisplayProcessesForPerson(_dataCollection, _currentPerson);
            }
            else
            {
                // With no customer the grid is emptied, so SelectedProcess then yields null.
                ProcessTabUserControl.Clear();
            }
        }

        public void Update(IDashboardWidgetUserControl sender)
        {
            try
            {
                _isUpdating = true;

                // Other sender types are ignored entirely, so both _currentPerson and the
                // displayed list stay as they were.
                if (sender is DashboardWidgetCustomerSelection customerSelection)
                {
                    _currentPerson = customerSelection.SelectedCustomer;

                    Rerender();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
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
                // Refresh does not re-read the customer widget; it reuses the person stored by the
                // last Update.
                _isRefreshing = true;

                Rerender();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _isRefreshing = false;
            }
        }
    }
}
