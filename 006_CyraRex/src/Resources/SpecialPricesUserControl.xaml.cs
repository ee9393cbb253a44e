/*
 * Lists special prices in a grid and offers import, export, new, edit, copy and delete. The
 * buttons, the context menu and the grid's Delete key all run them through the same routed
 * commands. Initialize must be called once after construction: it translates the buttons, builds
 * the columns from configuration and registers the commands. Setting PredefinedPerson or
 * PredefinedSummary fixes the list's context: it shows the CSV buttons, is handed to the editing
 * dialogs and decides which imported rows are kept. The SpecialPrices list is the grid's items
 * source. Import, copy and delete also change the shared DataCollection.SpecialPrices, while New
 * adds the dialog's result only to the local list.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class SpecialPricesUserControl
    {
        private ArticleSummary _predefinedSummary;

        /// <summary>
        /// Setting this, even to null, makes both CSV buttons visible, and nothing here hides them
        /// again.
        /// </summary>
        public ArticleSummary PredefinedSummary
        {
            get { return _predefinedSummary; }
            set
            { _predefinedSummary = value;
                ButtonCsvExport.Visibility = Visibility.Visible;
                ButtonCsvImport.Visibility = Visibility.Visible;
            }
        }

        private Person _predefinedPerson;
        public Person PredefinedPerson { get { return _predefinedPerson; }
            set { _predefinedPerson = value;
                ButtonCsvExport.Visibility = Visibility.Visible;
                ButtonCsvImport.Visibility = Visibility.Visible;
            } }

        private List<SpecialPrice> _specialPrices;
        /// <summary>
        /// The setter rebinds the grid at once, so assigning a new list is enough to show it. The
        /// constructor sets an empty list so the grid is bound before Initialize runs.
        /// </summary>
        public List<SpecialPrice> SpecialPrices
        {
            get { return _specialPrices; }
            set
            {
                _specialPrices = value;
                this.RefreshDataGrid();
            }
        }



        private DataCollection _dataCollection;
        private Window _owner;

        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Maps command names to commands. Dictionary.Add throws on a repeated key, so
        /// HandleCommandBindings, and with it Initialize, may run only once per instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandImport = new RoutedCommand();
        public RoutedCommand CommandExport = new RoutedCommand();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandCopy = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();

        public SpecialPricesUserControl()
        {
            InitializeComponent();
            SpecialPrices = new List<SpecialPrice>();
        }

        /// <summary>
        /// _dataCollection must be set before HandleTranslation and HandleCommandBindings, because
        /// both read it.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            this.HandleTranslation();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SpecialPriceColumns, true);
            this.HandleCommandBindings();
        }

        /// <summary>
        /// Each command is bound to its click handler and a can-execute check, recorded under its
        /// name and attached to its button. The context menu is built last, so it receives all six
        /// commands.
        /// </summary>
        private void HandleCommandBindings()
        {
            //Import
            CommandBinding commandBindingUpload = new CommandBinding(CommandImport, ButtonImport_Click, CanCreate);
            this.CommandBindings.Add(commandBindingUpload);
            _commandCollection.Add("CommandImport", CommandImport);
            this.ButtonCsvImport.Command = CommandImport;

            //export
            CommandBinding commandBindingExport = new CommandBinding(CommandExport, ButtonExport_Click, CanCreate);
            this.CommandBindings.Add(commandBindingExport);
            _commandCollection.Add("CommandExport", CommandExport);
            this.ButtonCsvExport.Command = CommandExport;

            //New
            CommandBinding CommandBindingNew = new CommandBinding(CommandNew, ButtonNew_Click, CanCreate);
            this.CommandBindings.Add(CommandBindingNew);
            _commandCollection.Add("CommandNew", CommandNew);
            this.ButtonNew.Command = CommandNew;

            //Edit
            CommandBinding CommandBindingEdit = new CommandBinding(CommandEdit, ButtonEdit_Click, CanEdit);
            this.CommandBindings.Add(CommandBindingEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            this.ButtonEdit.Command = CommandEdit;

            //Copy
            CommandBinding commandBindingCopy = new CommandBinding(CommandCopy, this.ButtonCopy_Click, CanCopy);
            this.CommandBindings.Add(commandBindingCopy);
            _commandCollection.Add("CommandCopy", CommandCopy);
            this.ButtonCopy.Command = CommandCopy;

            //Delete
            CommandBinding commandBindingDelete = new CommandBinding(CommandDelete, this.ButtonDelete_Click, CanDelete);
            this.CommandBindings.Add(commandBindingDelete);
            _commandCollection.Add("CommandDelete", CommandDelete);
            this.ButtonDelete.Command = CommandDelete;
            // The Delete key on the grid runs the same command as the delete button, so CanDelete
            // also applies to it.
            this.DataGrid.AddKeyGesture(Key.Delete, ModifierKeys.None, CommandDelete);

            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }

        

        /// <summary>
        /// Import, export and new depend only on the read-only state, not on the selection.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly;
        }
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit and copy need exactly one selected row, while delete accepts any number above
            // zero.
            e.CanExecute = !this.IsReadOnly && this.DataGrid.SelectedItems.Count == 1;
        }
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly && this.DataGrid.SelectedItems.Count == 1;
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly && this.DataGrid.SelectedItems.Count > 0;
        }

        
        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator ControlTranslator = ControlTranslator.Instance(_dataCollection);
            ControlTranslator.TranslateButton(ButtonCsvExport, "GridExport", "ToolTipExportButtonCSV");
            ControlTranslator.TranslateButton(this.ButtonCsvImport, "ButtonImport", "ButtonImport");
            ControlTranslator.TranslateButton(this.ButtonNew, "ButtonNew", "ToolTipButtonNew");
            ControlTranslator.TranslateButton(this.ButtonEdit, "ButtonEdit", "ToolTipButtonEdit");
            ControlTranslator.TranslateButton(this.ButtonCopy, "ButtonCopy", "ToolTipButtonCopy");
            ControlTranslator.TranslateButton(this.ButtonDelete, "ButtonDelete", "ToolTipButtonDelete");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }


        public bool IsReadOnly { get; private set; }
        private string _readOnlyMessage;
        /// <summary>
        /// The buttons are disabled directly here, and the can-execute checks also test IsReadOnly.
        /// As a result, copy and the context menu entries stop working as well, even though
        /// ButtonCopy is not disabled here.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            ButtonCsvExport.IsEnabled = !isReadOnly;
            ButtonCsvImport.IsEnabled = !isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Only a double click on a row opens the editor; clicks on headers or empty space do
        /// nothing. Edit is called directly, so read-only mode is checked here.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var originalSource = e.MouseDevice.DirectlyOver;
                // DirectlyOver is the element under the mouse. Walking up its visual tree to a
                // DataGridRow tells a row apart from headers or empty grid space.
                if (!this.IsReadOnly && originalSource != null && originalSource is FrameworkElement && ((FrameworkElement)originalSource).FindAncestor<System.Windows.Controls.DataGridRow>() != null)
                {
                    // Passing null as the event argument is possible because ButtonEdit_Click
                    // never reads it.
                    this.ButtonEdit_Click(sender, null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handle Button - Import
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var csvimport = new CsvImportHandler(_dataCollection, typeof(SpecialPrice), SpecialPrice.ImportableProperties);
                csvimport.Owner = _owner;
                csvimport.ShowDialog();
                // The splash screen appears only after the import dialog closes, and the finally
                // block stops it on every path.
                SplashScreenFactory.ShowSplashScreen();
                if (csvimport.Saved)
                {
                    // With a predefined person, rows without an article summary are skipped, rows
                    // without a person receive the predefined one and are marked changed, and rows
                    // with another person are skipped. With only a predefined summary, rows need a
                    // person, a missing summary is filled in and other summaries are skipped. With
                    // neither set, nothing is kept. For example, with person P, a row with summary
                    // S and no person becomes P's and is stored.
                    for (int i = 0; i < csvimport.Importer.ImportedObjects.Count; i++)
                    {
                        SpecialPrice spp = csvimport.Importer.ImportedObjects[i] as SpecialPrice;
                        if (this.PredefinedPerson != null)
                        {
                            if (spp.ArticleSummary != null)
                            {
                                if(spp.Person == null)
                                {
                                    spp.Person = this.PredefinedPerson;
                                    spp.HasChanged = true;
                                }
                                if (spp.Person == this.PredefinedPerson)
                                {
                                    // A kept row is stored, added to the shared and local lists,
                                    // and logged as created, in that order.
                                    StoringProcessor.HandleStorable(spp);
                                    this._dataCollection.SpecialPrices.Add(spp);
                                    this.SpecialPrices.Add(spp);
                                    HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.SpecialPrice, (SpecialPrice)csvimport.Importer.ImportedObjects[i]);
                                }
                            }
                        }
                        else if (this.PredefinedSummary != null && spp.Person != null)
                        {
                            if (spp.ArticleSummary == null)
                            {
                                spp.ArticleSummary = this.PredefinedSummary;
                                spp.HasChanged = true;
                            }
                            if (spp.ArticleSummary == this.PredefinedSummary)
                            {
                                StoringProcessor.HandleStorable(spp);
                                this._dataCollection.SpecialPrices.Add(spp);
                                this.SpecialPrices.Add(spp);
                                // The same kept row is stored, added to both lists and logged as
                                // created, exactly as in the predefined person branch.
                                HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.SpecialPrice, (SpecialPrice)csvimport.Importer.ImportedObjects[i]);
                            }
                        }
                    }
                    // The grid is refreshed once after the loop, not once for each row.
                    this.RefreshDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally { SplashScreenFactory.StopSplashScreen(); }
        }

        /// <summary>
        /// Handle Button - Export
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                 
                List<IExportable> exportableobjects = new List<IExportable>();
                // The export takes the grid's Items, meaning the rows the grid currently holds,
                // not _specialPrices directly.
                foreach (var item in this.DataGrid.Items)
                {
                    exportableobjects.Add((SpecialPrice)item);
                }

                List<Property> properties = ExportableController.GetExportablePropertiesForOwnerType(_dataCollection.Configuration, OwnerType.SpecialPrice, this._dataCollection.ExportableProperties);
                CSVAndExcelHandler csvhandler = new CSVAndExcelHandler();
                csvhandler.InitializeCsvMode(_dataCollection, exportableobjects, OwnerType.SpecialPrice, properties, true, false);
                csvhandler.Owner = _owner;
                csvhandler.ShowDialog();
                // Exported history is written for every grid row, but only when the dialog reports
                // that it saved.
                if (csvhandler.Saved)
                {
                    for (int i = 0; i < this.DataGrid.Items.Count; i++)
                    {
                        HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.SpecialPrice, this.DataGrid.Items[i] as SpecialPrice);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Add new SpecialPrice
        /// </summary>
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog receives the predefined person and summary, so a new price can start
                // in this list's context.
                SpecialPriceHandler specialPriceHandler = new SpecialPriceHandler(_dataCollection, this.PredefinedPerson, this.PredefinedSummary);
                specialPriceHandler.Owner = _owner;
                specialPriceHandler.ShowDialog();
                if (specialPriceHandler.Saved)
                {
                    // Only the local list is updated here; the dialog's result is not stored or
                    // added to the data collection in this method.
                    this.SpecialPrices.Add(specialPriceHandler.SpecialPrice);
                    this.RefreshDataGrid();
                }
               
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// edit SpecialPrice
        /// </summary>
        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedItem is the first selected row, and CanEdit already requires exactly
                // one.
                if (this.DataGrid.SelectedItem != null)
                {
                    SpecialPriceHandler specialPriceHandler = new SpecialPriceHandler(_dataCollection, (SpecialPrice)this.DataGrid.SelectedItem, this.PredefinedPerson, this.PredefinedSummary);
                    specialPriceHandler.Owner = _owner;
                    specialPriceHandler.ShowDialog();
                    if (specialPriceHandler.Saved)
                    {
                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// copy SpecialPrice
        /// </summary>
        private void ButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGrid.SelectedItem != null)
                {
                    // The copy starts as loaded, not stored and unchanged, and Clone then fills it
                    // from the selected price. The copy is then stored, added to both lists and
                    // logged as created, just like an imported row.
                    SpecialPrice copySpecialPrice = new SpecialPrice();
                    copySpecialPrice.IsLoaded = true;
                    copySpecialPrice.IsStored = false;
                    copySpecialPrice.HasChanged = false;
                    ((SpecialPrice)this.DataGrid.SelectedItem).Clone(ref copySpecialPrice);
                    StoringProcessor.HandleStorable(copySpecialPrice);
                    this._dataCollection.SpecialPrices.Add(copySpecialPrice);
                    this.SpecialPrices.Add(copySpecialPrice);
                    HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.SpecialPrice, copySpecialPrice);
                    this.RefreshDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// delete SpecialPrice
        /// </summary>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGrid.SelectedItem != null)
                {
                    // The confirmation dialog comes first. The splash screen starts whatever the
                    // answer is, and the finally block stops it.
                    MessageBoxResult result = PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, OwnerType.SpecialPrice.DisplayName);
                    int i = 0;
                    SplashScreenFactory.ShowSplashScreen();
                    if (result == MessageBoxResult.OK)
                    {
                        // Progress counts up over the selection; with 3 rows selected it reports 1
                        // of 3, 2 of 3, then 3 of 3. Each price is flagged deleted before it is
                        // stored, and it is removed from the shared list.
                        foreach (SpecialPrice special in this.DataGrid.SelectedItems)
                        {
                            i++;
                            SplashScreenFactory.SetProgress(i, this.DataGrid.SelectedItems.Count);
                            special.IsDeleted = true;
                            this._dataCollection.SpecialPrices.Remove(special);
                            StoringProcessor.HandleStorable(special);
                        }
                        // The local list is rebuilt without the deleted entries only after the
                        // loop, so SelectedItems does not change while it is being walked. The
                        // setter then rebinds the grid.
                        this.SpecialPrices = this.SpecialPrices.Where(s => s.IsDeleted == false).ToList();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally { SplashScreenFactory.StopSplashScreen(true, _owner); }
        }

        /// <summary>
        /// A List sends no change notices, so this reassigns the source and calls Items.Refresh to
        /// make the grid read the list again after items are added or removed.
        /// </summary>
        public void RefreshDataGrid()
        {
            this.DataGrid.ItemsSource = this.SpecialPrices;
            this.DataGrid.Items.Refresh();
        }
    }
}
