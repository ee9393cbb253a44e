/*
 * A WPF tab with three linked grids: non-archived selling-process confirmations, the orders
 * connected to the selected confirmation, and the transport processes tied to either. The
 * constructor builds the grid columns from configuration and fills only the confirmation grid.
 * Selecting a confirmation loads its authorised orders and computes the TransportProcesses list,
 * which then feeds the transport grid. Pressing Return in any of the three ribbon search or limit
 * boxes re-renders that ribbon's grid with its own search text. Ribbon buttons, double-clicks and
 * key gestures run TransportProcessCommands with a grid as the parameter, and
 * OnAfterCommandExecuted reloads the confirmations afterwards while keeping the selected row.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.Visuals;
using IxriNo.DataWarehouse.Models;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for TransportProcessUserControl.xaml
    /// </summary>
    public partial class TransportProcessUserControl : System.Windows.Controls.UserControl, INotifyPropertyChanged, ITabUserControl, IRefreshable, ICommandPostProcessor
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Filled once in HandleCommandBindings; Dictionary.Add throws on a repeated key, so that
        /// method must not run twice on the same instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        private bool _lockFilter = false;
        private ListSortDirection _projectSortDirection;
        /// <summary>
        /// Transport processes linked to the current confirmation selection; it stays null until a
        /// row in DataGridProcesses is first selected, and ReRenderDataGridTransportProcesses reads
        /// it.
        /// </summary>
        List<TransportProcess> TransportProcesses;
        public string Identification { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public TransportProcessUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            this.InitializeComponent();

            // The hide action goes through Dispatcher.Invoke, so the spinner is changed on the UI
            // thread whichever thread runs the loaded callback.
            InitialLoading.CheckLoaded(this, () => { return InitialLoading.AllLoaded; }, () => { this.Dispatcher.Invoke(() => { InitialLoadingSpinner.Visibility = Visibility.Hidden; }); });
            InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");

            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.Identification = identification;

            // The fields must be assigned before these calls, because TranslateControls and
            // InitializeDataGrids both read _dataCollection.
            this.Initialize();
            this.HandleCommandBindings();
            this.TranslateControls();
            InitializeDataGrids();
            // The search box and the limit box of each ribbon share one handler, so Return in
            // either re-renders the same grid.
            TransportProcessRibbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            TransportProcessRibbon.NumericUpDownLimit.KeyDown += TextBoxSearch_KeyDown;
            TransportProcessSourceRibbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSourceSearch_KeyDown;
            TransportProcessSourceRibbon.NumericUpDownLimit.KeyDown += TextBoxSourceSearch_KeyDown;
            TransportProcessOrderRibbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxOrderSearch_KeyDown;
            TransportProcessOrderRibbon.NumericUpDownLimit.KeyDown += TextBoxOrderSearch_KeyDown;
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialize()
        {
        }

        #region Ribbon - Events

        /// <summary>
        /// Only the Return key acts; every other key passes through untouched, and the transport
        /// grid is rebuilt from the in-memory TransportProcesses list.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (this._dataCollection != null && e.Key == Key.Return)
                {
                    ReRenderDataGridTransportProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Return here rebuilds only the order grid, using the order ribbon's search text against
        /// the currently selected confirmation.
        /// </summary>
        private void TextBoxOrderSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (this._dataCollection != null && e.Key == Key.Return)
                {
                    ReRenderDataGridOrderProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Return reruns the confirmation query; the order and transport grids keep their contents
        /// until the selection changes.
        /// </summary>
        private void TextBoxSourceSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    if (e.Key == Key.Return || e.Key == Key.Return)
                    {
                        ReRenderDataGridProcesses();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Search command handler; like Return in the transport ribbon, it re-renders only the
        /// transport grid.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    ReRenderDataGridTransportProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }
        #endregion

        #region Command Bindings

        /// <summary>
        /// Named commands that this tab registers, keyed by strings such as "CommandWizard" and
        /// "CommandDeleteTransportProcess".
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// Each command is added once to this control's CommandBindings, and the buttons or
        /// gestures that raise it pass the grid to act on as CommandParameter. The command handlers
        /// can therefore read their selection from whichever grid started them.
        /// </summary>
        private void HandleCommandBindings()
        {
            this.CommandBindings.Add(TransportProcessCommands.WizardBinding);
            InputBinding excuteWizardProcessStart = new InputBinding(TransportProcessCommands.Wizard, new MouseGesture(MouseAction.LeftDoubleClick));
            excuteWizardProcessStart.CommandParameter = DataGridTransportProcesses;
            DataGridTransportProcesses.InputBindings.Add(excuteWizardProcessStart);
            TransportProcessRibbon.WizardButton.Command = TransportProcessCommands.Wizard;
            TransportProcessRibbon.WizardButton.Button.CommandParameter = DataGridTransportProcesses;
            _commandCollection.Add("CommandWizard", TransportProcessCommands.Wizard);

            // The Wizard command is reused for the source and order grids with their own grid as
            // parameter; it is already in _commandCollection, so it is not added again.
            InputBinding excuteWizardProcessSource = new InputBinding(TransportProcessCommands.Wizard, new MouseGesture(MouseAction.LeftDoubleClick));
            excuteWizardProcessSource.CommandParameter = DataGridProcesses;
            DataGridProcesses.InputBindings.Add(excuteWizardProcessSource);
            TransportProcessSourceRibbon.WizardButton.Command = TransportProcessCommands.Wizard;
            TransportProcessSourceRibbon.WizardButton.Button.CommandParameter = DataGridProcesses;

            InputBinding excuteWizardProcessOrder = new InputBinding(TransportProcessCommands.Wizard, new MouseGesture(MouseAction.LeftDoubleClick));
            excuteWizardProcessOrder.CommandParameter = DataGridOrderProcesses;
            DataGridOrderProcesses.InputBindings.Add(excuteWizardProcessOrder);
            TransportProcessOrderRibbon.WizardButton.Command = TransportProcessCommands.Wizard;
            TransportProcessOrderRibbon.WizardButton.Button.CommandParameter = DataGridOrderProcesses;

            // Archive
            this.CommandBindings.Add(TransportProcessCommands.ArchiveBinding);
            TransportProcessRibbon.ArchiveButton.Command = TransportProcessCommands.Archive;
            TransportProcessRibbon.ArchiveButton.Button.CommandParameter = DataGridTransportProcesses;
            _commandCollection.Add("CommandArchive", TransportProcessCommands.Archive);

            // Unarchive
            this.CommandBindings.Add(TransportProcessCommands.UnarchiveBinding);
            TransportProcessRibbon.UnarchiveButton.Command = TransportProcessCommands.Unarchive;
            TransportProcessRibbon.UnarchiveButton.Button.CommandParameter = DataGridTransportProcesses;
            _commandCollection.Add("CommandUnarchive", TransportProcessCommands.Unarchive);

            // New
            this.CommandBindings.Add(TransportProcessCommands.CreateBinding);
            // New gets no CommandParameter, because creating a record needs no selected row.
            TransportProcessRibbon.NewButton.Command = TransportProcessCommands.Create;
            _commandCollection.Add("CommandNew", TransportProcessCommands.Create);

            // Edit
            this.CommandBindings.Add(TransportProcessCommands.EditBinding);
            TransportProcessRibbon.EditButton.Command = TransportProcessCommands.Edit;
            TransportProcessRibbon.EditButton.Button.CommandParameter = DataGridTransportProcesses;
            _commandCollection.Add("CommandEdit", TransportProcessCommands.Edit);
            // E maps to Edit on the whole control, while Delete below is bound only on the
            // transport grid with no modifier, so it fires only when that grid has keyboard focus.
            this.AddKeyGesture(Key.E, TransportProcessCommands.Edit);

            // Delete
            this.CommandBindings.Add(TransportProcessCommands.DeleteBinding);
            TransportProcessRibbon.DeleteButton.Command = TransportProcessCommands.Delete;
            TransportProcessRibbon.DeleteButton.Button.CommandParameter = DataGridTransportProcesses;
            _commandCollection.Add("CommandDeleteTransportProcess", TransportProcessCommands.Delete);
            DataGridTransportProcesses.AddKeyGesture(Key.Delete, ModifierKeys.None, TransportProcessCommands.Delete);

            // Copy
            this.CommandBindings.Add(TransportProcessCommands.CopyBinding);
            TransportProcessRibbon.CopyButton.Command = TransportProcessCommands.Copy;
            TransportProcessRibbon.CopyButton.Button.CommandParameter = DataGridTransportProcesses;
            _commandCollection.Add("CommandCopyTransportProcess", TransportProcessCommands.Copy);
            this.AddKeyGesture(Key.D, TransportProcessCommands.Copy);

            // ship
            this.CommandBindings.Add(TransportProcessCommands.ShipBinding);
            TransportProcessRibbon.ShipButton.Command = TransportProcessCommands.Ship;
            TransportProcessRibbon.ShipButton.Button.CommandParameter = DataGridTransportProcesses;
            _commandCollection.Add("CommandShipTransportProcess", TransportProcessCommands.Ship);

            // The Convert button raises FastReceiptNote with no CommandParameter and without an
            // entry in _commandCollection.
            this.CommandBindings.Add(TransportProcessCommands.FastReceiptNoteBinding);
            TransportProcessRibbon.ConvertButton.Command = TransportProcessCommands.FastReceiptNote;

            this.CommandBindings.Add(TransportProcessCommands.ExportExcelBinding);
            TransportProcessRibbon.ExportExcelButton.Command = TransportProcessCommands.ExportExcel;
            TransportProcessRibbon.ExportExcelButton.Button.CommandParameter = DataGridTransportProcesses;

            this.CommandBindings.Add(TransportProcessCommands.ExportCsvBinding);
            TransportProcessRibbon.ExportCsvButton.Command = TransportProcessCommands.ExportCsv;
            TransportProcessRibbon.ExportCsvButton.Button.CommandParameter = DataGridTransportProcesses;

            // The two receive commands live on the order ribbon and act on the order grid rather
            // than the transport grid.
            this.CommandBindings.Add(TransportProcessCommands.ReceiveOrderPickupBinding);
            TransportProcessOrderRibbon.ReceiveOrderPickupButton.Command = TransportProcessCommands.ReceiveOrderPickup;
            TransportProcessOrderRibbon.ReceiveOrderPickupButton.Button.CommandParameter = DataGridOrderProcesses;

            this.CommandBindings.Add(TransportProcessCommands.ReceiveOrderBinding);
            TransportProcessOrderRibbon.ReceiveOrderButton.Command = TransportProcessCommands.ReceiveOrder;
            TransportProcessOrderRibbon.ReceiveOrderButton.Button.CommandParameter = DataGridOrderProcesses;
        }

        #endregion

        /// <summary>
        /// Translate all controls within this user control
        /// </summary>
        private void TranslateControls()
        {
            // All three ribbons get the same "TransportProcess" translation as their title.
            TransportProcessRibbon.TranslateControls(this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation("TransportProcess"));
            TransportProcessSourceRibbon.TranslateControls(this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation("TransportProcess"));
            TransportProcessOrderRibbon.TranslateControls(this._dataCollection, this._dataCollection.Configuration.TranslationCollection.GetTranslation("TransportProcess"));

            // Before any search, the placeholders prompt for one;
            // ReRenderDataGridTransportProcesses later switches all three to NoDataFound.
            NoDataLabelTransportProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
            NoDataLabelOrderProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
            NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");

        }

        private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetFilter();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Clears the transport search text and re-renders once, so the grid shows the full
        /// TransportProcesses list for the current confirmation.
        /// </summary>
        private void ResetFilter()
        {
            _lockFilter = true;
            TransportProcessRibbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
            this._lockFilter = false;
            this.ReRenderDataGridTransportProcesses();
        }

        private void Ribbon_FilterChanged(object sender, EventArgs e)
        {
            try
            {
                ReRenderDataGridTransportProcesses();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

       
        /// <summary>
        /// Fills the source grid from _dataCollection.Processes in memory. Only rows that are not
        /// archived, have ProcessType SellingProcess and have ProcessVariation Confirmation are
        /// kept. The search is an ordinal, case-sensitive substring test on Identifier, so "24"
        /// keeps "AB-2401" but "ab" does not match it. ItemsSource is a lazy Where query, so each
        /// refresh enumerates the current collection again.
        /// </summary>
        public void ReRenderDataGridProcesses()
        {
            // Clearing ItemsSource first also clears the selection, so callers that need the
            // selected row must read it before calling.
            DataGridProcesses.ItemsSource = null;

            // Filter Records
            int totalCount;
            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, 
                null, false, false, false, false, null, null, 
                new List<ProcessType>() { ProcessType.SellingProcess },
                new List<ProcessVariation>() { ProcessVariation.Confirmation }, null, null, null, null, null, null, null, null, null, null, null,
                null, 0, null, null, null, null, null,
                null, null, null, out totalCount, null);

            if (this.TransportProcessSourceRibbon.TextBoxSearchUserControl.TextBoxSearch.Text != "")
            {
                this.DataGridProcesses.ItemsSource = this._dataCollection.Processes.Where(tp => !tp.IsArchived && tp.ProcessType == ProcessType.SellingProcess && tp.ProcessVariation == ProcessVariation.Confirmation
                && tp.Identifier.Contains(this.TransportProcessSourceRibbon.TextBoxSearchUserControl.TextBoxSearch.Text));
            }
            else
            {
                this.DataGridProcesses.ItemsSource = this._dataCollection.Processes.Where(tp => !tp.IsArchived && tp.ProcessType == ProcessType.SellingProcess && tp.ProcessVariation == ProcessVariation.Confirmation);
            }

            this.DataGridProcesses.Items.Refresh();
        }

        /// <summary>
        /// Column sets come from configuration; the source and order grids both use
        /// OwnerType.Process. Only the confirmation grid is filled here, and the other two stay
        /// empty until a confirmation is selected.
        /// </summary>
        private void InitializeDataGrids()
        {
            DataGridControls.RenderDataGridColumns(this.DataGridTransportProcesses, _dataCollection.Configuration.TransportProcessColumns, OwnerType.TransportProcess, true, 0);
            DataGridControls.RenderDataGridColumns(this.DataGridProcesses, _dataCollection.Configuration.TransportUserControlProcessColumns, OwnerType.Process, true, 0);
            DataGridControls.RenderDataGridColumns(this.DataGridOrderProcesses, _dataCollection.Configuration.TransportUserControlOrderProcessColumns, OwnerType.Process, true, 0);
            this.ReRenderDataGridProcesses();
        }

        #region ICommandPostProcessor

        /// <summary>
        /// Reloads only the confirmation grid; the order and transport grids are not rebuilt here.
        /// </summary>
        public void Refresh()
        {
            try
            {
                this.ReRenderDataGridProcesses();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e)
        {
            try
            {
                // The selection is read before the re-render because clearing ItemsSource drops
                // it.
                var selectedProcess = DataGridProcesses.SelectedItem;
                this.ReRenderDataGridProcesses();
                // Restoring the selection raises DataGridProcesses_SelectionChanged, which rebuilds
                // the order and transport grids from the current data.
                DataGridProcesses.SelectedItem = selectedProcess;
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        #endregion

        /// <summary>
        /// Every call switches all three placeholder labels to NoDataFound, although only the
        /// transport grid is rebuilt. With empty search text and no confirmation selected yet, the
        /// grid simply gets a null ItemsSource. The identifier search is case-sensitive, as in the
        /// source grid.
        /// </summary>
        public void ReRenderDataGridTransportProcesses()
        {
            NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelOrderProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelTransportProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            this.DataGridTransportProcesses.ItemsSource = null;
            if (this.TransportProcessRibbon.TextBoxSearchUserControl.TextBoxSearch.Text != "")
            {
                this.DataGridTransportProcesses.ItemsSource = this.TransportProcesses.Where(tp => tp.Identifier.Contains(this.TransportProcessRibbon.TextBoxSearchUserControl.TextBoxSearch.Text));
            }
            else
            {
                this.DataGridTransportProcesses.ItemsSource = this.TransportProcesses;
            }
            this.DataGridTransportProcesses.Items.Refresh();
        }

        /// <summary>
        /// Rebuilds the order grid for the first confirmation returned by BaseCommands.GetData, and
        /// adds the order ribbon's search text. With no confirmation, the current ItemsSource is
        /// left as it is and only refreshed.
        /// </summary>
        public void ReRenderDataGridOrderProcesses()
        {
            var process = BaseCommands.GetData<Process>(DataGridProcesses).FirstOrDefault();
            if (process != null)
            {
                var searchString = TransportProcessOrderRibbon.TextBoxSearchUserControl.Text;
                var filteredProcesses = ProcessController.GetAllConnectedOrders(_dataCollection, process);
                DataGridOrderProcesses.ItemsSource = null;
                // Distinct drops repeated entries from GetAllConnectedOrders, using Process's
                // default equality. The authorisation check with the "USEORDERTAB" right then runs
                // once per remaining order.
                filteredProcesses = filteredProcesses.Distinct().Where(p => ProcessController.AuthorisedForProcess(_dataCollection, p, "USEORDERTAB")).ToList();
                filteredProcesses = filteredProcesses.Where(p => p.ProcessVariation == ProcessVariation.Order).ToList();

                if (!String.IsNullOrEmpty(searchString))
                {
                    // A row is kept if the text occurs in EventName, Person.Name or Identifier.
                    // For the search "Mar", an order whose person is "Maria" stays even if its
                    // identifier has no match.
                    filteredProcesses = filteredProcesses.Where(p => (p.EventName.Contains(searchString) || p.Person.Name.Contains(searchString) || p.Identifier.Contains(searchString))).ToList();
                }

                ListCollectionView collectionView = new ListCollectionView(filteredProcesses);
                collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Person.Name"));
                collectionView.GroupDescriptions.Add(new PropertyGroupDescription("ProcessVariation"));
                DataGridOrderProcesses.ItemsSource = collectionView;
            }

            DataGridOrderProcesses.Items.Refresh();
        }

        /// <summary>
        /// Does the same order-grid pipeline as ReRenderDataGridOrderProcesses but ignores the
        /// order search text, so a new selection shows every authorised order until Return is
        /// pressed in that ribbon.
        /// </summary>
        private void DataGridProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var process = BaseCommands.GetData<Process>(DataGridProcesses).FirstOrDefault();
                if (process != null)
                {
                    List<Process> filteredProcesses = ProcessController.GetAllConnectedOrders(_dataCollection, process);
                    DataGridOrderProcesses.ItemsSource = null;
                    filteredProcesses = filteredProcesses.Distinct().Where(p => ProcessController.AuthorisedForProcess(_dataCollection, p, "USEORDERTAB")).ToList();
                    filteredProcesses = filteredProcesses.Where(p => p.ProcessVariation == ProcessVariation.Order).ToList();

                    ListCollectionView collectionView = new ListCollectionView(filteredProcesses);
                    collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Person.Name"));
                    collectionView.GroupDescriptions.Add(new PropertyGroupDescription("ProcessVariation"));
                    DataGridOrderProcesses.ItemsSource = collectionView;
                    // A transport process is kept if it contains the selected confirmation or any
                    // order that passed the filters. For a confirmation C with orders O1 and O2, a
                    // transport holding only O2 is listed, while one tied only to an unauthorised
                    // order is not. The transport search text is applied afterwards by
                    // ReRenderDataGridTransportProcesses.
                    TransportProcesses = _dataCollection.TransportProcesses.Where(tp => tp.Processes.Contains(process) || tp.Processes.Intersect(filteredProcesses).Any()).ToList();
                    ReRenderDataGridTransportProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Shows Archive or Unarchive to match the selected row's archive state. Hidden keeps the
        /// button's layout space, and an empty selection returns early, leaving the last state in
        /// place.
        /// </summary>
        private void DataGridTransportProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var transportProcess = DataGridTransportProcesses.SelectedItem as TransportProcess;
                if (transportProcess == null)
                {
                    return;
                }

                if (transportProcess.IsArchived)
                {
                    TransportProcessRibbon.ArchiveButton.Visibility = Visibility.Hidden;
                    TransportProcessRibbon.UnarchiveButton.Visibility = Visibility.Visible;
                }
                else
                {
                    TransportProcessRibbon.ArchiveButton.Visibility = Visibility.Visible;
                    TransportProcessRibbon.UnarchiveButton.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }
    }
}
