/*
 * Wraps a single-selection customer filter control as a dashboard widget. The widget exposes the
 * chosen person through SelectedCustomer and raises PropertyChanged, passing itself, whenever the
 * filter reports a selection change or a person change. Initialize must run before the widget is
 * used: it stores the owner, data collection and tab manager, subscribes to the filter's two
 * events, and then configures the filter for customers with single-row selection. The _isUpdating
 * and _isRefreshing flags stop PropertyChanged from being raised while Update or Refresh is
 * running, so re-filtering the list is not passed on as a new selection.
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
    public partial class DashboardWidgetCustomerSelection : UserControl, IDashboardWidgetUserControl
    {

        private DataCollection _dataCollection;

        private Window _owner;
        private ITabManager _tabManager;
        private bool _isUpdating;
        private bool _isRefreshing;

        public event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;

        /// <summary>
        /// Not cached: each read returns whatever the filter control reports as its current
        /// selection.
        /// </summary>
        public Person SelectedCustomer => PersonFilterUserControl.SelectedPerson;

        public string WidgetName => IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DashboardWidgetCustomerSelection");

        public IxriNo.DataWarehouse.Models.Storable.DashboardWidget Widget { get; set; }

        public DashboardWidgetCustomerSelection()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;

            // Handlers are attached before the filter is initialized, so events that the filter
            // raises during its own setup already reach them.
            PersonFilterUserControl.Person_SelectionChanged += PersonFilterUserControl_Person_SelectionChanged;
            PersonFilterUserControl.PersonChanged += PersonFilterUserControl_PersonChanged;

            PersonFilterUserControl.Initialize(_owner, _dataCollection, _tabManager, PersonType.Customer, DataGridSelectionMode.Single);
        }

        private void PersonFilterUserControl_PersonChanged(object? sender, Person obj)
        {
            try
            {
                // Both handlers share this guard, so a change raised while Update or Refresh is
                // running is not passed on to listeners.
                if (!_isUpdating && !_isRefreshing)
                {
                    PropertyChanged?.Invoke(this, this);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown by listeners, are logged and swallowed here,
                // so they never propagate back into the filter control's event dispatch.
                ex.Log();
            }
        }

        protected void PersonFilterUserControl_Person_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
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

        public void Update(IDashboardWidgetUserControl sender)
        {
            try
            {
                _isUpdating = true;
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
                // Set before Filter() so that selection events fired by re-filtering are
                // suppressed; the finally block clears the flag even if Filter throws.
                _isRefreshing = true;

                PersonFilterUserControl.Filter();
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
