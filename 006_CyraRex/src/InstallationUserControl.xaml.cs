/*
 * Shows confirmed selling processes in a WPF data grid and offers ribbon commands to edit or plan
 * the selected process, create a site order from it, open a fast receipt note dialog and reset the
 * search text. The constructor stores the owner window and data collection, then binds each routed
 * command to its handler and ribbon button, translates labels and renders the grid columns before
 * the first fill. The grid is rebuilt only by ReRenderDataGrid, which runs after a Return key
 * press in the search box, a filter reset, an edit or planning dialog closing, and each external
 * Refresh call. Double-clicking a row sends the user down the same path as the edit button.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals;
using CyraRex.Handler;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for InstallationUserControl.xaml
    /// </summary>
    public partial class InstallationUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, IRefreshable
    {
        /// <summary>
        /// Set as Owner on each dialog opened from the ribbon commands.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Supplies configuration, translations, the current user's rights and the Processes list;
        /// the constructor dereferences it while translating and rendering, so it must be non-null
        /// there.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Set to true only while ResetFilter clears the search text, then set back to false.
        /// </summary>
        private bool _lockFilter;

        public string Identification { get; set; }

        #region INotifyPropertyChanged interface
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged interface

        #region Command declarations
        /// <summary>
        /// Each instance owns its own commands, and HandleCommandBindings ties each one to its
        /// handler and ribbon button.
        /// </summary>
        public RoutedCommand CommandNewSiteOrder = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcessPlanning = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        public RoutedCommand CommandTransportPackageFastReceiptNote = new RoutedCommand();


        /// <summary>
        /// Filled through Dictionary.Add, so a second HandleCommandBindings call would throw on the
        /// duplicate "CommandEdit" key.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, RoutedCommand> _commandCollection = new System.Collections.Generic.Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Emptied by CleanUpGarbage after the commands of every listed menu have been cleared.
        /// </summary>
        public System.Collections.Generic.List<System.Windows.Controls.ContextMenu> _contextMenus = new System.Collections.Generic.List<System.Windows.Controls.ContextMenu>();

        #endregion Command declarations

        /// <summary>
        /// InitializeComponent must run first, because the later steps reach into Ribbon and
        /// DataGridProcesses; a null dataCollection throws here, since the handlers' null checks do
        /// not cover the constructor.
        /// </summary>
        public InstallationUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            this.InitializeComponent();
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.Identification = identification;

            this.Initialize();
            this.HandleCommandBindings();
            this.TranslateControls();
            this.InitializeDatagridProcesses();

            // Only Return starts a search; typing by itself does not refilter the grid.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(this.TextBoxSearch_KeyDown);
        }

        private void Initialize()
        {

        }


        /// <summary>
        /// Exceptions are logged and swallowed; because ReRenderDataGrid clears ItemsSource first,
        /// a failure part way leaves the grid empty.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same refilter as the Return key, for a routed search command.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public System.Collections.Generic.Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return this._commandCollection; }
        }

        /// <summary>
        /// Handles the command bindings.
        /// The birding of RoutedCommands to the CommandBindings of the UserControl
        /// Furthermore add CommandBindings to the buttons of the ribbon group
        /// </summary>
        private void HandleCommandBindings()
        {
            #region Edit
            // The edit button and the E key gesture both depend on CanEditProcess, and the command
            // is also published under "CommandEdit" in CommandCollection.
            CommandBinding cbEditProcess = new CommandBinding(this.CommandEditProcess, this.CommandEditProcessExecuted, this.CanEditProcess);
            this.CommandBindings.Add(cbEditProcess);
            this.Ribbon.EditButton.Command = this.CommandEditProcess;
            this._commandCollection.Add("CommandEdit", this.CommandEditProcess);
            Auxiliaries.AddKeyGesture(this, Key.E, this.CommandEditProcess);

            // No CanExecute handler, so the planning button stays enabled; its handler ignores the
            // click when no Process is selected.
            CommandBinding cbEditProcessPlanning = new CommandBinding(this.CommandEditProcessPlanning, this.CommandEditProcessPlanningExecuted);
            this.CommandBindings.Add(cbEditProcessPlanning);
            this.Ribbon.EditPlanningButton.Command = this.CommandEditProcessPlanning;

            // Creating a site order is gated by the same rule as editing.
            CommandBinding cbEdit = new CommandBinding(this.CommandNewSiteOrder, this.CommandNewSiteOrderExecuted, this.CanEditProcess);
            this.CommandBindings.Add(cbEdit);
            this.Ribbon.NewButton.Command = this.CommandNewSiteOrder;

            //FastReceiptNote
            CommandBinding cbFRN = new CommandBinding(this.CommandTransportPackageFastReceiptNote, this.CommandTransportPackageFastReceiptNote_Executed);
            this.CommandBindings.Add(cbFRN);
            // The fast receipt note does not depend on the grid selection.
            this.Ribbon.ConvertButton.Command = this.CommandTransportPackageFastReceiptNote;          
            #endregion Edit

            #region Filtern
            CommandBinding cbReset = new CommandBinding(this.CommandResetFilter, this.Ribbon_ClickReset);
            this.CommandBindings.Add(cbReset);
            this.Ribbon.ResetButton.Command = this.CommandResetFilter;
            #endregion Filtern
        }
        /// <summary>
        /// Enabled only with exactly one selected row and the EDIT right on processes; for example,
        /// two selected rows give Count 2, so both the edit and new-site-order buttons are
        /// disabled.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = DataGridProcesses.SelectedItems != null && DataGridProcesses.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT"); }

        /// <summary>
        /// The grid is not rebuilt afterwards, because this dialog does not take a selected
        /// process.
        /// </summary>
        private void CommandTransportPackageFastReceiptNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TransportPackageFastReceiptNoteHandler handler = new TransportPackageFastReceiptNoteHandler()
                {
                    Owner = this._owner
                };
                handler.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Translates the controls.
        /// </summary>
        private void TranslateControls()
        {
            // Both labels come from the configured translation collection, using the keys
            // "Process" and "NoDataFound".
            this.Ribbon.TranslateControls(this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation("Process"));
            this.NoDataLabelProcesses.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #region Commands

        #region Edit

        private void CommandEditProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The cast yields null when the selection is not a Process, and the handler
                // receives that value unchanged.
                var items = this.DataGridProcesses.SelectedItem as IxriNo.DataWarehouse.Models.Storable.Process;
                var handler = new InstallationHandler(this._dataCollection, items);
                handler.Owner = this._owner;
                handler.ShowDialog();

                // Rebuilt after the modal dialog closes so that edits show in the grid.
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditProcessPlanningExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IxriNo.DataWarehouse.Models.Storable.Process process = this.DataGridProcesses.SelectedItem as IxriNo.DataWarehouse.Models.Storable.Process;
                if (process != null)
                {
                    // The wait splash covers only the handler's construction and is stopped before
                    // ShowDialog so it does not sit over the modal form.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Wait, null, null, null, null, false);
                    PlanningProcessHandler handler = new CyraRex.Handler.PlanningProcessHandler(this._dataCollection, process, true);
                    // The planning form opens read-only from this tab.
                    handler.EnableReadOnlyForm(true);
                    handler.Owner = this._owner;
                    SplashScreenFactory.StopSplashScreen();
                    handler.ShowDialog();
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Stops the splash again in case the handler's constructor threw before the first
                // stop.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandNewSiteOrderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var item = this.DataGridProcesses.SelectedItem as IxriNo.DataWarehouse.Models.Storable.Process;
                var handler = new SiteOrderHandler(this._dataCollection, item);
                handler.Owner = this._owner;
                handler.ShowDialog();

                // A site order changes the SiteTransport tab, so that tab is refreshed rather than
                // this grid.
                TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.SiteTransport);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Edit

        #region Filtern



        private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetFilter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clearing the text and then re-rendering shows every authorised confirmed selling process
        /// again.
        /// </summary>
        private void ResetFilter()
        {
            this._lockFilter = true;
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
            this._lockFilter = false;
            this.ReRenderDataGrid();
        }

        #endregion Filtern
        #endregion Commands


        /// <summary>
        /// Filters the items together in the using of the different filter parameters.
        /// </summary>
        public void ReRenderDataGrid()
        {
            // Detaching the old source first keeps the grid from showing stale rows while the new
            // query is built.
            this.DataGridProcesses.ItemsSource = null;
            int processesFound = 0;
            // Passes SellingProcess and Confirmation as one-element lists; every other criterion
            // is null, false or zero.
            ProcessSqlFilter.Filter(
                        DataCollection.CurrentInstance,
                        null,
                        false,
                        false,
                        false,
                        false,
                        null,
                        null,
                        IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList<ProcessType>(ProcessType.SellingProcess),
                        IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList<ProcessVariation>(ProcessVariation.Confirmation),
                        null,
                        default(DateTime?),
                        default(DateTime?),
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        0,
                        null,
                        null,
                        null, null,
                        null,
                        null,
                        null, 
                        null, out processesFound, null);
            // Selects in memory the processes from the data collection that have the same type and
            // variation as the filter call.
            System.Collections.Generic.IEnumerable<IxriNo.DataWarehouse.Models.Storable.Process> dataObject = (from p in this._dataCollection.Processes
                                                                                      where p.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation &&
                                                                                      p.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.SellingProcess
                                                                                      select p);
            if (!string.IsNullOrEmpty(this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text))
            {
                // string.Contains compares case-sensitively, so the search "AB" matches "XAB12"
                // but not "xab12".
                dataObject = (from p in dataObject where p.Identifier.Contains(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text) select p);
            }

            // The query is deferred, so the search text and the USEINSTALLATIONTAB right check are
            // evaluated each time the grid enumerates it, not when it is built.
            this.DataGridProcesses.ItemsSource = (from p in dataObject where this._dataCollection.AuthorisedForProcess(p, "USEINSTALLATIONTAB") select p);

            // Forces the grid to enumerate the new query again.
            this.DataGridProcesses.Items.Refresh();
        }

        /// <summary>
        /// Initializes the DataGrid
        /// </summary>
        private void InitializeDatagridProcesses()
        {
            // Columns come from the configured InstallationProcessColumns; rows are added by the
            // ReRenderDataGrid call that follows.
            DataGridControls.RenderDataGridColumns(this.DataGridProcesses,
                this._dataCollection.Configuration.InstallationProcessColumns,
                OwnerType.Process);

            this.ReRenderDataGrid();
        }

        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var hit = e.MouseDevice.DirectlyOver;
                // Acts only when the element under the mouse lies inside a DataGridRow, so
                // double-clicks on headers or empty space do nothing.
                if (hit != null && hit is System.Windows.FrameworkElement && (hit as System.Windows.FrameworkElement).FindAncestor<DataGridRow>() != null)
                {
                    // A null target routes the command from the element that has keyboard focus,
                    // which reaches this control's binding to CommandEditProcessExecuted.
                    this.CommandEditProcess.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Clean ups the garbage.
        /// </summary>
        public void CleanUpGarbage()
        {
            // Clears the commands on each registered context menu's items, recursively, before the
            // list itself is emptied.
            foreach (System.Windows.Controls.ContextMenu contextMenu in this._contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
            }
            this._contextMenus.Clear();
        }

        /// <summary>
        /// Entry point for external refreshes; a render failure is logged instead of propagating to
        /// the caller.
        /// </summary>
        public void Refresh()
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
