/*
 * Lets the user pick a report, shows that report's user-editable filter controls and tells a
 * listener about the choice. Initialize must run first: it stores the data collection and
 * translates the ribbon's labels. A selection change renders the filter panel and then invokes
 * OnReportChange. Reset re-renders the panel from the report remembered during the last render.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaktionslogik für ReportResultRibbon.xaml
    /// </summary>
    public partial class ReportResultRibbon : UserControl
    {
        /// <summary>
        /// Called with each non-null selected report after its filters are rendered. It must be
        /// assigned beforehand, because a null delegate throws and the exception is only logged.
        /// </summary>
        public Action<Report> OnReportChange;
        private DataCollection _dataCollection;
        /// <summary>
        /// Set by RenderFilterUI and read by Reset; stays null until a report has been selected.
        /// </summary>
        private Report _currentReport;
        public ReportResultRibbon()
        {
            InitializeComponent();
        }

        internal void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            TranslateControls(_dataCollection);
        }

        private void TranslateControls(DataCollection dataCollection)
        {          
            // Culture setup comes before the translator instance is obtained for the same
            // collection.
            CultureControls.InitializeCulture(dataCollection);           
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateTextBlock(HandleDataTextBlock, "ReportData");
            controlTranslator.TranslateTextBlock(HandleExportTextBlock, "Export");
            controlTranslator.TranslateTextBlock(HandleFilterTextBlock, "ReportFilter");
            controlTranslator.TranslateTextBlock(HandleReportsTextBlock, "Reports");
            controlTranslator.TranslateButton(ButtonSearch, "SearchData");
            controlTranslator.TranslateButton(ExportPDFButton, "RibbonLargePDF");
            controlTranslator.TranslateButton(ExportPrintButton, "RibbonLargePrint");
        }

        private void ComboBoxReports_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem is null when the selection is cleared, which skips rendering. A
                // non-Report item makes the cast throw, and the catch logs it.
                var report = (Report)ComboBoxReports.SelectedItem;
                if (report != null)
                {
                    RenderFilterUI(report);
                    OnReportChange(report);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void RenderFilterUI(Report report)
        {
            // The panel is cleared even for a null report, so filter controls from an earlier
            // report never remain.
            FilterUIPanel.Children.Clear();
            if (report != null)
            {
                _currentReport = report;
               ReportQuery reportQuery =  report.GetPreparedQuery();
                if (reportQuery != null)
                {
                    foreach (var reportFilter in reportQuery.ReportFilter)
                    {
                        // Only enabled, user-editable filters with a modifier get a control. A
                        // modifier that is not a UserControl is skipped.
                        if (reportFilter.IsEnabled && reportFilter.UserEditable && reportFilter.Modifier != null)
                        {
                            if (reportFilter.Modifier is UserControl)
                            {
                                // The panel receives the result of CloneObject, not the modifier
                                // instance held by the filter.
                                FilterUIPanel.Children.Add((UserControl)reportFilter.Modifier.CloneObject());
                            }                            
                        }
                    }
                }
            }
        }

        private void Reset(object sender, RoutedEventArgs e)
        {
            // Before any report has been selected, this only clears the panel.
            RenderFilterUI(_currentReport);
        }
    }
}
