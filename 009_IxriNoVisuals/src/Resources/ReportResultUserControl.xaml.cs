/*
 * Runs a chosen report against the data collection's client, shows the resulting table and exports
 * it. ChangeReport selects the report and discards earlier results. The Refresh command runs the
 * report's prepared query, builds a table, keeps it on the report as RenderedData and binds it.
 * The PDF, print, CSV and Excel commands are enabled only while that rendered table has at least
 * one row, so an export always follows a successful refresh of the current report. Initialize must
 * run before any command works, since it registers the command bindings.
 */
using CsvHelper.Configuration;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Runs the chosen report and shows its rows; the result can be exported as PDF, CSV or
    /// Excel, or printed.
    /// </summary>
    public partial class ReportResultUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private Report _currentReport;

        /// <summary>
        /// Each command's handlers are attached in Initialize; before that call no binding exists
        /// on this control, so none of them can execute here.
        /// </summary>
        public RoutedCommand CommandRefresh = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportCsv = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        public RoutedCommand CommandPrint = new RoutedCommand();

        public ReportResultUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator.Instance(dataCollection).TranslateLabel(NoDataLabel, "NoDataFound");

            // Refresh needs only a chosen report. The exports also need its rendered rows, which
            // is what lets their handlers use _currentReport without a null check.
            CommandBindings.Add(new CommandBinding(CommandRefresh, Refresh_Executed, (s, e) => e.CanExecute = _currentReport != null));
            CommandBindings.Add(new CommandBinding(CommandExportPdf, (s, e) => ExportPdfPrint(0), CanExport));
            CommandBindings.Add(new CommandBinding(CommandPrint, (s, e) => ExportPdfPrint(1), CanExport));
            CommandBindings.Add(new CommandBinding(CommandExportCsv, ExportCsv_Executed, CanExport));
            CommandBindings.Add(new CommandBinding(CommandExportExcel, ExportExcel_Executed, CanExport));
        }

        /// <summary>
        /// Shows the newly chosen report without data until it is refreshed.
        /// </summary>
        public void ChangeReport(Report report)
        {
            _currentReport = report;
            // Dropping the earlier result turns off every export until Refresh runs for this
            // report.
            if (report != null)
                report.RenderedData = null;
            DataGridResult.ItemsSource = null;
            DataGridResult.Columns.Clear();
            NoDataLabel.Visibility = Visibility.Visible;
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null report, a null table and an empty table all disable the exports.
            e.CanExecute = _currentReport?.RenderedData != null && _currentReport.RenderedData.Rows.Count > 0;
        }

        private void Refresh_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var rows = ReportController.GetDataFromQuery(_dataCollection.Client, _currentReport.GetPreparedQuery());
                // The control itself and the grid's column collection are handed to the table
                // builder. The table may come back null, which the two lines below treat as no
                // data.
                var table = ReportController.CreateDataTableFromData(_dataCollection.Configuration, this, rows, _currentReport, DataGridResult.Columns);
                _currentReport.RenderedData = table;
                DataGridResult.ItemsSource = table?.DefaultView;
                // Hidden rather than Collapsed keeps the label's space in the layout.
                NoDataLabel.Visibility = table == null || table.Rows.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception ex)
            {
                // Only logged; if the query or the table build threw, RenderedData keeps its
                // earlier value.
                ex.Log();
            }
        }

        /// <summary>
        /// printPdfIndex 0 exports a PDF, 1 prints.
        /// </summary>
        private void ExportPdfPrint(int printPdfIndex)
        {
            try
            {
                ExportHandlerController.ExportPdfPrint(_owner, _dataCollection, new List<IExportable> { _currentReport }, printPdfIndex, false, null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ExportCsv_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A cancelled dialog returns null and nothing is written.
                var filePath = AskFilePath("csv");
                if (filePath == null)
                    return;

                // Semicolon-separated and formatted with the current culture, with a header line
                // first.
                var configuration = new CsvConfiguration(CultureInfo.CurrentCulture) { Delimiter = ";" };
                new ExportCSVController(_dataCollection, filePath, _currentReport.GetExportableProperties(), GetRows(), configuration) { FirstLineIsHeader = true }.Export(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ExportExcel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var filePath = AskFilePath("xlsx");
                if (filePath == null)
                    return;

                var exporter = new ExportExcelController(_dataCollection, filePath, _currentReport.GetExportableProperties(), GetRows());
                exporter.WriteHeadline();
                exporter.StartExport(false);
                exporter.Save();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private List<IExportable> GetRows()
        {
            // The report's Table property must hold a List<ExportableList<string>>. Any other
            // non-null type throws InvalidCastException here, which the calling export catches and
            // logs.
            return ((List<ExportableList<string>>)_currentReport.GetProperty("Table")).Cast<IExportable>().ToList();
        }

        private string AskFilePath(string extension)
        {
            var dialog = new SaveFileDialog
            {
                FileName = $"{_currentReport.Name}.{extension}",
                DefaultExt = extension,
                Filter = $"*.{extension}|*.{extension}"
            };
            // ShowDialog returns a nullable bool, and only an explicit true yields the path.
            return dialog.ShowDialog(_owner) == true ? dialog.FileName : null;
        }
    }
}
