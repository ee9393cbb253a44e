/*
 * Hosts the report viewer tab: a ribbon for picking, refreshing and exporting reports, and the
 * report result control that does the work. The constructor wires the ribbon buttons, command
 * bindings and report-change event to the result control. Report entries are only loaded once
 * InitialLoading reports that all data is present; until then a loading spinner is shown.
 * RefreshReports can be called again later to reload the report list without losing the current
 * choice.
 */
namespace IxriNo.Visuals
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Controller.Synchronizing;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models.Synchronizing;
    using IxriNo.Visuals.ContextMenu;
    using IxriNo.Visuals.Controller;

    public partial class ReportResultPanelUserControl : UserControl, ITabUserControl
    {
        private DataCollection _dataCollection;

        private ThreadUtilities _threadUtilities;

        private SynchronizingLogDataAccessObject _syncLogDao;

        private Window _owner;

        /// <summary>
        /// Needs a fully loaded dataCollection for translations and the report list, and stores the
        /// owner window for the result control's dialogs.
        /// </summary>
        public ReportResultPanelUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            this.InitializeComponent();
            CultureControls.InitializeCulture(dataCollection);

            _owner = owner;

            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;
            this.ReportResultUserControl.Initialize(dataCollection, owner);
            this.Ribbon.Initialize(dataCollection);
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            HandleCommandBindings();

            InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");

            // Assigning Identification before this call matters only if CheckLoaded reads it; the
            // first delegate is polled for readiness and the second runs once it returns true.
            InitialLoading.CheckLoaded(this, () => { return InitialLoading.AllLoaded; }, () =>
              {
                  // The callback touches the combo box and spinner, so it is marshalled onto this
                  // control's UI thread with Dispatcher.Invoke.
                  Dispatcher.Invoke(() =>
                  {
                      RefreshReports();
                      InitialLoadingSpinner.Visibility = Visibility.Collapsed;
                  });
              });
        }
		
		public string Identification { get; set; }

        
		
		/// <summary>
		/// Connects the ribbon to ReportResultUserControl. Its command bindings are copied into the
		/// Ribbon, so the routed commands from the export buttons find handlers as they bubble up
		/// from the ribbon. Search also gets an explicit CommandTarget, so its routing starts at
		/// the result control itself.
		/// </summary>
		private void HandleCommandBindings()
        {
            this.Ribbon.ButtonSearch.Command = ReportResultUserControl.CommandRefresh;
            this.Ribbon.ButtonSearch.CommandTarget = ReportResultUserControl;

            this.Ribbon.ExportPDFButton.Command = ReportResultUserControl.CommandExportPdf;
            this.Ribbon.ExportCsvButton.Command = ReportResultUserControl.CommandExportCsv;
            this.Ribbon.ExportExcelButton.Command = ReportResultUserControl.CommandExportExcel;
            this.Ribbon.ExportPrintButton.Command = ReportResultUserControl.CommandPrint;

            this.Ribbon.CommandBindings.AddRange(ReportResultUserControl.CommandBindings);

            this.Ribbon.OnReportChange += ReportResultUserControl.ChangeReport;
        }

        /// <summary>
        /// Rebinds the combo box to the reports sorted by Name while keeping the user's choice. The
        /// old selection is saved and cleared before the source is swapped, then set again; WPF
        /// only keeps it if the new item list still holds an equal item, otherwise the box stays
        /// empty.
        /// </summary>
        public void RefreshReports()
        {
            object selectedReport = this.Ribbon.ComboBoxReports.SelectedItem;
            this.Ribbon.ComboBoxReports.SelectedItem = null;
            this.Ribbon.ComboBoxReports.ItemsSource = _dataCollection.Reports.OrderBy(r => r.Name);
            this.Ribbon.ComboBoxReports.Items.Refresh();

            this.Ribbon.ComboBoxReports.SelectedItem = selectedReport;
        }


    }
}
