/*
 * Renders the year's monthly and yearly controlling tables once in the constructor, then again on
 * each tick of a timer that starts when the control first loads. Both tables are built from the
 * same twelve settings flags. Each table is kept together with the series descriptions the
 * controller filled for it. The row-loading handlers read those stored descriptions to label rows,
 * so a table and its descriptions are always replaced together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;

namespace CyraRex
{
    /// <summary>
    /// Office screen with the controlling figures of the current year, month by month and for the
    /// whole year. The series shown follow the office screen controlling settings; the figures are
    /// read again at the office screen controlling interval.
    /// </summary>
    public partial class OfficeScreenControlling : UserControl, ITabUserControl
    {
        /// <summary>
        /// Source of the configuration and the figures; the settings are read on every render, so a
        /// changed series flag shows at the next tick.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Tables last bound to the grids; null until the first successful build, which forces that
        /// first assignment.
        /// </summary>
        private DataTable _monthlyTable;
        private DataTable _yearlyTable;
        /// <summary>
        /// Start empty so rows loaded before any render simply get no header.
        /// </summary>
        private List<GraphBrushDescription> _monthlyDescriptions = new List<GraphBrushDescription>();
        private List<GraphBrushDescription> _yearlyDescriptions = new List<GraphBrushDescription>();

        public string Identification { get; set; }

        public OfficeScreenControlling(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Identification = identification;

            // The first render runs here so the grids are filled before the first tick.
            RenderData();

            Loaded += UserControl_Loaded;
        }

        /// <summary>
        /// The handler removes itself, so a later Loaded, such as when the tab is shown again, does
        /// not start a second timer.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The interval is read once; the settings ask for a restart when it changes.
            var dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            // With a setting of 300 the figures are read again every five minutes.
            dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.OfficeScreenControllingTimerTickSeconds);
            dispatcherTimer.Start();
            Loaded -= UserControl_Loaded;
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            RenderData();
        }

        /// <summary>
        /// Builds both tables for the current year. A grid is given its new table only when a
        /// figure changed, so an unchanged screen does not flicker.
        /// </summary>
        private void RenderData()
        {
            try
            {
                var configuration = _dataCollection.Configuration;
                // Taken from today's date, so after the turn of the year the next tick switches
                // the headline and both tables to the new year.
                var year = DateTime.Today.Year;
                LabelHeadline.Content = year.ToString();

                // A fresh list for the controller to fill with one description per series; it is
                // dropped with the table when nothing changed.
                var monthlyDescriptions = new List<GraphBrushDescription>();
                var monthlyTable = ReportingControllingController.CreateDataTableControllingMonthly(_dataCollection, year, monthlyDescriptions,
                    configuration.ExpanderOfficeScreenControllingUserControlShowOffers, configuration.ExpanderOfficeScreenControllingUserControlShowConfirmation,
                    configuration.ExpanderOfficeScreenControllingUserControlShowInvoice, configuration.ExpanderOfficeScreenControllingUserControlShowCosts,
                    configuration.ExpanderOfficeScreenControllingUserControlShowIncomingPayments, configuration.ExpanderOfficeScreenControllingUserControlShowOrders,
                    configuration.ExpanderOfficeScreenControllingUserControlShowIncomingInvoices, configuration.ExpanderOfficeScreenControllingUserControlShowExpectedCostsOffers,
                    configuration.ExpanderOfficeScreenControllingUserControlShowExpectedCostsConfirmation, configuration.ExpanderOfficeScreenControllingUserControlShowSumOffers,
                    configuration.ExpanderOfficeScreenControllingUserControlShowSumConfirmation, configuration.ExpanderOfficeScreenControllingUserControlShowSumInvoice);
                // When the figures are equal, the new table and its descriptions are discarded and
                // the bound ones stay, since they describe the same rows.
                if (_monthlyTable == null || !ReportingControllingController.DataTableIsEqual(_monthlyTable, monthlyTable))
                {
                    _monthlyTable = monthlyTable;
                    // Set before ItemsSource, so the LoadingRow calls for the new rows read the
                    // matching names.
                    _monthlyDescriptions = monthlyDescriptions;
                    DataGridMonthly.ItemsSource = _monthlyTable.DefaultView;
                }

                var yearlyDescriptions = new List<GraphBrushDescription>();
                var yearlyTable = ReportingControllingController.CreateDataTableControllingYearly(_dataCollection, year, yearlyDescriptions,
                    configuration.ExpanderOfficeScreenControllingUserControlShowOffers, configuration.ExpanderOfficeScreenControllingUserControlShowConfirmation,
                    configuration.ExpanderOfficeScreenControllingUserControlShowInvoice, configuration.ExpanderOfficeScreenControllingUserControlShowCosts,
                    configuration.ExpanderOfficeScreenControllingUserControlShowIncomingPayments, configuration.ExpanderOfficeScreenControllingUserControlShowOrders,
                    configuration.ExpanderOfficeScreenControllingUserControlShowIncomingInvoices, configuration.ExpanderOfficeScreenControllingUserControlShowExpectedCostsOffers,
                    configuration.ExpanderOfficeScreenControllingUserControlShowExpectedCostsConfirmation, configuration.ExpanderOfficeScreenControllingUserControlShowSumOffers,
                    configuration.ExpanderOfficeScreenControllingUserControlShowSumConfirmation, configuration.ExpanderOfficeScreenControllingUserControlShowSumInvoice);
                if (_yearlyTable == null || !ReportingControllingController.DataTableIsEqual(_yearlyTable, yearlyTable))
                {
                    _yearlyTable = yearlyTable;
                    _yearlyDescriptions = yearlyDescriptions;
                    DataGridYearly.ItemsSource = _yearlyTable.DefaultView;
                }
            }
            catch (Exception ex)
            {
                // Logged only; a table replaced before the failure stays, so the monthly grid can
                // show new figures while the yearly grid keeps the old ones.
                ex.Log();
            }
        }

        /// <summary>
        /// The tables have one row per series in the order of the descriptions, which name them.
        /// </summary>
        private void DataGridMonthly_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var index = e.Row.GetIndex();
            // A row without a matching description keeps whatever header it already had.
            if (index < _monthlyDescriptions.Count) e.Row.Header = _monthlyDescriptions[index].Name;
        }

        private void DataGridYearly_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var index = e.Row.GetIndex();
            if (index < _yearlyDescriptions.Count) e.Row.Header = _yearlyDescriptions[index].Name;
        }
    }
}
