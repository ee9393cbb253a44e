/*
 * Renders a report for the customer chosen in a customer-selection widget. Update accepts only a
 * DashboardWidgetCustomerSelection sender: it remembers that widget's customer and then asks the
 * embedded report control to prepare its data and render. Refresh repeats those two steps for the
 * remembered customer, or clears the report when there is none. The report control receives the
 * data collection and owner window in Initialize, which must run before Update or Refresh.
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
    public partial class DashboardWidgetReportResultForSelection : UserControl, IDashboardWidgetUserControl
    {
        /// <summary>
        /// Customer the report is built for; null until an Update from the customer widget supplies
        /// one.
        /// </summary>
        private Person _currentPerson;

        private DataCollection _dataCollection;

        private Window _owner;
        private ITabManager _tabManager;
        private bool _isUpdating;
        private bool _isRefreshing;

        public event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;

        public string WidgetName => IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DashboardWidgetStatisticsForSelection");

        public IxriNo.DataWarehouse.Models.Storable.DashboardWidget Widget { get; set; }

        public DashboardWidgetReportResultForSelection()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;
            // The report control gets only the data collection and owner window; it is never given
            // the tab manager.
            ReportResultUserControl.Initialize(_dataCollection, _owner);
        }

        public void Update(IDashboardWidgetUserControl sender)
        {
            try
            {
                _isUpdating = true;

                // Updates from any other widget type leave both the stored customer and the
                // rendered report unchanged.
                if (sender is DashboardWidgetCustomerSelection customerSelection)
                {
                    _currentPerson = customerSelection.SelectedCustomer;
                    // Data is prepared before rendering, the same order that Refresh uses.
                    ReportResultUserControl.PrepareData(_currentPerson);
                    ReportResultUserControl.RenderReport();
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
                _isRefreshing = true;

                // A null customer, either before any Update or after the customer widget reported
                // no selection, clears the report instead of preparing data.
                if (_currentPerson is not null)
                {
                    ReportResultUserControl.PrepareData(_currentPerson);
                    ReportResultUserControl.RenderReport();
                }
                else
                {
                    ReportResultUserControl.Clear();
                }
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
