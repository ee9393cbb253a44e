/*
 * Shows one process for a confirmation check or, when `_isStocktaking` is set, for stocktaking.
 * The window lists customer data, the article positions, and an invoice preview computed on a
 * clone. It also has one tab per release group comparing expected and actual amounts. The
 * constructor loads the process and fills the header and positions grid. Tabs and preview are
 * first built when `Window_ContentRendered` calls `RefreshWindow`, which runs
 * `SetSelectedProcess`, then `ReRenderForm`, then the missing-invoice-mail popup. Every edit
 * dialog opened from here is followed by `RefreshWindow`. Saving either closes the stocktaking, or
 * syncs device movements and converts the process to a delivery note and possibly an invoice on a
 * background thread.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyraRex.Resources;
using Position = IxriNo.DataWarehouse.Models.Storable.Position;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for DeviceMovementConfirmationCheckHandler.xaml
    /// </summary>
    public partial class DeviceMovementConfirmationCheckHandler : Window
    {
        /// <summary>
        /// Each window instance creates its own commands. `HandleCommandBindings` binds them to
        /// handlers on this window and assigns them to the matching buttons.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandEditCustomer = new RoutedCommand();
        public RoutedCommand CommandNewDeviceMovement = new RoutedCommand();
        public RoutedCommand CommandNewStockRegulation = new RoutedCommand();
        public RoutedCommand CommandRefreshWindow = new RoutedCommand();

        #region Non User Interface Declarations

        private DataCollection _dataCollection;
        private Process _processConfirmation;
        private Person _person;
        /// <summary>
        /// Chooses the title and save caption, which release groups get tabs (all of them versus
        /// those touched by the process), and what saving does.
        /// </summary>
        private bool _isStocktaking;
        /// <summary>
        /// Set only in `Window_ContentRendered`, before the first refresh. Until then,
        /// `DataGridInvoicePreview_IsVisibleChanged` does nothing, so early visibility changes
        /// cannot trigger a refresh.
        /// </summary>
        private bool _contentIsRendered;

        #endregion Non User Interface Declarations

        /// <summary>
        /// Only `InitializeComponent` runs here. No data fields, command bindings or key gestures
        /// are set up.
        /// </summary>
        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public DeviceMovementConfirmationCheckHandler()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters. Controls exist only after `InitializeComponent`. The process is loaded
        /// and augmented before `SetSelectedProcess` reads its positions and person. Grid columns
        /// are rendered before any `ItemsSource` is set. `Translate` runs after `_isStocktaking` is
        /// assigned because it branches on it. Release-group tabs and the invoice preview are not
        /// built here; that waits for `Window_ContentRendered`.
        /// </summary>
        public DeviceMovementConfirmationCheckHandler(DataCollection dataCollection, Process process, bool isStocktaking = false)
        {
            InitializeComponent();
            // The spinner stays up through loading and rendering setup and is stopped with this
            // window at the end of the constructor.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Spinner);

            _dataCollection = dataCollection;
            _processConfirmation = process;
            // `Load` and `AugmentAll` act on the process object passed in, so the caller's
            // instance is the one that gets loaded and later edited.
            _processConfirmation.Load();
            _processConfirmation.AugmentAll(dataCollection);
            _isStocktaking = isStocktaking;

            // The items are filled before `SetSelectedProcess` selects the person's `CustomerType`
            // in this combo box.
            ComboBoxCustomerType.ItemsSource = StaticTranslatableEnumCollection<CustomerType>.GetObjects();

            // The balance control is initialized before `SetSelectedProcess` calls `AugmentForm`
            // and `RefreshDataGrid` on it.
            DeviceMovementUserControlBalance.Initialize(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDeviceStockBalance"), true, DeviceMovementUserControlBalance);

            // Both the positions grid and the invoice preview grid use the same
            // `MiniPositionColumns` configuration, so their columns match.
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.MiniPositionColumns, true);
            DataGridControls.RenderDataGridColumns(DataGridInvoicePreview, _dataCollection.Configuration.MiniPositionColumns, true);

            Translate();
            HandleCommandBindings();

            // First fill of the header fields, the balance control and the positions grid.
            SetSelectedProcess(_processConfirmation);

            SplashScreenFactory.StopSplashScreen(true,this);
        }

        #region General

        /// <summary>
        /// Sets every caption from the translation collection. Only the title and the save button
        /// differ between stocktaking and confirmation check.
        /// </summary>
        private void Translate()
        {
            if (_isStocktaking)
            {
                Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("Stocktaking");
                ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSaveStocktaking");
            }
            else
            {
                Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ConfirmationCheck");
                ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CompleteConfirmationCheck"); 
            }
            LabelProcess.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcess");
            LabelCustomer.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomer");
            LabelCustomerType.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomerType");
            LabelCustomerNumber.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomerNumber");
            LabelInvoiceEmailAddress.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormInvoiceEmailAddress");
            LabelInvoicePreview.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormConfirmationCheckInvoicePreview");
            LabelInvoicePreviewSum.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalNet");
            LabelPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormConfirmationCheckPositions");
            // Both sum labels use the `FormTotalNet` key. One labels the positions total and the
            // other labels the preview total.
            LabelPositionsSum.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalNet");

            ButtonCreateStockRegualtion.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CreateNewStockRegulation");
            ButtonCreateDeviceMovement.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CreateNewDeviceMovement");
            ButtonRefresh.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRefresh");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClose");
        }

        /// <summary>
        /// Each command is added to this window's `CommandBindings` and set on its button. Save,
        /// cancel and refresh have no `CanExecute` handler, so they stay enabled. Ctrl+S and
        /// Ctrl+Enter both trigger save; Escape triggers cancel, which closes the window.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding bindingCommandSave = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(bindingCommandSave);
            ButtonSave.Command = CommandSave;

            CommandBinding bindingCommandCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(bindingCommandCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding bindingCommandEditProcess = new CommandBinding(CommandEditProcess, ButtonEditProcess_Click, CanEditProcess);
            CommandBindings.Add(bindingCommandEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;

            CommandBinding bindingCommandEditCustomer = new CommandBinding(CommandEditCustomer, ButtonEditCustomer_Click, CanEditCustomer);
            CommandBindings.Add(bindingCommandEditCustomer);
            ButtonEditCustomer.Command = CommandEditCustomer;

            CommandBinding bindingCreateDeviceMovement = new CommandBinding(CommandNewDeviceMovement, NewDeviceMovement_Executed, CanCreateDeviceMovement);
            CommandBindings.Add(bindingCreateDeviceMovement);
            ButtonCreateDeviceMovement.Command = CommandNewDeviceMovement;

            // Stock regulation reuses `CanCreateDeviceMovement`, so it is enabled by the same
            // `DEVICEMOVEMENT`/`CREATE` right as a new device movement.
            CommandBinding bindingCreateStockRegulation = new CommandBinding(CommandNewStockRegulation, NewStockRegulationExecuted, CanCreateDeviceMovement);
            CommandBindings.Add(bindingCreateStockRegulation);
            ButtonCreateStockRegualtion.Command = CommandNewStockRegulation;

            CommandBinding bindingRefreshWindow = new CommandBinding(CommandRefreshWindow, RefreshWindow_Executed);
            CommandBindings.Add(bindingRefreshWindow);
            ButtonRefresh.Command = CommandRefreshWindow;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion General

        #region Command Bindings

        /// <summary>
        /// Enabled only while a process is set and the current user's combined rights bitmask
        /// grants `PROCESS`/`EDIT`. WPF re-queries this and greys out `ButtonEditProcess` when
        /// false.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _processConfirmation != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Same pattern as `CanEditProcess`, but checks the `CUSTOMER`/`EDIT` right.
        /// </summary>
        private void CanEditCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _processConfirmation != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT");
        }

        /// <summary>
        /// Depends on the user right alone, not on whether a process is set.
        /// </summary>
        private void CanCreateDeviceMovement(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "CREATE");
        }

        /// <summary>
        /// In stocktaking mode, the controller closes the stocktaking and the window stays open.
        /// Otherwise, amount differences are collected, the window is refreshed, and the user is
        /// asked to confirm when differences exist. Device movements are then synced, the follow-up
        /// documents are created, and the window closes. Any exception is only logged, leaving the
        /// window open.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isStocktaking)
                {
                    #region Stocktaking

                    DeviceMovementController.CloseStocktaking(_dataCollection, _processConfirmation);

                    #endregion
                }
                else
                {
                    #region Confirmation check

                    // The warning text is built from each release-group tab's own label captions
                    // and values. Each differing group contributes its header, then one line each
                    // for expected, actual and returned amounts, then a blank line.
                    StringBuilder sb = new StringBuilder();
                    // Stock differences warning
                    foreach (TabItem tabItem in TabControlReleaseGroups.Items)
                    {
                        // Tabs whose content is not a release-group tab are skipped. A group
                        // appears only when its `ExpectedAmount` and `ActualAmount` differ.
                        if (tabItem.Content is DeviceMovementConfirmationCheckReleaseGroupTabItem tabItemContent2 && tabItemContent2.ExpectedAmount != tabItemContent2.ActualAmount)
                        {
                            sb.AppendLine(tabItem.Header.ToString());
                            sb.AppendLine(tabItemContent2.LabelExpectedAmount.Content?.ToString() + " " + tabItemContent2.LabelExpectedAmountValue.Content?.ToString());
                            sb.AppendLine(tabItemContent2.LabelActualAmount.Content?.ToString() + " " + tabItemContent2.LabelActualAmountValue.Content?.ToString());
                            sb.AppendLine(tabItemContent2.LabelReturnedAmount.Content?.ToString() + " " + tabItemContent2.LabelReturnedAmountValue.Content?.ToString());
                            sb.AppendLine();
                        }
                    }
                    // refresh at this point in order to show user the current state for the rest of the batches
                    RefreshWindow();
                    // When no group differs, `sb` stays empty and the sync proceeds without
                    // asking.
                    var doConfirmationCheck = true;
                    if (sb.Length > 0)
                    {
                        sb.Append(_dataCollection.GetTranslation("Continue"));
                        // Only Yes continues. No leaves the window open with nothing synced.
                        doConfirmationCheck = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, sb.ToString(), _dataCollection.GetTranslation("Continue")) == MessageBoxResult.Yes;
                    }

                    if (doConfirmationCheck)
                    {
                        // Called on the real process with `true`, whereas `SetInvoicePreview`
                        // calls it on a clone with `false`. On success, the positions it created
                        // for release groups are handed on. On failure, a `NoDeviceMovements`
                        // error is shown and the window stays open.
                        if (DeviceMovementController.SyncDeviceMovementsWithConfirmation(_dataCollection, _processConfirmation, true, out List<Position> createdReleaseGroupPositions))
                        {
                            CompleteConfirmationCheck(createdReleaseGroupPositions);
                            // `Close` runs right after the conversion thread is started, so the
                            // conversion finishes after this window is gone.
                            Close();
                        }
                        else
                        {
                            PopupControls.ErrorDialogue(this, _dataCollection.Configuration, _dataCollection.GetTranslation("NoDeviceMovements"));
                        }
                    }

                    #endregion
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Dates fall back from `DeliveryDate` to `Date` to the current time. For example, with no
        /// delivery date but a process date set, that date becomes both `Date` and `DeliveryDate`
        /// of the delivery note and of the invoice.
        /// </summary>
        private void CompleteConfirmationCheck(List<Position> createdReleaseGroupPositions)
        {
            // separate thread needed for conversion so that e.g "AssignBatchAfterConversion()" doesn't open a new deliverynote dataCollection
            Thread t = new Thread(() =>
            {
                var deliveryOrRelocationDate = DateTime.Now;
                if (_processConfirmation.DeliveryDate != null)
                    deliveryOrRelocationDate = (DateTime)_processConfirmation.DeliveryDate;
                else if (_processConfirmation.Date != null)
                    deliveryOrRelocationDate = (DateTime)_processConfirmation.Date;
                // The same options object is used for both the delivery-note and the invoice
                // conversion.
                var convertOptions = new ConvertProcessOptions { FullConversion = true, SilentConversion = true, OpenAfterConversion = false, IgnoreOpenProcessHandler = true, AllowReleaseGroups = true };
                // convert to deliverynote
                if (ProcessUIController.ConvertProcess(null, _dataCollection, _processConfirmation, ProcessVariation.DeliveryNote, out Process createdDeliveryNote, convertOptions))
                {
                    // Each created release-group position is copied into the new delivery note.
                    // The copy is marked loaded and changed and points to the note. Display
                    // indices are recalculated over all of the note's positions before it is
                    // stored.
                    foreach (Position createdReleaseGroupPosition in createdReleaseGroupPositions)
                    {
                        Position clonedPosition = new Position();
                        createdReleaseGroupPosition.Clone(ref clonedPosition, true, true, false, false, false, false);
                        clonedPosition.IsLoaded = true;
                        clonedPosition.HasChanged = true;
                        clonedPosition.Process = createdDeliveryNote;
                        createdDeliveryNote.Positions.Add(clonedPosition);
                    }

                    createdDeliveryNote.Date = deliveryOrRelocationDate;
                    createdDeliveryNote.DeliveryDate = deliveryOrRelocationDate;
                    createdDeliveryNote.HasChanged = true;
                    Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, createdDeliveryNote.Positions);
                    StoringProcessor.HandleStorable(createdDeliveryNote);
                }
                // convert to invoice (if person has monthly invoice = false)
                var person = _dataCollection.GetPerson(_processConfirmation.Person?.SourceHashcode, true) ?? _processConfirmation.Person;
                // True when `MonthlyInvoice` is false or null, or when no person was found. In
                // each of those cases an invoice is created.
                if (person?.MonthlyInvoice != true)
                {
                    // The invoice is converted from the confirmation process, not from the
                    // delivery note, so it does not receive the cloned release-group positions.
                    if (ProcessUIController.ConvertProcess(null, _dataCollection, _processConfirmation, ProcessVariation.Invoice, out Process createdInvoice, convertOptions))
                    {
                        createdInvoice.Date = deliveryOrRelocationDate;
                        createdInvoice.DeliveryDate = deliveryOrRelocationDate;
                        createdInvoice.HasChanged = true;
                        StoringProcessor.HandleStorable(createdInvoice);
                    }
                }
            });
            // WPF objects can only be created on STA threads, and the apartment state must be set
            // before `Start`.
            t.SetApartmentState(ApartmentState.STA);
            t.Name = "PREVENT_SPLASH";
            t.Start();
        }

        /// <summary>
        /// Only closes the window; `Window_Closed` then reactivates the owner.
        /// </summary>
        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion Command Bindings

        #region Set Data

        /// <summary>
        /// `_person` is resolved only while it is still null: first from the data collection by
        /// source hashcode, then from the process itself. Later refreshes therefore keep the same
        /// person, and `ButtonEditCustomer_Click` replaces it directly. With no process, the header
        /// fields are cleared and the grids are left as they are.
        /// </summary>
        private void SetSelectedProcess(Process process)
        {
            _processConfirmation = process;
            _person ??= _dataCollection.GetPerson(process.Person?.SourceHashcode, true);
            _person ??= process.Person;

            if (_processConfirmation != null)
            {
                // General information
                TextBoxProcess.Text = _processConfirmation.ToString();
                TextBoxCustomer.Text = _person?.ToString();
                ComboBoxCustomerType.SelectedItem = _person?.CustomerType;
                TextBoxCustomerNumber.Text = _person?.CustomerNumber;
                TextBoxInvoiceEmail.Text = _person?.InvoiceEmail;

                // Process positions (only articles)
                var articlePositions = _processConfirmation.Positions.Where(p => p.PositionType == PositionType.Article).OrderBy(p => p.Pos).ToList();
                foreach (var hierarchyTree in articlePositions.BuildHierarchyFromFlatList(p => p.Hashcode, p => p.ParentPositionHashcode, p => p.ReferenceParentPositionHashcode, p => p.AlternativeParentPositionHashcode, p => p.ParentPlanningPositionHashcode))
                {
                    hierarchyTree.Item.TmpHierarchyDepth = hierarchyTree.Depth;
                    hierarchyTree.RecursionLoopChilds(item =>
                    {
                        item.Item.TmpHierarchyDepth = item.Depth;
                    });
                }

                // The balance control is brought up to date for the current person before the
                // positions grid is reassigned.
                DeviceMovementUserControlBalance.AugmentForm(_person, false, false);
                DeviceMovementUserControlBalance.RefreshDataGrid();
                DataGridPositions.ItemsSource = articlePositions;
            }
            else
            {
                TextBoxProcess.Text = string.Empty;
                TextBoxCustomer.Text = string.Empty;
                ComboBoxCustomerType.SelectedItem = CustomerType.Undefined;
                TextBoxCustomerNumber.Text = string.Empty;
                TextBoxInvoiceEmail.Text = string.Empty;
            }
        }

        /// <summary>
        /// The selected tab index is remembered and restored after the tabs are rebuilt. Each
        /// group's tab is found by its name, `"TabItem"` plus the group hashcode. It is removed and
        /// a new one is appended, so tab order follows this pass. Tabs for groups not in this pass
        /// are left in place.
        /// </summary>
        private void ReRenderForm(bool showPopup)
        {
            // refresh
            var tabIndex = TabControlReleaseGroups.SelectedIndex;
            // The preview is recomputed first, then the total of the real process is shown beside
            // the positions grid.
            SetInvoicePreview();
            LabelPositionsSumValue.Content = _processConfirmation.SubtotalDiscountedPrecalculatedColumn;
            if (!_isStocktaking)
            {
                // Collects distinct release-group hashcodes, first from non-container-child
                // article positions, then from the process's device movements. For example,
                // positions in groups A and B plus a movement in groups B and C yield tabs A, B, C
                // in that order.
                var positionHashcodes = new List<string>();
                foreach (var position in _processConfirmation.Positions.Where(p => !p.IsContainerChild && p.PositionType == PositionType.Article).ToList())
                {
                    if (position.ArticleSummary?.ReleaseGroup != null)
                    {
                        var articleSummaryReleaseGroupHashcode = position.ArticleSummary.ReleaseGroup.Hashcode;
                        if (!positionHashcodes.Contains(articleSummaryReleaseGroupHashcode))
                        {
                            positionHashcodes.Add(articleSummaryReleaseGroupHashcode);
                        }
                    }
                }
                var deviceMovementsConfirmationCheckForProcess = _dataCollection.GetDeviceMovementsForProcess(_processConfirmation.Hashcode);
                foreach (var deviceMovement in deviceMovementsConfirmationCheckForProcess)
                {
                    if (!positionHashcodes.Contains(deviceMovement.ReleaseGroup.Hashcode))
                    {
                        positionHashcodes.Add(deviceMovement.ReleaseGroup.Hashcode);
                    }
                }

                // `sb` starts null and is passed by reference to each tab's negative-stock check.
                // The flag records whether any check returned true.
                StringBuilder sb = null;
                var showNegativeDeviceStockWarning = false;
                foreach (var releaseGroupHashcode in positionHashcodes)
                {
                    var processReleaseGroup = _dataCollection.GetReleaseGroup(releaseGroupHashcode);
                    
                    // A new tab content is built for every group on each refresh, so its amounts
                    // reflect the current process and person.
                    var processReleaseGroupTabItem = new DeviceMovementConfirmationCheckReleaseGroupTabItem(this, _dataCollection, _processConfirmation, _person, processReleaseGroup, _isStocktaking);
                    var newTabItem = new TabItem
                    {
                        Name = "TabItem" + processReleaseGroup.Hashcode,
                        Header = processReleaseGroup.Name,
                        Content = processReleaseGroupTabItem
                    };
                    var tabItemToRemove = TabControlReleaseGroups.Items.OfType<TabItem>().FirstOrDefault(tab => tab.Name == newTabItem.Name);
                    if (tabItemToRemove != null)
                    {
                        TabControlReleaseGroups.Items.Remove(tabItemToRemove);
                    }
                    TabControlReleaseGroups.Items.Add(newTabItem);

                    if (processReleaseGroupTabItem.CheckForNegativeDeviceStock(ref sb))
                        showNegativeDeviceStockWarning = true;
                }
                // Restores the earlier selection by index, not by group.
                TabControlReleaseGroups.SelectedIndex = tabIndex;

                // show warning
                if (showNegativeDeviceStockWarning && showPopup)
                    PopupControls.ErrorDialogue(this, _dataCollection.Configuration, sb.ToString(), _dataCollection.GetTranslation("NegativeDeviceStockWarningHead"));
            }
            else
            {
                // Stocktaking shows a tab for every release group in the data collection, with no
                // negative-stock check.
                foreach (var processReleaseGroup in _dataCollection.ReleaseGroups)
                {
                    var processReleaseGroupTabItem = new DeviceMovementConfirmationCheckReleaseGroupTabItem(this, _dataCollection, _processConfirmation, _person, processReleaseGroup, _isStocktaking);
                    var newTabItem = new TabItem
                    {
                        Name = "TabItem" + processReleaseGroup.Hashcode,
                        Header = processReleaseGroup.Name,
                        Content = processReleaseGroupTabItem
                    };
                    var tabItemToRemove = TabControlReleaseGroups.Items.OfType<TabItem>().FirstOrDefault(tab => tab.Name == newTabItem.Name);
                    if (tabItemToRemove != null)
                    {
                        TabControlReleaseGroups.Items.Remove(tabItemToRemove);
                    }
                    TabControlReleaseGroups.Items.Add(newTabItem);
                }
                TabControlReleaseGroups.SelectedIndex = tabIndex;
            }
        }

        /// <summary>
        /// Builds the invoice preview from a clone, so the sync with `false` never touches the real
        /// process. The clone gets the original's `Hashcode` explicitly after cloning. Display
        /// indices are computed on the applied position subgroups. The grid is sorted by
        /// `DisplayIndex` and the sum is taken from the clone.
        /// </summary>
        private void SetInvoicePreview()
        {
            Process processConfirmationClone = new Process();
            _processConfirmation.Clone(ref processConfirmationClone, false, false, false, true, null, true);
            processConfirmationClone.Hashcode = _processConfirmation.Hashcode;

            DeviceMovementController.SyncDeviceMovementsWithConfirmation(_dataCollection, processConfirmationClone, false, out List<Position> createdReleaseGroupPositions);
            Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, _dataCollection.GetAppliedPositionSubGroups(processConfirmationClone.Positions));

            // Process positions (only articles)
            var articlePositions = processConfirmationClone.Positions.Where(p => p.PositionType == PositionType.Article).OrderBy(p => p.Pos).ToList();
            foreach (var hierarchyTree in articlePositions.BuildHierarchyFromFlatList(p => p.Hashcode, p => p.ParentPositionHashcode, p => p.ReferenceParentPositionHashcode, p => p.AlternativeParentPositionHashcode, p => p.ParentPlanningPositionHashcode))
            {
                hierarchyTree.Item.TmpHierarchyDepth = hierarchyTree.Depth;
                hierarchyTree.RecursionLoopChilds(item =>
                {
                    item.Item.TmpHierarchyDepth = item.Depth;
                });
            }

            DataGridInvoicePreview.ItemsSource = articlePositions.OrderBy(p => p.DisplayIndex);
            DataGridInvoicePreview.Items.Refresh();
            LabelInvoicePreviewSumValue.Content = processConfirmationClone.SubtotalDiscountedPrecalculatedColumn;

            // Write stored deviations
            DeviceMovementController.WriteDeviationsforInvoicePreview(_dataCollection, _processConfirmation, processConfirmationClone);
        }

        /// <summary>
        /// Informs the user when there is no person, or when the person is not print-only and has
        /// no invoice email. The dialog is shown only when called on the UI thread; from any other
        /// thread nothing happens.
        /// </summary>
        private void ShowPersonMissingInvoiceMailPopUp()
        {
            try
            {
                if (_person == null || (!_person.OnlyPrintedInvoice && string.IsNullOrWhiteSpace(_person.InvoiceEmail)))
                {
                    if (Dispatcher.CheckAccess())
                    {
                        var message = _dataCollection.GetTranslation("InfoPersonMissingInvoiceMail");
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, message);
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
        }

        #endregion Set Data

        #region Events



        /// <summary>
        /// Refreshes silently whenever the invoice preview grid becomes visible, but only after the
        /// first render. `e.NewValue` is the new `IsVisible` value.
        /// </summary>
        private void DataGridInvoicePreview_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (_contentIsRendered && (bool)e.NewValue)
                {
                    RefreshWindow(false);
                }
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
        }

        /// <summary>
        /// The person is fetched again and loaded before editing. Only a saved dialog replaces
        /// `_person`, updates the header fields and refreshes. Because `_person` is then non-null,
        /// `SetSelectedProcess` keeps the edited person.
        /// </summary>
        private void ButtonEditCustomer_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_person != null)
                {
                    var person = _dataCollection.GetPerson(_person.Hashcode, true);
                    person.Load();
                    PersonHandler personHandler = new PersonHandler(_dataCollection, person.PersonType, person, false) { Owner = this };
                    personHandler.ShowDialog();

                    if (personHandler.Saved)
                    {
                        _person = personHandler.CurrentPerson;
                        TextBoxCustomer.Text = _person.ToString();
                        ComboBoxCustomerType.SelectedItem = _person.CustomerType;
                        TextBoxCustomerNumber.Text = _person.CustomerNumber;
                        TextBoxInvoiceEmail.Text = _person.InvoiceEmail;
                        RefreshWindow();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Refreshes after the dialog closes, whether or not anything was saved.
        /// </summary>
        private void ButtonEditProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_processConfirmation != null)
                {
                    ProcessHandler processHandler = new ProcessHandler(_dataCollection, _processConfirmation) { Owner = this };
                    processHandler.ShowDialog();
                    RefreshWindow();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The new device movement is preset with this process and person. The window refreshes
        /// only when the dialog reports `Saved`.
        /// </summary>
        private void NewDeviceMovement_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DeviceMovementHandler deviceMovementHandler = new DeviceMovementHandler(_dataCollection, false) { Owner = this };
                deviceMovementHandler.SetSelectedProcess(_processConfirmation);
                deviceMovementHandler.SetSelectedPerson(_person);
                deviceMovementHandler.ShowDialog();

                if (deviceMovementHandler.Saved)
                {
                    RefreshWindow();
                }
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
        }

        /// <summary>
        /// Passing `true` opens the stock-regulation variant. Only the person is preset, not the
        /// process. The window refreshes only when saved.
        /// </summary>
        private void NewStockRegulationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var deviceMovementHandler = new DeviceMovementHandler(_dataCollection, true) { Owner = this };
                deviceMovementHandler.SetSelectedPerson(_person);
                deviceMovementHandler.ShowDialog();

                if (deviceMovementHandler.Saved)
                {
                    RefreshWindow();
                }
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
        }

        /// <summary>
        /// Opens the process editor on its positions tab with the double-clicked position
        /// preselected, then refreshes after it closes. Double-clicks that leave no `Position`
        /// selected do nothing.
        /// </summary>
        private void DataGridPositions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (DataGridPositions.SelectedItem is Position position)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Spinner, null, null, null, null, true);

                    ProcessHandler controlWindow = new ProcessHandler(_dataCollection, _processConfirmation);
                    controlWindow.TabToOpen = controlWindow.TabItemPositions;
                    controlWindow.ObjectToSelect = position;
                    controlWindow.Owner = this;
                    controlWindow.ShowDialog();
                    RefreshWindow();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void RefreshWindow_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                RefreshWindow();
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
        }

        /// <summary>
        /// Header and positions come first, then preview and tabs, then the invoice-mail check.
        /// With `showPopup` false, both the negative-stock warning and the invoice-mail popup are
        /// suppressed.
        /// </summary>
        private void RefreshWindow(bool showPopup = true)
        {
            SetSelectedProcess(_processConfirmation);
            ReRenderForm(showPopup);
            if (showPopup) ShowPersonMissingInvoiceMailPopUp();
        }

        /// <summary>
        /// Brings the window to the foreground once it is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owning window after this one closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The flag is set before the first full refresh, so visibility changes from then on also
        /// refresh. This first refresh builds the release-group tabs and the invoice preview and
        /// may show both popups.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                _contentIsRendered = true;
                RefreshWindow();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion Events
    }
}
