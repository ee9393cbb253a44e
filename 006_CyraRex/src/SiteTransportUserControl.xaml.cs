/*
 * Shows site order entries and site-type transport processes in two data grids, and lets the user
 * bundle selected orders into new transport processes, delete orders, and edit or ship processes
 * through ribbon commands. The constructor wires the commands, translates labels, renders grid
 * columns and fills both grids, then hides the loading spinner once the loading check reports
 * everything loaded. Handlers that change data finish by calling ReRenderDataGrid, which rebuilds
 * both item sources from the shared DataCollection using the ribbon search text and selections.
 * Exceptions in handlers are logged rather than rethrown.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;

namespace CyraRex
{
    public partial class SiteTransportUserControl : UserControl, ITabUserControl, IRefreshable
    {
        #region Initialization

        /// <summary>
        /// Parent window passed to the delete confirmation dialog and set as Owner of the edit
        /// dialog.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source that the grids read from and that the wizard and delete handlers
        /// write to.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        // Identification as a string to differentiate between different TabitemControls
        public string Identification { get; set; }
        #region Commands
        #region AutomaticCommands
        /// <summary>
        /// Only the wizard and delete commands get handlers from this class; edit and ship use the
        /// shared bindings from TransportProcessCommands.
        /// </summary>
        public RoutedCommand CommandWizardTransportProcess = new RoutedCommand();
        public RoutedCommand CommandDeleteSiteOrderEntry = new RoutedCommand();
        public RoutedCommand CommandEditTransportProcess = new RoutedCommand();
        public RoutedCommand CommandShipTransportProcess = new RoutedCommand();
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so HandleCommandBindings must run only once
        /// per instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get => _commandCollection;
        }
        #endregion

        #region ManualCommands
        //none
        #endregion
        #endregion

        #region Bindings
        #region AutomaticBindings
        //none
        #endregion
        #region ManualBindings
        private Dictionary<string, Binding> _bindingCollection = new Dictionary<string, Binding>();
        #endregion

        /// <summary>
        /// Nothing in this class adds entries to this collection.
        /// </summary>
        public Dictionary<string, Binding> BindingCollection
        {
            get => _bindingCollection;
        }
        #endregion

        /// <summary>
        /// InitializeComponent must come first because every later step touches named controls, and
        /// the fields must be assigned before TranslateControls and the grid setup read
        /// _dataCollection.
        /// </summary>
        public SiteTransportUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            HandleCommandBindings();
            TranslateControls();
            InitializeDatagridTransportProcesses();

            // Pressing Enter in the search box or the limit field re-renders the grids.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            this.Ribbon.NumericUpDownLimit.KeyDown += TextBoxSearch_KeyDown;
            // Click is assigned rather than subscribed with +=, so it replaces any handler set
            // before.
            this.Ribbon.ResetButton.Click = Ribbon_ClickReset;

            //Loading
            //Lade Spinner anzeigen, sobald alles geladen ist, Spinner verschwinden lassen
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () => { Dispatcher.Invoke((() => { Initialize(); InitialLoadingSpinner.Visibility = Visibility.Collapsed; })); });
        }

        private void Initialize()
        { 
        }
        
        /// <summary>
        /// Keys other than Return are ignored, and nothing happens while _dataCollection is null.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region HandleCommandBindings

        #region AutomaticCommandBindings

        /// <summary>
        /// The wizard and delete bindings are created here with local handlers, while edit and ship
        /// reuse static bindings and commands, so their handlers live in TransportProcessCommands.
        /// </summary>
        private void HandleCommandBindings()
        {
            //Create a binding.
            CommandBinding newTransportProcessCommandBinding = new CommandBinding(CommandWizardTransportProcess, CommandWizardTransportProcessExecuted);

            //Add this binding to the collection of bindings.
            CommandBindings.Add(newTransportProcessCommandBinding);

            //Add this to the collection of commands.
            _commandCollection.Add("CommandWizard", CommandWizardTransportProcess);

            //Announce the command to its button.
            Ribbon.WizardButton.Command = CommandWizardTransportProcess;

            //Create a binding.
            CommandBinding deleteSiteOrderEntryBinding = new CommandBinding(CommandDeleteSiteOrderEntry, CommandDeleteSiteOrderEntryExecuted);

            //Add this binding to the collection of bindings.
            CommandBindings.Add(deleteSiteOrderEntryBinding);

            //Add this to the collection of commands.
            _commandCollection.Add("CommandDeleteSiteOrderEntry", CommandDeleteSiteOrderEntry);


            //Announce the command to its button.
            Ribbon.DeleteButton.Command = CommandDeleteSiteOrderEntry;

            CommandBindings.Add(TransportProcessCommands.EditBinding);

            Ribbon.EditTransportProcessButton.Command = TransportProcessCommands.Edit;

            _commandCollection.Add("CommandEdit", TransportProcessCommands.Edit);

            // Edit also gets a key gesture on E; ship gets only its button.
            Auxiliaries.AddKeyGesture(this, Key.E, TransportProcessCommands.Edit);

            //Ship Transport Process
            CommandBindings.Add(TransportProcessCommands.ShipBinding);

            Ribbon.ShipTransportProcessButton.Command = TransportProcessCommands.Ship;

            _commandCollection.Add("CommandShipTransportProcess", TransportProcessCommands.Ship);
        }

        /// <summary>
        /// After the user confirms, each selected order is flagged IsDeleted, removed from the
        /// shared collection and passed to StoringProcessor so the flag is persisted. The grid's
        /// items are a separate list built by ToList, so removing from SiteOrderEntries does not
        /// change SelectedItems during the loop.
        /// </summary>
        private void CommandDeleteSiteOrderEntryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, nameof(SiteOrderEntry)) == MessageBoxResult.OK)
                {
                    foreach(var dataRow in DataGridOrders.SelectedItems.Cast<SiteOrderEntry>())
                    {
                        dataRow.IsDeleted = true;
                        _dataCollection.SiteOrderEntries.Remove(dataRow);
                        StoringProcessor.HandleStorable(dataRow);
                    }

                    // Re-rendering rebuilds the order list without the removed entries.
                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        #endregion

        /// <summary>
        /// SelectedItem is cast with as, so a missing or non-process selection reaches the handler
        /// as null. After the dialog closes, this grid and the warehouse tab are refreshed, because
        /// editing can change data shown in both.
        /// </summary>
        private void CommandEditTransportProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                new TransportProcessHandler(_dataCollection, DataGridProcesses.SelectedItem as TransportProcess) { Owner = this._owner }.ShowDialog();
                ReRenderDataGrid();
                TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Warehouse);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Translation

        private void TranslateControls()
        {
            // translate ribbon
            Ribbon.TranslateControls(_owner, _dataCollection);

            NoDataLabelOrders.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        #endregion

        #region CommandWizardTransportProcess

        /// <summary>
        /// Selected orders are grouped by TargetDate, and each group becomes one new process. For
        /// example, three selected orders, two dated A and one dated B, yield two processes, each
        /// holding one anonymous shipment that contains one anonymous package.
        /// </summary>
        private void CommandWizardTransportProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (var group in DataGridOrders.SelectedItems.Cast<SiteOrderEntry>().GroupBy(soe => soe.TargetDate))
                {
                    TransportProcess newTransportProcess = new TransportProcess();
                    newTransportProcess.TransportProcessType = TransportProcessType.Site;

                    TransportShipment newTransportShipment = new TransportShipment();
                    TransportPackage newTransportPackage = new TransportPackage();

                    newTransportPackage.IsAnonymous = true;
                    newTransportShipment.IsAnonymous = true;

                    newTransportShipment.TransportPackages.Add(newTransportPackage);
                    newTransportProcess.Shipments.Add(newTransportShipment);

                    newTransportProcess.TargetDate = group.Key;

                    foreach (var dataRow in group)
                    {
                        // Each order is marked done and its process is resolved by hash code; the
                        // process is loaded and augmented before its Positions are indexed by the
                        // order's PositionHashcode.
                        dataRow.IsDone = true;
                        dataRow.Process = _dataCollection.GetProcess(dataRow.ProcessHashcode);

                        if (dataRow.Process != null)
                        {
                            dataRow.Process.LoadWithCache();
                            dataRow.Process.AugmentAll(_dataCollection);
                            dataRow.Position = dataRow.Process.Positions[dataRow.PositionHashcode];
                        }

                        // If no process was found, Position is not looked up and ArticleSummary
                        // may be null; the charged amount always comes from the order's Quantity.
                        newTransportPackage.Positions.Add(new TransportPosition() { SourcePositionHashcode = dataRow.PositionHashcode, ArticleSummary = dataRow.Position?.ArticleSummary, ChargedAmount = dataRow.Quantity });
                    }

                    // The number is assigned before storing, so the stored process carries it.
                    TransportController.AssignGenericNumber(_dataCollection, newTransportProcess);

                    StoringProcessor.HandleStorable(newTransportPackage);
                    StoringProcessor.HandleStorable(newTransportShipment);
                    StoringProcessor.HandleStorable(newTransportProcess);

                    // AddUnique puts the new objects into the shared collections, which lets
                    // ReRenderDataGrid show the new process.
                    _dataCollection.TransportPackages.AddUnique(newTransportPackage);
                    _dataCollection.TransportShipments.AddUnique(newTransportShipment);
                    _dataCollection.TransportProcesses.AddUnique(newTransportProcess);
                }

                // The grids are re-rendered once, after all groups are processed.
                ReRenderDataGrid();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        #endregion

        #region Filter

        private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetFilter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the search text is cleared; the warehouse and process selections keep their values.
        /// </summary>
        private void ResetFilter()
        {
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
            ReRenderDataGrid();
        }

        private void Ribbon_FilterChanged(object sender, EventArgs e)
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Both grids are rebuilt from scratch: each ItemsSource is cleared, then reassigned.
        /// </summary>
        public void ReRenderDataGrid()
        {
            DataGridProcesses.ItemsSource = null;

            if (!string.IsNullOrEmpty(this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text))
                DataGridProcesses.ItemsSource = _dataCollection.TransportProcesses.Where(tp => tp.TransportProcessType == TransportProcessType.Site && tp.Identifier.Contains(this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text));
            else
                DataGridProcesses.ItemsSource = _dataCollection.TransportProcesses.Where(tp => tp.TransportProcessType == TransportProcessType.Site);

            // The process grid's source is a lazy LINQ query, so Refresh re-enumerates it against
            // the current collection.
            DataGridProcesses.Items.Refresh();


            DataGridOrders.ItemsSource = null;

            // The orders are copied into a list, so the grid shows a snapshot; later changes to
            // SiteOrderEntries appear only after the next re-render.
            var dataOrders = _dataCollection.SiteOrderEntries.ToList();

            // SelectedItem is typed as object, so == compares references and matches only the
            // identical warehouse instance.
            if (this.Ribbon.ComboBoxFrom.SelectedItem != null)
                dataOrders = dataOrders.Where(e => e.SourceWarehouse == this.Ribbon.ComboBoxFrom.SelectedItem).ToList();

            if (this.Ribbon.ComboBoxTo.SelectedItem != null)
                dataOrders = dataOrders.Where(e => e.TargetWarehouse == this.Ribbon.ComboBoxTo.SelectedItem).ToList();

            // Orders are matched by process hash code rather than by a process reference.
            if (this.Ribbon.ProcessChooseUserControl.SelectedItem != null)
                dataOrders = dataOrders.Where(e => e.ProcessHashcode == this.Ribbon.ProcessChooseUserControl.SelectedItem.Hashcode).ToList();

            DataGridOrders.ItemsSource = dataOrders;
        }
        #endregion

        #region DataGrid

        /// <summary>
        /// Columns must be rendered from the configuration before the first fill; the process grid
        /// also passes OwnerType.TransportProcess.
        /// </summary>
        private void InitializeDatagridTransportProcesses()
        {
            DataGridControls.RenderDataGridColumns(DataGridOrders, _dataCollection.Configuration.SiteOrderEntryColumns);
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.TransportProcessColumns, OwnerType.TransportProcess);
            ReRenderDataGrid();
        }
        #endregion

        /// <summary>
        /// Entry point for external refreshes through IRefreshable; errors are logged instead of
        /// propagating to the caller.
        /// </summary>
        public void Refresh()
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
