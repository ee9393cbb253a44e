/*
 * Shows the supplies attached to one supplier in a data grid and lets the user create, edit or
 * delete them, or start a purchase or rental process from the selected rows. Initialize must run
 * first, before any other member is used. It stores the shared data collection and owner window,
 * renders the grid columns, translates the texts and wires the routed commands. The buttons and
 * the context menu then share those commands through the command dictionary. DisplaySupplies sets
 * the current supplier and reloads the grid, and each editing action reloads it again afterwards;
 * every action is gated by a CanExecute check on the selection and on user rights, and exceptions
 * inside handlers are logged rather than rethrown.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using CyraRex.ContextMenu;
using CyraRex.Handler;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class SuppliesTabUserControl : UserControl
    {
        #region private fields

        /// <summary>
        /// Shared source of supplies, configuration, the current user and the Storables save queue.
        /// It stays null until Initialize runs, so every handler and CanExecute check depends on
        /// Initialize having been called.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Window set as the owner of every dialog and process window opened from this control.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Supplier whose supplies are listed. While it is null, RefreshSupplies leaves the grid
        /// empty and CanCreateSupply disables the new-supply command.
        /// </summary>
        private Supplier _supplier;
        /// <summary>
        /// Built in HandleCommandBindings from the filled command dictionary and attached to the
        /// grid.
        /// </summary>
        private SupplyContextMenu _contextMenu;

        /// <summary>
        /// Maps fixed string keys to the commands below, so the context menu can reach them by key.
        /// It is filled once in HandleCommandBindings; Dictionary.Add throws on a duplicate key, so
        /// Initialize can run only once per instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Each command gets its execute and CanExecute handlers in HandleCommandBindings; the
        /// first three are also assigned to the matching buttons.
        /// </summary>
        public RoutedCommand CommandNewSupply = new RoutedCommand();
        public RoutedCommand CommandEditSupply = new RoutedCommand();
        public RoutedCommand CommandDeleteSupply = new RoutedCommand();
        /// <summary>
        /// The four process commands have no button in this control; they are exposed to the
        /// context menu through the dictionary.
        /// </summary>
        public RoutedCommand CommandPurchaseSupplyInquiry = new RoutedCommand();
        public RoutedCommand CommandPurchaseSupplyOrder = new RoutedCommand();
        public RoutedCommand CommandRentSupplyInquiry = new RoutedCommand();
        public RoutedCommand CommandRentSupplyOrder = new RoutedCommand();

        #endregion

        #region constructor

        /// <summary>
        /// Loads only the XAML layout; data, translations and commands arrive later through
        /// Initialize.
        /// </summary>
        public SuppliesTabUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Initialize the necessary variables
        /// </summary>
        /// <param name="dataCollection">The ixrino dataCollection object</param>
        /// <param name="owner">the owning window</param>
        public void Initialize(
            DataCollection dataCollection,
            Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            // Builds the grid columns from the configured supply column set before any items are
            // bound.
            DataGridControls.RenderDataGridColumns(DataGridSupplies, _dataCollection.Configuration.SupplyColumns, true, 0);

            //Translate components
            HandleTranslation();

            //Handling Commands
            HandleCommandBindings();
        }

        /// <summary>
        /// True, if user rights prevents writing operations
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enables or disables all buttons in this form
        /// </summary>
        /// <param name="isReadOnly">True, if buttons should be disabled</param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Stores the flag and toggles the three buttons; the double-click path and the process
            // commands still rely on their own rights checks.
            IsReadOnly = isReadOnly;

            ButtonDeleteSupply.IsEnabled = !isReadOnly;
            ButtonEditSupply.IsEnabled = !isReadOnly;
            ButtonNewSupply.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translates all view controls to current language
        /// </summary>
        private void HandleTranslation()
        {
            // Sets up culture from the data collection before any text is translated.
            CultureControls.InitializeCulture(_dataCollection);

            // Buttons take their captions from generic keys shared with other forms, while their
            // tooltips use supply-specific keys.
            var TL = ControlTranslator.Instance(_dataCollection);

            LabelInfoNotice.Content = TL.TranslateCode("InfoMessageSaveBeforeAddingSupplies");

            TL.TranslateButton(ButtonNewSupply, "ButtonNew");
            TL.TranslateButton(ButtonEditSupply, "ButtonEdit");
            TL.TranslateButton(ButtonDeleteSupply, "ButtonDelete");

            ButtonNewSupply.ToolTip = TL.TranslateCode("ToolTipButtonNewSupply");
            ButtonEditSupply.ToolTip = TL.TranslateCode("ToolTipButtonEditSupply");
            ButtonDeleteSupply.ToolTip = TL.TranslateCode("ToolTipButtonDeleteSupply");

            // The empty-grid label is read straight from the configuration's translation
            // collection rather than through the translator.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Clears DataGrid Components
        /// </summary>
        public void ResetSupplies()
        {
            // Unbinding the source empties the grid; RefreshSupplies calls this first, so a null
            // supplier ends with a blank grid.
            DataGridSupplies.ItemsSource = null;
        }

        /// <summary>
        /// Refreshes the datagrid of attached supplies
        /// </summary>
        public void RefreshSupplies()
        {
            ResetSupplies();

            if (_supplier != null)
            {
                // Supplies are fetched again by the supplier's Hashcode on every refresh, so
                // changes made through the data collection show up after the next refresh.
                DataGridSupplies.ItemsSource = _dataCollection.GetSuppliesForSupplier(_supplier.Hashcode);
            }
        }

        /// <summary>
        /// Displays the attached supplies
        /// </summary>
        /// <param name="supplier"></param>
        public void DisplaySupplies(Supplier supplier)
        {
            // Setting the supplier also makes CanCreateSupply pass its supplier check on the next
            // requery.
            _supplier = supplier;

            RefreshSupplies();
        }

        /// <summary>
        /// A double-click on a row opens the editor for that row if the user holds the EDIT right.
        /// A double-click outside any row, on an element whose parent is a Border, starts a new
        /// supply if the user holds the CREATE right. These calls go straight to the click handlers
        /// and do not pass through the commands, so the rights are checked here directly.
        /// </summary>
        private void DataGridSupplies_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element under the pointer; walking up from it to a
                // DataGridRow tells whether a row was hit.
                var source = e.MouseDevice.DirectlyOver;
                if (source != null && source is FrameworkElement)
                {
                    var row = ((FrameworkElement)source).FindAncestor<DataGridRow>();
                    if (row != null)
                    {
                        if (UserRightsController.ProoveUserRight(
                            _dataCollection.Configuration,
                            _dataCollection.CurrentUser.CombinedRightsBitMask,
                            "SUPPLIERARTICLE",
                            "EDIT"))
                        {
                            ButtonEditSupply_Click(sender, e);
                        }
                    }
                    else
                    {
                        if (((FrameworkElement)source).Parent is Border)
                        {
                            if (UserRightsController.ProoveUserRight(
                                _dataCollection.Configuration,
                                _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "SUPPLIERARTICLE",
                                "CREATE"))
                            {
                                ButtonNewSupply_Click(sender, e);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the control stays usable.
                ex.Log(null);
            }
        }

        /// <summary>
        /// Creates and attaches a new supply to the supplier
        /// </summary>
        private void ButtonNewSupply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the supply editor modally with the current supplier preselected;
                // ShowDialog blocks until the editor closes.
                var supplyHandler = new SupplyHandler(_dataCollection);
                supplyHandler.PreselectSupplier(_supplier);
                supplyHandler.Owner = _owner;
                supplyHandler.ShowDialog();

                // Data changes only when the dialog was saved and produced at least one supply.
                // The new supplies are merged into the parent article summary, which is marked
                // changed and passed to HandleStorable, and then merged into the global supply
                // list.
                if (supplyHandler.Saved
                    && supplyHandler.Supplies.Count > 0)
                {
                    supplyHandler.ParentArticleSummary.Supplies.AddUniqueRange(supplyHandler.Supplies);
                    supplyHandler.ParentArticleSummary.HasChanged = true;
                    supplyHandler.ParentArticleSummary.HandleStorable();

                    _dataCollection.Supplies.AddUniqueRange(supplyHandler.Supplies);
                }

                // Runs on cancel as well, so the grid always matches the data collection
                // afterwards.
                RefreshSupplies();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Opens Editor to edit selected supply
        /// </summary>
        private void ButtonEditSupply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Casts the single selected row. CanEditSuppy requires exactly one selection when
                // this runs through the command.
                var supplyHandler = new SupplyHandler(_dataCollection, (Supply)DataGridSupplies.SelectedItem);
                supplyHandler.Owner = _owner;
                supplyHandler.ShowDialog();

                //Save new supply list to article summary
                if (supplyHandler.Saved)
                {
                    // Unlike creation, there is no count check and no update of the global list: a
                    // saved edit always merges the editor's supplies into the summary and marks it
                    // changed.
                    supplyHandler.ParentArticleSummary.Supplies.AddUniqueRange(supplyHandler.Supplies);
                    supplyHandler.ParentArticleSummary.HasChanged = true;
                    supplyHandler.ParentArticleSummary.HandleStorable();
                }

                RefreshSupplies();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Deletes all selected supplies
        /// </summary>
        private void ButtonDeleteSupply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing when no row is selected.
                if (DataGridSupplies.SelectedItems.Count > 0)
                {
                    // Only an OK answer to the confirmation dialog proceeds to deletion.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Supply.DisplayName) == MessageBoxResult.OK)
                    {
                        //Mark all supplies as deleted
                        foreach (Supply supply in DataGridSupplies.SelectedItems)
                        {
                            // Each supply is flagged as deleted, removed from the global list and
                            // from its summary, and recorded in the summary's RemovedSupplies. The
                            // supply and its summary are then queued for saving.
                            supply.IsDeleted = true;

                            _dataCollection.Supplies.Remove(supply);

                            supply.Summary.Supplies.Remove(supply);
                            supply.Summary.RemovedSupplies.Add(supply);
                            supply.Summary.HasChanged = true;

                            // When several selected supplies share one summary, that summary is
                            // queued once for each of them; for example, three supplies from one
                            // article enqueue it three times.
                            _dataCollection.Storables.Enqueue(supply);
                            _dataCollection.Storables.Enqueue(supply.Summary);
                        }
                    }
                    //Update local datagrid content and selection
                    RefreshSupplies();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        #endregion

        #region implement command interface

        /// <summary>
        /// Binds each command to its execute and CanExecute handlers on this control, and assigns
        /// the three editing commands to their buttons. All seven commands are recorded in the
        /// dictionary under fixed keys. The context menu is built last because it receives the
        /// filled dictionary.
        /// </summary>
        private void HandleCommandBindings()
        {
            //Binding CommandNewSupply
            var CBNewSupply = new CommandBinding(CommandNewSupply, ButtonNewSupply_Click, CanCreateSupply);
            this.CommandBindings.Add(CBNewSupply);
            ButtonNewSupply.Command = CommandNewSupply;
            _commandCollection.Add("CommandNewSupply", CommandNewSupply);

            //Binding CommandEditSupply
            var CBEditSupply = new CommandBinding(CommandEditSupply, ButtonEditSupply_Click, CanEditSuppy);
            this.CommandBindings.Add(CBEditSupply);
            ButtonEditSupply.Command = CommandEditSupply;
            _commandCollection.Add("CommandEditSupply", CommandEditSupply);

            //Binding CommandDeleteSupply
            var CBDeleteSupply = new CommandBinding(CommandDeleteSupply, ButtonDeleteSupply_Click, CanDeleteSuppy);
            this.CommandBindings.Add(CBDeleteSupply);
            ButtonDeleteSupply.Command = CommandDeleteSupply;
            _commandCollection.Add("CommandDeleteSupply", CommandDeleteSupply);

            //Binding Process Creation
            var cbPurchaseInquiry = new CommandBinding(CommandPurchaseSupplyInquiry, PurchaseInquiryExecuted, CanPurchaseArticle);
            this.CommandBindings.Add(cbPurchaseInquiry);
            _commandCollection.Add("PurchaseInquiry", CommandPurchaseSupplyInquiry);

            var cbPurchaseOrder = new CommandBinding(CommandPurchaseSupplyOrder, PurchaseOrderExecuted, CanPurchaseArticle);
            this.CommandBindings.Add(cbPurchaseOrder);
            _commandCollection.Add("PurchaseOrder", CommandPurchaseSupplyOrder);

            var cbRentingInquiry = new CommandBinding(CommandRentSupplyInquiry, RentingInquiryExecuted, CanRentArticle);
            this.CommandBindings.Add(cbRentingInquiry);
            _commandCollection.Add("RentingInquiry", CommandRentSupplyInquiry);

            var cbRentingOrder = new CommandBinding(CommandRentSupplyOrder, RentingOrderExecuted, CanRentArticle);
            this.CommandBindings.Add(cbRentingOrder);
            _commandCollection.Add("RentingOrder", CommandRentSupplyOrder);

            //Handling ContextMenus
            _contextMenu = new SupplyContextMenu(_dataCollection, _commandCollection);
            DataGridSupplies.ContextMenu = _contextMenu.GetContextMenuSuppliesTab(this);
        }

        /// <summary>
        /// Creating a supply needs a displayed supplier and the CREATE right on SUPPLIERARTICLE.
        /// </summary>
        private void CanCreateSupply(object sender, CanExecuteRoutedEventArgs e)
        {
            //Prooving for supplier to attach the supply to
            //Prooving for usage rights
            e.CanExecute =
                _supplier != null
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "SUPPLIERARTICLE",
                "CREATE");
        }

        /// <summary>
        /// Editing allows exactly one selected row, because the editor takes a single SelectedItem;
        /// for example, selecting two rows disables the command.
        /// </summary>
        private void CanEditSuppy(object sender, CanExecuteRoutedEventArgs e)
        {
            //Prooving for selected supply
            //Prooving for usage rights
            e.CanExecute =
                DataGridSupplies.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "SUPPLIERARTICLE",
                "EDIT");
        }

        /// <summary>
        /// Deletion accepts any selection of one or more rows, plus the DELETE right on
        /// SUPPLIERARTICLE.
        /// </summary>
        private void CanDeleteSuppy(object sender, CanExecuteRoutedEventArgs e)
        {
            //Prooving for selected supply
            //Prooving for usage rights
            e.CanExecute =
                DataGridSupplies.SelectedItems.Count > 0
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "SUPPLIERARTICLE",
                "DELETE");
        }

        /// <summary>
        /// Enabled only when every selected supply is a purchase supply, together with the CREATE
        /// right on PROCESS. A mixed selection, for example one purchase and one rental supply,
        /// disables both the purchase and the rental commands.
        /// </summary>
        private void CanPurchaseArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            //Prooving for only purchasable supplies an user rights
            e.CanExecute =
                DataGridSupplies.SelectedItems.Count > 0
                && DataGridSupplies.SelectedItems.Cast<Supply>().All(s => s.IsPurchase)
                && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "PROCESS",
                    "CREATE");
        }

        /// <summary>
        /// Mirror of CanPurchaseArticle: every selected supply must be a rental supply, meaning
        /// IsPurchase is false.
        /// </summary>
        private void CanRentArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            //Prooving for only rentable supplies an user rights
            e.CanExecute =
                DataGridSupplies.SelectedItems.Count > 0
                && DataGridSupplies.SelectedItems.Cast<Supply>().All(s => !s.IsPurchase)
                && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "PROCESS",
                    "CREATE");
        }

        /// <summary>
        /// Opens a charter process, preset to Inquiry, with one position for each selected rental
        /// supply, and shows it non-modally.
        /// </summary>
        private void RentingInquiryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // SelectedItem is the first selected row. Its Supplier sets the process partner,
                // while the positions are built with the displayed _supplier.
                var processHandler = new ProcessHandler(_dataCollection, ProcessType.CharterProcess, ((Supply)DataGridSupplies.SelectedItem).Supplier);
                processHandler.Owner = _owner;

                var Supplies = DataGridSupplies.SelectedItems.Cast<Supply>().ToList();
                if (Supplies.Count > 0)
                {
                    // Repeats the CanExecute rule. If any selected supply is a purchase supply,
                    // the process window still opens, but without positions.
                    if (Supplies.All(s => !s.IsPurchase))
                    {
                        // Sets ChargedAmount to 1 on the supply objects themselves. The lambda
                        // passed to CreateSelectableObjectList reads that value back for each
                        // supply.
                        Supplies.ForEach(s => s.ChargedAmount = 1);

                        processHandler.PreselectVariation(ProcessVariation.Inquiry);
                        // The warehouses are read from the process window's general tab after
                        // PreselectVariation. The source warehouse also selects the standard cost
                        // center and counter cost center.
                        var SWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                        var TWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                        // Passes an empty working-day list. Of the four process handlers, only
                        // this one passes processHandler.CurrentStorable; the other three pass
                        // null.
                        processHandler.Positions.AddRange(
                            _dataCollection.CreatePositionsFromSupplies(
                                SelectionHelper<Supply, Position>.CreateSelectableObjectList(Supplies, s => s.ChargedAmount, null),
                                new List<WorkingDay>(), SWH, TWH, processHandler.CurrentStorable, _supplier,
                                _dataCollection.GetStandardCostCenter(ProcessType.CharterProcess, SWH), _dataCollection.GetStandardCounterCostCenter(ProcessType.CharterProcess, SWH),
                                null));
                        // Tells the process window that its positions changed, because they were
                        // added to the list directly.
                        processHandler.OnPositionsChanged(this, processHandler.Positions);
                    }
                }

                // Show is non-modal, so WaitForQueue and the article tab refresh run right after
                // the window opens, not after it closes.
                processHandler.Show();
                _dataCollection.WaitForQueue();
                TabManager.Instance(_owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void RentingOrderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same flow as the rental inquiry, but with the Order variation and a null
                // storable. It also passes four more trailing arguments to
                // CreatePositionsFromSupplies: two nulls and two true flags.
                var processHandler = new ProcessHandler(_dataCollection, ProcessType.CharterProcess, ((Supply)DataGridSupplies.SelectedItem).Supplier);
                processHandler.Owner = _owner;

                var Supplies = DataGridSupplies.SelectedItems.Cast<Supply>().ToList();
                if (Supplies.Count > 0)
                {
                    if (Supplies.All(s => !s.IsPurchase))
                    {
                        Supplies.ForEach(s => s.ChargedAmount = 1);

                        processHandler.PreselectVariation(ProcessVariation.Order);

                        var SWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                        var TWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                        processHandler.Positions.AddRange(
                            _dataCollection.CreatePositionsFromSupplies(
                                SelectionHelper<Supply, Position>.CreateSelectableObjectList(Supplies, s => s.ChargedAmount, null),
                                new List<WorkingDay>(), SWH, TWH, null, _supplier,
                                _dataCollection.GetStandardCostCenter(ProcessType.CharterProcess, SWH), _dataCollection.GetStandardCounterCostCenter(ProcessType.CharterProcess, SWH),
                                null, null, null, true, true));
                        processHandler.OnPositionsChanged(this, processHandler.Positions);
                    }
                }

                processHandler.Show();
                _dataCollection.WaitForQueue();
                TabManager.Instance(_owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void PurchaseInquiryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Purchase counterpart of the rental inquiry: it uses the PurchaseProcess type and
                // its cost centers, and accepts only purchase supplies.
                var processHandler = new ProcessHandler(_dataCollection, ProcessType.PurchaseProcess, ((Supply)DataGridSupplies.SelectedItem).Supplier);
                processHandler.Owner = _owner;

                var Supplies = DataGridSupplies.SelectedItems.Cast<Supply>().ToList();
                if (Supplies.Count > 0)
                {
                    if (Supplies.All(s => s.IsPurchase))
                    {
                        // As in the rental handlers, each selected supply is charged an amount of
                        // 1 before positions are created.
                        Supplies.ForEach(s => s.ChargedAmount = 1);

                        processHandler.PreselectVariation(ProcessVariation.Inquiry);
                        var SWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                        var TWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                        processHandler.Positions.AddRange(
                            _dataCollection.CreatePositionsFromSupplies(
                                SelectionHelper<Supply, Position>.CreateSelectableObjectList(Supplies, s => s.ChargedAmount, null),
                                new List<WorkingDay>(), SWH, TWH, null, _supplier,
                                _dataCollection.GetStandardCostCenter(ProcessType.PurchaseProcess, SWH), _dataCollection.GetStandardCounterCostCenter(ProcessType.PurchaseProcess, SWH),
                                null));
                        processHandler.OnPositionsChanged(this, processHandler.Positions);
                    }
                }

                processHandler.Show();
                _dataCollection.WaitForQueue();
                TabManager.Instance(_owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void PurchaseOrderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Like the purchase inquiry, but preset to Order and with the same extra trailing
                // arguments as the rental order.
                var processHandler = new ProcessHandler(_dataCollection, ProcessType.PurchaseProcess, ((Supply)DataGridSupplies.SelectedItem).Supplier);
                processHandler.Owner = _owner;

                var Supplies = DataGridSupplies.SelectedItems.Cast<Supply>().ToList();
                if (Supplies.Count > 0)
                {
                    if (Supplies.All(s => s.IsPurchase))
                    {
                        Supplies.ForEach(s => s.ChargedAmount = 1);

                        processHandler.PreselectVariation(ProcessVariation.Order);

                        var SWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                        var TWH = processHandler.ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                        processHandler.Positions.AddRange(
                            _dataCollection.CreatePositionsFromSupplies(
                                SelectionHelper<Supply, Position>.CreateSelectableObjectList(Supplies, s => s.ChargedAmount, null),
                                new List<WorkingDay>(), SWH, TWH, null, _supplier,
                                _dataCollection.GetStandardCostCenter(ProcessType.PurchaseProcess, SWH), _dataCollection.GetStandardCounterCostCenter(ProcessType.PurchaseProcess, SWH),
                                null, null, null, true, true));
                        processHandler.OnPositionsChanged(this, processHandler.Positions);
                    }
                }

                // The process window opens non-modally. The queue wait and the article grid
                // refresh then follow at once, as in the other three process handlers.
                processHandler.Show();
                _dataCollection.WaitForQueue();
                TabManager.Instance(_owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }


        #endregion
    }
}
