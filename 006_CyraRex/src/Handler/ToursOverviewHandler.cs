/*
 * A WPF window lists the tours from a shared DataCollection in a DataGrid and lets the user
 * create, edit, delete, export, print and map them. The constructor translates labels, builds the
 * grid columns bound to the collection's Tours, then wires seven routed commands to the buttons,
 * and the CanExecute handlers read the grid's current selection. Create, edit and map open modal
 * child windows owned by this window. When a child reports Saved, the handler reloads or renumbers
 * the data and rebinds the grid. Deletion flags tours and their destinations as deleted and hands
 * them to StoringProcessor before dropping them from the in-memory list.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ToursOverviewHandler.xaml
    /// </summary>
    public partial class ToursOverviewHandler : Window
    {
        /// <summary>
        /// Shared data source for tours, settings and configuration. Edits and deletions here
        /// change it directly, so other users of the same instance see the changes.
        /// </summary>
        private DataCollection _dataCollection;
        public RoutedCommand CommandClose = new RoutedCommand();
        public RoutedCommand CommandNewTour = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandExportPDF = new RoutedCommand();
        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandOpenMap = new RoutedCommand();
        /// <summary>
        /// Maps a name to each command and is filled only by HandleCommandBindings. Dictionary.Add
        /// throws ArgumentException on a duplicate key, so calling HandleCommandBindings a second
        /// time fails.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ToursOverviewHandler"/> class.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        public ToursOverviewHandler(DataCollection dataCollection)
        {
            // Must run first, because the steps below use the named controls it creates.
            InitializeComponent();
            _dataCollection = dataCollection;
            // TranslateControls reads the _dataCollection field as well as its argument, so the
            // field has to be assigned before this call.
            TranslateControls(dataCollection);
            InitializeDataGrid();
            HandleCommandBindings();
        }

        /// <summary>
        /// Uses the window startup location, true which means the center of screen
        /// Otherwise the center of the owner
        /// </summary>
        /// <param name="useCenterScreen">if set to <c>true</c> [use center screen].</param>
        public void UseCenterScreenAsWindowStartupLocation(bool useCenterScreen)
        {
            WindowStartupLocation = useCenterScreen ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Each block registers the binding on the window, records the command by name and assigns
        /// it to its button, so the button enables and disables itself from the binding's
        /// CanExecute handler.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbNew = new CommandBinding(CommandNewTour, CommandNewTourExecuted);
            CommandBindings.Add(cbNew);
            _commandCollection.Add("CommandNew", CommandNewTour);
            this.ButtonNewTour.Command = CommandNewTour;

            CommandBinding cbDelete = new CommandBinding(CommandDelete, CommandDeleteExecuted, CanDelete);
            CommandBindings.Add(cbDelete);
            _commandCollection.Add("CommandDelete", CommandDelete);
            this.ButtonDeleteSelection.Command = CommandDelete;

            CommandBinding cbClose = new CommandBinding(CommandClose, CommandCloseExecuted);
            this.CommandBindings.Add(cbClose);
            _commandCollection.Add("CommandClose", CommandClose);
            this.ButtonClose.Command = CommandClose;

            CommandBinding cbEdit = new CommandBinding(CommandEdit, CommandEditExecuted, CanEdit);
            this.CommandBindings.Add(cbEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            this.ButtonEditTour.Command = CommandEdit;

            // PDF export and printing share CanPrint, so both are enabled by any selection.
            CommandBinding cbExporPDF = new CommandBinding(CommandExportPDF, CommandExportPDFExecuted, CanPrint);
            this.CommandBindings.Add(cbExporPDF);
            _commandCollection.Add("CommandExportPDF", CommandExportPDF);
            this.ButtonExportPDF.Command = CommandExportPDF;

            CommandBinding cbExporPrint = new CommandBinding(CommandExportPrint, CommandExportPrintExecuted, CanPrint);
            this.CommandBindings.Add(cbExporPrint);
            _commandCollection.Add("CommandExportPrint", CommandExportPrint);
            this.ButtonExportPrint.Command = CommandExportPrint;

            CommandBinding cbOpenMap = new CommandBinding(CommandOpenMap, CommandOpenMapExecuted, CanOpenMap);
            this.CommandBindings.Add(cbOpenMap);
            _commandCollection.Add("CommandOpenMap", CommandOpenMap);
            this.ButtonMap.Command = CommandOpenMap;
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires exactly one selected row. With two rows selected, SelectedItem is still
            // non-null but Count is 2, so editing stays disabled.
            e.CanExecute = this.DataGridTours.SelectedItem != null && this.DataGridTours.SelectedItems.Count == 1;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any selection enables deletion, and every selected tour is then deleted.
            e.CanExecute = this.DataGridTours.SelectedItem != null;
        }

        private void CanPrint(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridTours.SelectedItem != null;
        }

        private void CanOpenMap(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs a single selected tour and a maps API key that is not blank. A key made only
            // of spaces disables the command.
            e.CanExecute = this.DataGridTours.SelectedItems.Count == 1 && !String.IsNullOrWhiteSpace(_dataCollection.IxriNoSettings.GoogleMapsApiKey);
        }

        private void CommandExportPrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Index 1 selects printing, and showOptions true makes the options dialog appear.
            PdfPrintExportExecuted(1, true);
        }

        private void CommandExportPDFExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportExecuted(0, true);
        }

        private void CommandEditExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The third argument is true when the maps API key is missing or blank, which is the
            // opposite of the condition CanOpenMap requires.
            TourHandler tourHandler = new TourHandler(_dataCollection, this.DataGridTours.SelectedItem as Tour, String.IsNullOrWhiteSpace(_dataCollection.IxriNoSettings.GoogleMapsApiKey))
            {
                Owner = this
            };
            tourHandler.ShowDialog();
            // Tours and destinations are reloaded only after a save; after a cancel nothing is
            // reloaded.
            if (tourHandler.Saved)
            {
                // Reloading comes before ReRenderDataGrid so that the rebind picks up the fresh
                // Tours.
                _dataCollection.GetAllTours();
                _dataCollection.GetAllTourDestinations();
                ReRenderDataGrid();
            }
        }

        private void CommandCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Any exception from closing is logged rather than propagated.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // For each selected tour, its destinations are flagged and stored first, and then the
            // tour itself is flagged, removed from the in-memory list and stored.
            for (int i = 0; i < this.DataGridTours.SelectedItems.Count; i++)
            {
                Tour tour = this.DataGridTours.SelectedItems[i] as Tour;
                tour.TourDestinations.ForEach(td => td.IsDeleted = true);
                tour.TourDestinations.ForEach(td => StoringProcessor.HandleStorable(td));
                tour.IsDeleted = true;
                _dataCollection.Tours.Remove(tour);
                StoringProcessor.HandleStorable(tour);
            }
            // Rebinds once after the loop so the grid shows the removals.
            ReRenderDataGrid();
        }

        private void CommandNewTourExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The cast on null selects the TourHandler overload that takes a customer list rather
            // than the one that takes a Tour, as used in CommandEditExecuted.
            TourHandler tourHandler = new TourHandler(_dataCollection, (List<Customer>)null, String.IsNullOrWhiteSpace(_dataCollection.IxriNoSettings.GoogleMapsApiKey))
            {
                Owner = this
            };
            tourHandler.ShowDialog();
            if (tourHandler.Saved)
            {
                _dataCollection.GetAllTours();
                _dataCollection.GetAllTourDestinations();
                ReRenderDataGrid();
            }
        }

        private void CommandOpenMapExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The command path guarantees a single selection through CanOpenMap.
            Tour tour = this.DataGridTours.SelectedItem as Tour;
            CustomerMapTourPlanHandler customerMapTourPlan = new CustomerMapTourPlanHandler(_dataCollection, tour);
            customerMapTourPlan.Owner = this;
            customerMapTourPlan.ShowDialog();
            if (customerMapTourPlan.Saved)
            {
                // Destinations that the map dialog removed are passed to StoringProcessor here.
                foreach (var deletedTourDestination in customerMapTourPlan.deletedTourDestinations)
                {
                    StoringProcessor.HandleStorable(deletedTourDestination);
                }

                // Renumbers Order from 1 in list order; for example, three remaining destinations
                // get 1, 2 and 3. The renumbered destinations are not stored in this method.
                int counter = 1;
                foreach (TourDestination destination in tour.TourDestinations)
                {
                    destination.Order = counter++;
                }

                ReRenderDataGrid();
            }
        }

        /// <summary>
        /// Translates all controls to the selected language
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        public void TranslateControls(DataCollection dataCollection)
        {
            // The culture is initialized before the translator instance is fetched.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator tr = ControlTranslator.Instance(dataCollection);
            this.Title = tr.TranslateCode("TitleTourOverviewHandler");
            // The no-data label is read straight from the translation collection instead of going
            // through the translator.
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            tr.TranslateButton(this.ButtonNewTour, "ButtonNew");
            tr.TranslateButton(this.ButtonDeleteSelection, "ButtonRemove");
            tr.TranslateButton(this.ButtonClose, "ButtonClose");
            tr.TranslateButton(this.ButtonEditTour, "ButtonEdit");
            tr.TranslateButton(this.ButtonExportPDF, "ButtonPdf");
            tr.TranslateButton(this.ButtonExportPrint, "ButtonPrint");
        }

        /// <summary>
        /// pdfPrintSelectorSelectedIndex is 0 for PDF and 1 for print. When showOptions is false,
        /// the dialog is skipped and the export runs directly.
        /// </summary>
        private void PdfPrintExportExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            try
            {
                // With no selection nothing is exported, but the finally block still stops the
                // splash screen.
                if (this.DataGridTours.SelectedItem != null)
                {
                    List<IExportable> exportables = new List<IExportable>();
                    // The foreach casts each item to Tour. A non-Tour item would throw
                    // InvalidCastException, which the catch below logs.
                    foreach (Tour tour in this.DataGridTours.SelectedItems)
                        exportables.Add(tour);

                    // The print flag passed here is true only when the index is 1.
                    IxriNo.Visuals.Handler.PdfHandler pdfhandler = new IxriNo.Visuals.Handler.PdfHandler(_dataCollection, this, exportables, pdfPrintSelectorSelectedIndex == 1, true, false, ExportType.Pdf, true, true);
                    // If the handler did not fully initialize, no dialog or export happens.
                    if (pdfhandler.FullyInitialized)
                    {
                        pdfhandler.Owner = this;
                        pdfhandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex; // 0=>Pdf,1=Print
                        // Prefers the last printer used from configuration. Otherwise a new
                        // PrinterSettings supplies the system default printer's name.
                        if (!String.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterCustomer))
                            pdfhandler.PrinterName = _dataCollection.Configuration.LastUsedPrinterCustomer;
                        else
                        {
                            System.Drawing.Printing.PrinterSettings ps = new System.Drawing.Printing.PrinterSettings();
                            pdfhandler.PrinterName = ps.PrinterName;
                        }

                        if (showOptions)
                            pdfhandler.ShowDialog();
                        else
                        {
                            pdfhandler.ShowOptions = false;
                            pdfhandler.DoExport();
                        }

                        // Do proper hiding of SplashScreen after finishing all exports
                        IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Busy);
                        // Shows a busy splash with a translated export message, which the finally
                        // block then stops.
                        IxriNo.Visuals.Resources.SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageExport"));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs on every path, including exceptions and an empty selection.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }
        }

        private void InitializeDataGrid()
        {
            // Clearing first keeps repeated initialization from duplicating columns.
            DataGridTours.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGridTours, _dataCollection.Configuration.TourColumns, true);
            // Binds the grid directly to the collection's Tours list.
            DataGridTours.ItemsSource = _dataCollection.Tours;
        }

        public void ReRenderDataGrid()
        {
            // Assigning the same list again would not change the dependency property. Setting null
            // first forces the grid to rebuild its rows from the current contents.
            DataGridTours.ItemsSource = null;
            DataGridTours.ItemsSource = _dataCollection.Tours;
        }

        private void DataGridTours_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The element directly under the mouse decides which action the double-click
                // triggers.
                IInputElement o = e.MouseDevice.DirectlyOver;
                if (o != null && o is FrameworkElement)
                {
                    // A double-click inside a row opens the edit dialog. The handler is called
                    // directly with null arguments, bypassing the CanEdit check.
                    if (((FrameworkElement)o).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEditExecuted(null, null);
                    }
                    else
                    {
                        // Outside any row, a double-click on an element whose parent is a Border
                        // starts a new tour.
                        DependencyObject dependencyObject = ((FrameworkElement)o).Parent;
                        if (dependencyObject is Border)
                        {
                            CommandNewTourExecuted(null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // Runs when the window source is initialized, before the window is first shown,
                // and logs any failure.
                this.HideMinimizeButton();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any splash screen still showing once the window has loaded, then brings
                // this window to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    // On close, focus returns to the owner window if one is set.
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
