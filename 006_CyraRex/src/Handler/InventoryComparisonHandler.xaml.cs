/*
 * Shows a grid comparing article counts across a list of inventories and exports or prints it
 * through a PDF dialog. The constructor builds the grid columns (one count column per inventory,
 * plus a difference column only when exactly two are compared), wires the commands, and then fills
 * the grid with rows from ComparisonArticleCountController. The export and print commands both run
 * the same routine and differ only in the selector index they pass. That routine renames the
 * exportable count properties after the inventories, gives every row the grid's current column
 * order, and opens PdfHandler modally. When the dialog reports it saved, the routine writes an
 * export history entry for each inventory.
 */
namespace CyraRex.Handler
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Export;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;
    using IxriNo.Visuals.Resources;
    using CyraRex.Buttons;

    /// <summary>
    /// Interaktionslogik für InventoryComparisonHandler.xaml
    /// </summary>
    public partial class InventoryComparisonHandler : Window
    {
        #region Declarations

        /// <summary>
        /// The data collection
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The comparison article counts
        /// </summary>
        private List<ComparisonArticleCount> _comparisonArticleCounts;

        /// <summary>
        /// The inventories to compare
        /// </summary>
        private List<Inventory> _inventoriesToCompare;

        /// <summary>
        /// The command PDF export
        /// </summary>
        public RoutedCommand CommandPdfExport = new RoutedCommand();

        /// <summary>
        /// The command PDF print
        /// </summary>
        public RoutedCommand CommandPdfPrint = new RoutedCommand();

        /// <summary>
        /// The command cancel
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion Declarations

        /// <summary>
        /// Builds the window for the inventories passed in, in the list's order. That order fixes
        /// which inventory each CountInventory{i} column and export property refers to.
        /// </summary>
        public InventoryComparisonHandler(DataCollection dataCollection, List<Inventory> inventoriesToCompare)
        {
            this.InitializeComponent();
            this._dataCollection = dataCollection;
            this._inventoriesToCompare = inventoriesToCompare;
            // Runs before the columns are rendered, so the culture is set up before any translated
            // headers are built.
            TranslateControls(dataCollection);
            this.RenderColumns(dataCollection, inventoriesToCompare);

            this.HandleCommandBindings();
            // The rows are computed once here and kept in a field. The export routine later writes
            // to these same row objects.
            this._comparisonArticleCounts = ComparisonArticleCountController.CompareInventories(inventoriesToCompare);
            // Clearing the source before assigning the list makes the grid rebind fully even if
            // the same list instance were assigned again.
            this.DataGridInventoryComparison.ItemsSource = null;
            this.DataGridInventoryComparison.ItemsSource = this._comparisonArticleCounts;
        }

        /// <summary>
        /// Handles the command bindings.
        /// </summary>
        private void HandleCommandBindings()
        {
            var bindingPdfExport = new CommandBinding(this.CommandPdfExport, this.PdfExport_Executed);
            this.CommandBindings.Add(bindingPdfExport);
            this.PdfButton.Command = this.CommandPdfExport;

            var bindingPdfPrint = new CommandBinding(this.CommandPdfPrint, this.PdfPrint_Executed);
            this.CommandBindings.Add(bindingPdfPrint);
            this.PrintButton.Command = this.CommandPdfPrint;

            // Escape, the close button and this command all end up in CloseButton_Click_1, which
            // only closes the window.
            var bindingClose = new CommandBinding(this.CommandCancel, this.CloseButton_Click_1);
            this.CommandBindings.Add(bindingClose);
            this.CloseButton.Command = this.CommandCancel;

            ////Close
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        /// <summary>
        /// Renders the columns.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="inventoriesToCompare">The inventories to compare.</param>
        private void RenderColumns(DataCollection dataCollection, List<Inventory> inventoriesToCompare)
        {
            var columnsToRender = new List<GridColumnRepresentative>();

            // The column order built here is what the grid shows first. Only the display indexes
            // read at export time reflect any later reordering by the user.
            columnsToRender.Add(new GridColumnRepresentative("Article", dataCollection.Configuration.TranslationCollection.GetTranslation("GridName"), true));

            for (int i = 0; i < inventoriesToCompare.Count; i++)
            {
                // The binding path CountInventory{i} must match the exportable property names
                // looked up in PdfPrintExecuted. For example, three inventories give the columns
                // Article, CountInventory0, CountInventory1 and CountInventory2, with no
                // Difference column.
                columnsToRender.Add(new GridColumnRepresentative($"CountInventory{i}", inventoriesToCompare[i].Name, true));
            }

            // A difference and row colouring are only meaningful between two inventories. With any
            // other count, the grid keeps its default row style.
            if (inventoriesToCompare.Count == 2)
            {
                columnsToRender.Add(new GridColumnRepresentative("Difference", dataCollection.Configuration.TranslationCollection.GetTranslation("GridDifference"), true));

                this.InitializeRowStyle();
            }

            ConfigurationHandler.AugmentColumnRepresenativesWithTranslation(dataCollection.Configuration, columnsToRender);

            DataGridControls.RenderDataGridColumns(this.DataGridInventoryComparison, columnsToRender, true, 0);
        }

        /// <summary>
        /// Colours each row by its DifferenceStatus. A status of 1 and a status of 2 each get their
        /// own background, and any other value leaves the default background.
        /// </summary>
        private void InitializeRowStyle()
        {
            this.DataGridInventoryComparison.RowStyle = null;
            Style rowStyle = new Style(typeof(DataGridRow));

            DataTrigger dtHigherValueOnTheRight = new DataTrigger();
            dtHigherValueOnTheRight.Value = 1;
            // Both triggers bind to the same row property, so at most one of them matches a given
            // row.
            dtHigherValueOnTheRight.Binding = new Binding("DifferenceStatus");
            dtHigherValueOnTheRight.Setters.Add(new Setter(Control.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#96E39B")));

            DataTrigger dtHigherValueOnTheLeft = new DataTrigger();
            dtHigherValueOnTheLeft.Value = 2;
            dtHigherValueOnTheLeft.Binding = new Binding("DifferenceStatus");
            dtHigherValueOnTheLeft.Setters.Add(new Setter(Control.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FA9B9D")));

            rowStyle.Triggers.Clear();
            rowStyle.Triggers.Add(dtHigherValueOnTheRight);
            rowStyle.Triggers.Add(dtHigherValueOnTheLeft);
            this.DataGridInventoryComparison.RowStyle = rowStyle;
        }

        /// <summary>
        /// Translates this control
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator ct = ControlTranslator.Instance(dataCollection);
            ct.TranslateWindow(this, "InventoryComparison");

            ct.TranslateButton(this.PdfButton, "ButtonPdf");
            this.PdfButton.ToolTip = ct.TranslateCode("ToolTipInventoryComparisonPdfButton");

            ct.TranslateButton(this.PrintButton, "ButtonPrint");
            this.PrintButton.ToolTip = ct.TranslateCode("ToolTipInventoryComparisonPrintButton");

            ct.TranslateButton(this.CloseButton, "ButtonClose");
        }

        #region Event Handlers

        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Pdfs the print executed.
        /// </summary>
        /// <param name="pdfPrintSelectorSelectedIndex">Index of the pdf print selector selected.</param>
        private void PdfPrintExecuted(int pdfPrintSelectorSelectedIndex)
        {
            // Any failure, including a missing property in the lookup below, is logged, and the
            // dialog is not opened.
            try
            {
                // Reads the button's enabled state, so the print command is also ignored whenever
                // the PDF button is disabled.
                if (this.PdfButton.IsEnabled)
                {
                    // This is a deferred query over the shared exportable properties. Each First
                    // call below enumerates it again.
                    var properties = this._dataCollection.ExportableProperties.Where(ep => ep.OwnerType != null && ep.OwnerType == OwnerType.ComparisonArticleCount);
                    for (int i = 0; i < this._inventoriesToCompare.Count; i++)
                    {
                        // The renamed translation code stays on the shared property objects after
                        // this window closes. If no property named CountInventory{i} exists, First
                        // throws, and the exception is caught and logged.
                        properties.First(ep => ep.PropertyName == $"CountInventory{i}").PropertyTranslationCode = $"{this._inventoriesToCompare[i].Name}";
                    }

                    var exportableArrangements = new List<IExportable>();

                    List<int> displayOrderList = new List<int>();
                    // The grid's Columns collection keeps the order in which the columns were
                    // created, while DisplayIndex holds each column's current on-screen position.
                    // Collecting them in this order records how the user has rearranged the
                    // columns.
                    foreach (var column in this.DataGridInventoryComparison.Columns)
                    {
                        displayOrderList.Add(column.DisplayIndex);
                    }

                    foreach (var caEntry in this._comparisonArticleCounts)
                    {
                        caEntry.Configuration = this._dataCollection.Configuration;
                        caEntry.ComparedInventoriesCount = this._inventoriesToCompare.Count;
                        // Every row receives the same list instance, along with the configuration
                        // and the number of compared inventories.
                        caEntry.DisplayOrderList = displayOrderList;
                        exportableArrangements.Add(caEntry);
                    }

                    // The flag is true only for index 1, which is the print path.
                    var handler = new PdfHandler(this._dataCollection, this, exportableArrangements, pdfPrintSelectorSelectedIndex == 1, true, true, ExportType.Pdf, true, true);
                    if (handler.FullyInitialized)
                    {
                        // The dialog is owned by this window's owner rather than by this window.
                        handler.Owner = this.Owner;
                        handler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                        handler.ShowDialog();
                        // History is written only after a successful save, with one entry per
                        // compared inventory and none if the dialog was cancelled.
                        if (handler.Saved)
                        {
                            for (int i = 0; i < this._inventoriesToCompare.Count; i++)
                            {
                                HistoryHandlerController.CreateHistoryExported(this._dataCollection, HistoryParticipatorType.Inventory, this._inventoriesToCompare[i], true);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #region ButtonHandling

        /// <summary>
        /// Handles the Click event of the PdfExport control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PdfExport_Executed(object sender, RoutedEventArgs e)
        {
            // Index 0 is the PDF export path.
            this.PdfPrintExecuted(0);
        }

        /// <summary>
        /// Handles the Click event of the PdfPrint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PdfPrint_Executed(object sender, RoutedEventArgs e)
        {
            // Index 1 is the print path, and it also sets the print flag passed to PdfHandler.
            this.PdfPrintExecuted(1);
        }

        #endregion ButtonHandling

        #region WindowHandling

        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes any splash screen still showing and brings this window to the front once
                // it has loaded.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Closed event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owner window when one was set.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion WindowHandling

        #endregion Event Handlers
    }
}
