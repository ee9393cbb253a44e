/*
 * Lets a user set financial and technical release statuses on the positions of a process and on
 * the offer positions of the inquiry processes connected to it. AugmentForm must run before
 * anything else that reads Process. It loads the process, finds the connected inquiry processes,
 * locks them, loads the position network, records the current release statuses, and fills the
 * grids. Selecting a row in the positions, articles or supplier grid fills the supply grid with
 * connected positions and subscribes PositionOnPropertyChanged to them. Status edits can then
 * spread to matching offers. Save stores every process and writes history entries for changed
 * statuses, and closing the window releases the locks. The shared flag _ignorePropertyChangedEvent
 * keeps programmatic changes from being handled as user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für SupplierSelectionHandler.xaml
    /// </summary>
    public partial class SupplierSelectionHandler : Window
    {
        #region Commands

        /// <summary>
        /// The commands are instance fields, so each window has its own set, and they only work
        /// once HandleCommandBindings has added them to this window's CommandBindings.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandShowOrderPreview = new RoutedCommand();
        /// <summary>
        /// This command is exposed as a property, and no button's Command is set for it in
        /// HandleCommandBindings. Both its CanExecute and Executed handlers expect it to be raised
        /// from a Button whose DataContext is a Position.
        /// </summary>
        private RoutedCommand _commandShowFileSystemOffer = new RoutedCommand();

        public RoutedCommand CommandShowFileSystemOffer
        {
            get { return _commandShowFileSystemOffer; }
            set { _commandShowFileSystemOffer = value; }
        }
        /// <summary>
        /// Reads the named buttons, so it must run after InitializeComponent; Initialize calls it
        /// once. The gestures map Ctrl+S to Apply, Ctrl+Return to Save (save and close) and Escape
        /// to Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Edit Commands
            var cb1 = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed);
            CommandBindings.Add(cb1);
            ButtonEditProcess.Command = CommandEditProcess;

            // File Commands
            var cb2 = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(cb2);
            ButtonSave.Command = CommandSave;

            var cb3 = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(cb3);
            ButtonCancel.Command = CommandCancel;

            // Only Apply and order preview get a CanExecute handler; Edit, Save and Cancel can
            // always execute.
            var cb4 = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(cb4);
            ButtonApply.Command = CommandApply;

            var cb5 = new CommandBinding(CommandShowOrderPreview, CommandShowOrderPreview_Executed, CanShowOrderPreview);
            CommandBindings.Add(cb5);
            ButtonOrderPreview.Command = CommandShowOrderPreview;

            // The binding is added, but no button is assigned here, so any control raising this
            // command must sit inside this window for the binding to be found.
            var cb7 = new CommandBinding(CommandShowFileSystemOffer, CommandShowFileSystemOffer_Executed, CanShowFileSystemOffer);
            CommandBindings.Add(cb7);

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            // The gestures are routed through the same commands, so Ctrl+S is disabled whenever
            // CanApply reports false.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors ButtonApply.IsEnabled, so disabling the button also disables the command and its
        /// Ctrl+S gesture.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Enables the offer command only when the Position behind the clicking button has a
        /// non-empty FileSystemOfferPath.
        /// </summary>
        private void CanShowFileSystemOffer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty((((e.OriginalSource as Button).DataContext) as Position)!.FileSystemOfferPath);
        }

        /// <summary>
        /// WPF calls this whenever command state is requeried, so the tooltip follows the current
        /// user's rights. It is cleared when the combined rights bit mask grants the
        /// "PROCESS"/"ORDERRELEASE" right, and otherwise shows the translated reason.
        /// </summary>
        private void CanShowOrderPreview(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ORDERRELEASE");
            if (e.CanExecute)
            {
                ButtonOrderPreview.ToolTip = null;
                return;
            }

            ButtonOrderPreview.ToolTip =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipNoRightOrderRelease");
        }
        #endregion

        #region Constructor

        public SupplierSelectionHandler(DataCollection dataCollection, ITabManager tabManager)
        {
            InitializeComponent();
            Initialize(dataCollection, tabManager);
        }

        /// <summary>
        /// _isInitialized stays false until AugmentForm finishes, which holds back
        /// PositionOnPropertyChanged's ChangeOffer refresh. The tree view's SelectionChanged
        /// handler calls RefreshDataGrid, which reads Process.Positions, and Process is only set by
        /// AugmentForm.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ITabManager tabManager)
        {
            _isInitialized = false;
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            // Locks each connected process in AugmentForm and releases it in Window_Closed.
            _syncLogDao =
                new DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(_dataCollection);

            _tabManager = tabManager;

            SubGroupTreeViewUserControl.Initialize<PositionSubGroup>(_dataCollection);
            SubGroupTreeViewUserControl.DisableButtons();
            SubGroupTreeViewUserControl.SelectionChanged += TreeView_SelectionChanged;
            HandleCommandBindings();
            TranslateControls();

            // Initizalize ComboBoxLanguage
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
        }

        /// <summary>
        /// Sets the static TranslationController.CurrentUILanguage, which applies beyond this
        /// window, then rebinds the grids. A null selection is ignored.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage =
                    (DataWarehouse.Models.Translation.TranslationCollection)ComboBoxLanguage.SelectedItem;
                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Each grid initializer clears the existing columns before rendering the configured ones.
        /// This keeps columns from being duplicated when AugmentForm runs again after Apply or the
        /// order preview.
        /// </summary>
        private void InitializeDataGridPositions()
        {
            DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.SupplierSelectionPositionColumns, true);
        }

        private void InitializeDataGridArticles()
        {
            DataGridArticles.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.SupplierSelectionArticleSummaryColumns, true);
        }

        private void InitializeDataGridSupplier()
        {
            DataGridSupplier.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSupplier, _dataCollection.Configuration.SupplierSelectionSupplierColumns, true);
        }

        private void InitializeDataGridSupplyPositions()
        {
            DataGridSupplyPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSupplyPositions, _dataCollection.Configuration.SupplierSelectionColumns, true);
        }

        /// <summary>
        /// Translates the window title and fixed controls once, from Initialize, using the
        /// translation keys passed here.
        /// </summary>
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleSupplierSelection");
            _controlTranslator.TranslateLabel(LabelProcess, "FormProcess");
            _controlTranslator.TranslateTextBlock(HeadlinePositions, "HeadlinePositions");
            _controlTranslator.TranslateTextBlock(HeadlineSupplierPositions, "HeadlineSupplierPositions");
            _controlTranslator.TranslateLabel(NoDataLabelPositions, "NoDataFound");
            _controlTranslator.TranslateLabel(NoDataLabelSupplyPositions, "NoDataFound");
            _controlTranslator.TranslateCheckbox(ShowPositionsWithOfferWithoutFinancialRelease, "ShowPositionsWithOfferWithoutFinancialRelease");
            _controlTranslator.TranslateCheckbox(ShowPositionsWithOffer, "ShowPositionsWithOffer");
            _controlTranslator.TranslateCheckbox(ShowPositionsWithOfferWithoutTechnicalRelease, "ShowPositionsWithOfferWithoutTechnicalRelease");
            _controlTranslator.TranslateCheckbox(CheckBoxMergeSuppliesByArticle, "MergeSupplierByArticle");
            _controlTranslator.TranslateCheckbox(CheckBoxMergeSuppliesBySupplier, "MergeSuppliesBySupplier");
            _controlTranslator.TranslateCheckbox(ShowPositionsWithOrder, "ShowPositionsWithOrder");
            _controlTranslator.TranslateCheckbox(ShowPositionsWithoutOrder, "ShowPositionsWithoutOrder");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
            _controlTranslator.TranslateButton(ButtonOrderPreview, "ButtonOrderPreview");
        }

        /// <summary>
        /// Set by AugmentForm; RefreshDataGrid, Save and most of the handlers dereference it.
        /// </summary>
        public Process? Process { get; set; }

        /// <summary>
        /// Set by Save and read by Window_Closing together with _changedAfterSave to decide whether
        /// to ask about saving. Callers can read it after the dialog closes.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Runs on first display and again after Apply and the order preview to reload everything
        /// from storage. _ignorePropertyChangedEvent is held true throughout, so the loading and
        /// status recalculation don't count as user edits. _isInitialized is set only at the end.
        /// </summary>
        public void AugmentForm(Process storable)
        {
            _ignorePropertyChangedEvent = true;

            Process = storable;
            Process.Load();
            Process.AugmentAll(_dataCollection);

            TextBoxProcessValue.Text = storable.ToString();

            SubGroupTreeViewUserControl.AugmentForm(Process.PositionSubGroups, false);
            // Fills OrderedQuantity on the process positions, which RefreshDataGrid's
            // ShowPositionsWithOrder and ShowPositionsWithoutOrder filters compare against zero.
            OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, storable, storable.Positions);

            // Prepare all positions
            var positions = new List<Position> { };

            // Load order connections
            var processNodeNetworkStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
            // The process network is loaded only with ProcessNodeConnectionType.Order connections,
            // so only processes linked that way are considered.
            var processNodeNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            // Load only orders and offers
            processNodeNetworkStorer.Load(Process, ProcessNodeConnectionType.Order);

            // Of the nodes GetIslandForNode returns for Process, keeps only non-null inquiry
            // processes other than Process itself that are neither deleted nor cancelled. Only
            // these are locked, saved and released later.
            _connectedProcesses = processNodeNetworkController.GetIslandForNode(processNodeNetworkStorer.NodeNetwork, Process).Nodes
                .Where(p => p != null && p != Process && p.ProcessVariation == ProcessVariation.Inquiry && !p.IsDeleted && !p.IsCancelled).ToList();

            foreach (var connectedProcess in _connectedProcesses)
            {
                // Each connected process is locked before it is loaded, and the lock is held until
                // Window_Closed, so it is held for the whole time the window is open.
                _syncLogDao.LockObject(connectedProcess);
                connectedProcess.Load();
                connectedProcess.AugmentAll(_dataCollection);
                // Gathers the positions of every connected process and then the process's own, so
                // the position network is loaded in a single call.
                positions.AddUniqueRange(connectedProcess.Positions);
                ProcessController.CalculateProcessApprovals(_dataCollection, connectedProcess);
            }

            positions.AddUniqueRange(Process.Positions);
            _positionStorer = new PositionNodeNetworkStorer(_dataCollection.Client);

            // The position network is loaded with PositionNodeConnectionType.Order.
            // GetConnectedPositions and all three grid selection handlers read connections from
            // this network.
            _positionStorer.Load(positions, PositionNodeConnectionType.Order);
            _positionController = new BasicNodeNetworkController<Position, PositionNodeConnection>();

            // Records the statuses before any user edit, for CreateChangedPositionHistory to
            // compare against. Because Apply and the order preview re-run AugmentForm after
            // saving, the snapshot is reset each time, and later saves record only newer changes.
            SavePositionRelease(positions);

            InitializeDataGridPositions();
            InitializeDataGridArticles();
            InitializeDataGridSupplier();
            InitializeDataGridSupplyPositions();

            RefreshDataGrid();

            _ignorePropertyChangedEvent = false;
            _isInitialized = true;
        }

        private void CommandEditProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Hands the current process to the tab manager for editing; nothing happens before
                // AugmentForm has set Process.
                if (Process != null) _tabManager.EditObject(this, _dataCollection, Process);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the offer file of the Position behind the clicked button. The file opens with the
        /// default application when that position's process has no SharepointSite; otherwise it is
        /// opened through a SharepointController login, open and logout. The finally block stops
        /// the splash screen even if opening fails.
        /// </summary>
        private void CommandShowFileSystemOffer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                var offerPosition = (((e.OriginalSource as Button).DataContext) as Position)!;
                var filepath = offerPosition.FileSystemOfferPath;
                var sharepointSite = offerPosition.Process?.SharepointSite;
                
                if (string.IsNullOrEmpty(sharepointSite))
                {
                    FileController.OpenFileByDefaultApplication(filepath);
                }
                else
                {
                    var sharepointController = new SharepointController(_dataCollection);
                    sharepointController.Login(sharepointSite);
                    sharepointController.OpenFile(filepath);
                    sharepointController.Logout();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which may still prompt to save or cancel the close.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves first, then shows the order preview as a modal child of this window. The preview's
        /// AugmentForm may already set IsClosing, in which case ShowDialog is skipped. The process
        /// is then reloaded so the grids show its current state. As shown, Save always returns
        /// true, so this branch always runs unless Save throws.
        /// </summary>
        private void CommandShowOrderPreview_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _ignorePropertyChangedEvent = true;

                    var orderPreviewHandler = new OrderPreviewHandler(_dataCollection, _tabManager) { Owner = this };
                    orderPreviewHandler.AugmentForm(Process);
                    if (!orderPreviewHandler.IsClosing)
                    {
                        orderPreviewHandler.ShowDialog();
                    }

                    AugmentForm(Process);

                    _ignorePropertyChangedEvent = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves and closes. Save sets Saved and clears _changedAfterSave, so Window_Closing does
        /// not prompt again.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves and reloads in place without closing. The finally block resets the suppression
        /// flag even when Save or AugmentForm throws.
        /// </summary>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _ignorePropertyChangedEvent = true;
                if (Save())
                {
                    AugmentForm(Process);
                }
                _ignorePropertyChangedEvent = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _ignorePropertyChangedEvent = false;
            }
        }

        /// <summary>
        /// Keys both snapshots by Hashcode. Positions must have distinct Hashcodes, because
        /// ToDictionary throws ArgumentException on a duplicate key.
        /// </summary>
        private void SavePositionRelease(List<Position> positions)
        {
            _financialStatus = positions.ToDictionary(p => p.Hashcode, p => p.IsCheckedFinancially);
            _technicalStatus = positions.ToDictionary(p => p.Hashcode, p => p.IsCheckedTechnically);
        }

        /// <summary>
        /// For each position whose financial or technical status differs from the snapshot, creates
        /// two History entries. One is on the position's own process and one on Process, and the
        /// second names the source process identifier. A position whose Hashcode is missing from
        /// the snapshot is compared with default(ReleaseStatus). For example, a position with both
        /// statuses changed yields four entries.
        /// </summary>
        private void CreateChangedPositionHistory(IEnumerable<Position> positions)
        {
            var histories = new List<History>();

            foreach (var position in positions)
            {
                var oldFinancalValue = _financialStatus.GetValueOrDefault(position.Hashcode);
                if (position.IsCheckedFinancially != oldFinancalValue)
                {
                    var history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection,
                        HistoryParticipatorType.Process, position.Process);
                    // Format arguments are {0} Pos, {1} Name, {2} old status and {3} new status;
                    // the "ForSource" texts add {4} the source process identifier.
                    history.Source.OverrideName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryPositionChangedFinancialStatus"), position.Pos, position.Name, oldFinancalValue, position.IsCheckedFinancially);
                    histories.Add(history);
                    var history2 = HistoryHandlerController.PrepareHistoryEdited(_dataCollection,
                        HistoryParticipatorType.Process, Process);
                    history2.Source.OverrideName = 
                        string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryPositionChangedFinancialStatusForSource"), position.Pos, position.Name, oldFinancalValue, position.IsCheckedFinancially, position.Process.Identifier);
                    histories.Add(history2);
                }

                // The technical check runs independently of the financial one, so one position can
                // add entries from both blocks in the same pass.
                var oldTechnicalValue = _technicalStatus.GetValueOrDefault(position.Hashcode);
                if (position.IsCheckedTechnically != oldTechnicalValue)
                {
                    var history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection,
                        HistoryParticipatorType.Process, position.Process);
                    history.Source.OverrideName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryPositionChangedTechnicalStatus"), position.Pos, position.Name, oldTechnicalValue, position.IsCheckedTechnically);
                    histories.Add(history);
                    var history2 = HistoryHandlerController.PrepareHistoryEdited(_dataCollection,
                            HistoryParticipatorType.Process, Process);
                    history2.Source.OverrideName =
                        string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryPositionChangedTechnicalStatusForSource"), position.Pos, position.Name, oldTechnicalValue, position.IsCheckedTechnically, position.Process.Identifier);
                    histories.Add(history2);
                }
            }

            // All histories collected in this call are added together before the notification is
            // built from their texts.
            HistoryHandlerController.AddHistories(_dataCollection, histories);

            var reminderSettingsNotificationType = SettingsReminderSettingName.ReleaseStatusChanged;
            var title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReleaseStatusChangedReminderHeadline");
            // Joins the entry texts with CRLF. The body is empty when no history was created, so
            // no reminder is stored when nothing changed.
            var body = string.Join("\r\n", histories.Select(h => h.Source.OverrideName));
            if (!string.IsNullOrEmpty(body))
            {
                // Create and send notification
                ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance,
                    ReminderType.Notification,
                    title,
                    null,
                    body,
                    reminderSettingsNotificationType,
                    Process,
                    DataCollection.CurrentInstance.GetPerson(Process.Person.SourceHashcode));
            }
        }

        /// <summary>
        /// Rebuilds the positions, articles and supplier grids from Process and the current
        /// filters, and restores the positions grid's sort order. The supply grid is only refilled
        /// by the selection handlers.
        /// </summary>
        private void RefreshDataGrid()
        {
            // Copies the current sort descriptions before ItemsSource is reset, so they can be
            // added back after the rebind.
            var currentSorting = new SortDescriptionCollection();
            foreach (var sortDescription in DataGridPositions.Items.SortDescriptions)
            {
                currentSorting.Add(new SortDescription(sortDescription.PropertyName, sortDescription.Direction));
            }

            // Defaults to Pos ascending, so currentSorting always has at least one entry and index
            // 0 exists at the end.
            if (currentSorting.Count == 0)
            {
                currentSorting.Add(new SortDescription(nameof(Position.Pos), ListSortDirection.Ascending));
            }

            DataGridPositions.ItemsSource = null;

            // Only one view is shown at a time. Merge-by-supplier is checked first, so it wins
            // when both merge boxes are ticked; otherwise the subgroup tree and positions grid are
            // shown.
            if (CheckBoxMergeSuppliesBySupplier.IsChecked.Value)
            {
                SubGroupTreeViewUserControl.Visibility = Visibility.Collapsed;
                DataGridPositions.Visibility = Visibility.Collapsed;
                DataGridArticles.Visibility = Visibility.Collapsed;
                DataGridSupplier.Visibility = Visibility.Visible;
            }
            else if (CheckBoxMergeSuppliesByArticle.IsChecked.Value)
            {
                SubGroupTreeViewUserControl.Visibility = Visibility.Collapsed;
                DataGridPositions.Visibility = Visibility.Collapsed;
                DataGridSupplier.Visibility = Visibility.Collapsed;
                DataGridArticles.Visibility = Visibility.Visible;
            }
            else
            {
                SubGroupTreeViewUserControl.Visibility = Visibility.Visible;
                DataGridPositions.Visibility = Visibility.Visible;
                DataGridSupplier.Visibility = Visibility.Collapsed;
                DataGridArticles.Visibility = Visibility.Collapsed;
            }

            // Helper positions and positions that use a centralized order position are never
            // listed.
            var positions = Process.Positions.Where(p => !p.IsHelperPosition && !p.UseCentralizedOrderPosition).ToList();
            if (ShowPositionsWithOrder.IsChecked.Value)
            {
                positions = positions.Where(c => c.OrderedQuantity > 0).ToList();
            }

            // The two order filters are applied in sequence. With both boxes ticked, a position
            // would need OrderedQuantity > 0 and == 0 at once, so the list ends up empty.
            if (ShowPositionsWithoutOrder.IsChecked.Value)
            {
                positions = positions.Where(c => c.OrderedQuantity == 0).ToList();
            }

            // With no subgroup selected, all remaining positions are kept; otherwise only those
            // whose SubGroupHashcode matches a selected group.
            var selectedGroups = SubGroupTreeViewUserControl.SelectedGroups;
            if (selectedGroups.Count > 0)
            {
                var selectedGroupHashes = selectedGroups.Select(g => g.Hashcode).ToHashSet();
                positions = positions.Where(p => selectedGroupHashes.Contains(p.SubGroupHashcode)).ToList();
            }
            
            DataGridPositions.ItemsSource = positions;

            DataGridPositions.Items.Refresh();

            if (Process.Positions.Count > 0)
            {
                // Checks Process.Positions, not the filtered list. Setting index 0 can raise
                // DataGridPositions_SelectionChanged, which refills the supply grid.
                DataGridPositions.SelectedIndex = 0;
            }

            var articleSummaries = _dataCollection.ArticleSummaries;
            // The articles grid shows each distinct ArticleSummary of the filtered positions.
            DataGridArticles.ItemsSource = positions.Select(p => p.ArticleSummary).Distinct();
            DataGridArticles.Items.Refresh();

            // For each filtered position, takes its connected, non-archived, non-deleted inquiry
            // positions and maps each to the supplier of that position's process person. Unknown
            // suppliers are dropped and duplicates removed.
            DataGridSupplier.ItemsSource = positions
                .SelectMany(p => GetConnectedPositions(p))
                .Select(p => DataCollection.CurrentInstance.GetSupplier(p.Process.Person.SourceHashcode))
                .Where(s => s != null)
                .Distinct()
                .ToList();
            DataGridSupplier.Items.Refresh();

            // Puts the saved sort descriptions back, then sorts through DataGridFactory by the
            // first one.
            foreach (var sortDescription in currentSorting)
            {
                DataGridPositions.Items.SortDescriptions.Add(sortDescription);
            }

            DataGridFactory.SortDataGrid(DataGridPositions, currentSorting[0].PropertyName,
                currentSorting[0].Direction);
        }

        /// <summary>
        /// Any subgroup selection change reapplies the subgroup filter through RefreshDataGrid.
        /// </summary>
        private void TreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stores every connected process and then Process, each with all positions marked changed.
        /// Each connected process also gets its history entries and notifications. Process then
        /// gets its own history entries and a fresh approval and order-status calculation before it
        /// is stored. As shown, it returns true or throws, leaving the caller's catch to log. It
        /// does not refresh the status snapshot; only a later AugmentForm does.
        /// </summary>
        public bool Save()
        {
            _ignorePropertyChangedEvent = true;

            foreach (var connectedProcess in _connectedProcesses)
            {
                connectedProcess.Positions.ForEach(pos =>
                {
                    pos.HasChanged = true;
                });
                connectedProcess.HasChanged = true;
                StoringProcessor.HandleStorable(connectedProcess);

                // Create history for every changed position
                CreateChangedPositionHistory(connectedProcess.Positions);

                // Change offer
                ReminderController.SendNotificationForChangeOffer(_dataCollection, connectedProcess, Process);
                // Both notifications name the connected process and Process; they are sent for
                // every connected process on each save.
                ReminderController.SendNotificationForPositionTechnicalChecked(_dataCollection, connectedProcess, Process);
            }

            Process.Positions.ForEach(pos =>
            {
                pos.HasChanged = true;
            });

            // Create history for every changed position in source process
            CreateChangedPositionHistory(Process.Positions);

            // Approvals and order status are recalculated after the positions are marked and
            // before storing, so the stored process carries the new values.
            ProcessController.CalculateProcessApprovals(_dataCollection, Process);
            ProcessController.CalculateOrderStatus(_dataCollection, Process);
            Process.HasChanged = true;
            StoringProcessor.HandleStorable(Process);
            Saved = true;
            // Clearing _changedAfterSave, together with Saved, keeps Window_Closing from asking
            // again unless a release changes afterwards.
            _changedAfterSave = false;
            _ignorePropertyChangedEvent = false;
            return true;
        }

        /// <summary>
        /// Stops a splash screen that may still be showing and brings the window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Releases every lock that AugmentForm took on the connected processes, then gives focus
        /// back to the owning window if there is one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                foreach (var connectedProcess in _connectedProcesses)
                {
                    _syncLogDao.ReleaseObject(connectedProcess);
                }

                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The user is prompted only if saving is possible, the user has enabled the
                // prompt, and nothing was saved yet or a release changed since the last save. Yes
                // saves, No closes without saving, and Cancel keeps the window open.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && (!Saved || _changedAfterSave))
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            // Save already sets Saved; a false result would cancel the close
                            // instead.
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
                
                // Handlers are only detached when the close goes ahead. They are detached from the
                // positions of Process and of every connected process.
                if (!e.Cancel)
                {
                    foreach (var p in Process.Positions)
                    {
                        p.PropertyChanged -= PositionOnPropertyChanged;
                    }

                    foreach (var process in _connectedProcesses)
                    {
                        foreach (var p in process.Positions)
                        {
                            p.PropertyChanged -= PositionOnPropertyChanged;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the grids whenever a filter checkbox wired to this handler is toggled.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fills the supply grid with the positions connected to the selected row, whichever end of
        /// the connection the selected row is on. Archived positions are dropped. The offer
        /// checkboxes then narrow the list further, each filter applied after the previous one.
        /// </summary>
        private void DataGridPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var selectedPosition = DataGridPositions.SelectedItem as Position;

                if (selectedPosition != null)
                {
                    // Load connected positions
                    var connections = _positionController.GetConnectionsForNode(_positionStorer.NodeNetwork, selectedPosition).ToList();
                    // When the selected position is Node1, Node2 is taken if its process is an
                    // inquiry, or if the selected position's own process is an order. When it is
                    // Node2, Node1 is taken if its process is an inquiry or an order.
                    var positions = connections.Where(nc => nc.Node1 == selectedPosition && nc.Node2 != null && nc.Node2.Process != null && (nc.Node2.Process.ProcessVariation == ProcessVariation.Inquiry || nc.Node1.Process != null && nc.Node1.Process.ProcessVariation == ProcessVariation.Order)).Select(nc => nc.Node2).ToList();
                    positions.AddRange(connections.Where(nc => nc.Node2 == selectedPosition && nc.Node1 != null && nc.Node1.Process != null && (nc.Node1.Process.ProcessVariation == ProcessVariation.Inquiry || nc.Node1.Process.ProcessVariation == ProcessVariation.Order)).Select(nc => nc.Node1).ToList());

                    // Load document comments
                    PositionController.LoadDocumentCommentsForPositions(_dataCollection, positions);
                    // Records the technical status as it was when the supply list was built.
                    positions.ForEach(cp => cp.initialStatusCheckedTechnically = cp.IsCheckedTechnically);

                    positions = positions.Where(cp => !cp.Process.IsArchived).ToList();

                    if ((bool)ShowPositionsWithOfferWithoutFinancialRelease.IsChecked)
                    {
                        positions = positions.Where(c => !string.IsNullOrEmpty(c.FileSystemOfferPath) && c.IsCheckedFinancially != ReleaseStatus.Approval).ToList();
                    }

                    if ((bool)ShowPositionsWithOfferWithoutTechnicalRelease.IsChecked)
                    {
                        positions = positions.Where(c => !string.IsNullOrEmpty(c.FileSystemOfferPath) && c.IsCheckedTechnically != ReleaseStatus.Approval).ToList();
                    }

                    if ((bool)ShowPositionsWithOffer.IsChecked)
                    {
                        positions = positions.Where(c => !string.IsNullOrEmpty(c.FileSystemOfferPath)).ToList();
                    }

                    // Detaches from the positions currently shown, which these handlers always set
                    // as a List<Position>, so edits to rows that are no longer shown stop being
                    // handled.
                    if (DataGridSupplyPositions.ItemsSource != null)
                    {
                        foreach (Position p in DataGridSupplyPositions.ItemsSource as List<Position>)
                        {
                            p.PropertyChanged -= PositionOnPropertyChanged;
                        }
                    }

                    foreach (var p in positions)
                    {
                        p.PropertyChanged += PositionOnPropertyChanged;
                        // Each listed position gets the selected position's Currency as its
                        // TargetCurrency.
                        p.TargetCurrency = selectedPosition.Currency;
                    }

                    // Setting ItemsSource to null first makes the grid rebind even when the same
                    // list instance is assigned.
                    DataGridSupplyPositions.ItemsSource = null;
                    DataGridSupplyPositions.ItemsSource = positions;
                    DataGridSupplyPositions.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fills the supply grid from all process positions carrying the selected ArticleSummary.
        /// Connected positions are accumulated across those positions, and the filters are
        /// re-applied to the whole accumulated list on every iteration. Only the two release
        /// filters apply here. ShowPositionsWithOffer is checked only in
        /// DataGridPositions_SelectionChanged.
        /// </summary>
        private void DataGridArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var articleSummary = DataGridArticles.SelectedItem as ArticleSummary;
                List<Position> positions = new List<Position> { };

                // With no article selected, the supply grid keeps its previous content.
                if (articleSummary != null)
                {
                    var selectedPositions = Process.Positions.Where(p => p.ArticleSummary == articleSummary).ToList();

                    foreach (var position in selectedPositions)
                    {
                        // Load connected positions
                        var connections = _positionController.GetConnectionsForNode(_positionStorer.NodeNetwork, position).ToList();
                        positions.AddRange(connections.Where(nc => nc.Node1 == position && nc.Node2 != null && nc.Node2.Process != null && (nc.Node2.Process.ProcessVariation == ProcessVariation.Inquiry || nc.Node1.Process != null && nc.Node1.Process.ProcessVariation == ProcessVariation.Order)).Select(nc => nc.Node2).ToList());
                        positions.AddRange(connections.Where(nc => nc.Node2 == position && nc.Node1 != null && nc.Node1.Process != null && (nc.Node1.Process.ProcessVariation == ProcessVariation.Inquiry || nc.Node1.Process.ProcessVariation == ProcessVariation.Order)).Select(nc => nc.Node1).ToList());

                        // Load document comments
                        PositionController.LoadDocumentCommentsForPositions(_dataCollection, positions);
                        positions.ForEach(cp => cp.initialStatusCheckedTechnically = cp.IsCheckedTechnically);

                        positions = positions.Where(cp => !cp.Process.IsArchived).ToList();

                        if ((bool)ShowPositionsWithOfferWithoutFinancialRelease.IsChecked)
                        {
                            positions = positions.Where(c => !string.IsNullOrEmpty(c.FileSystemOfferPath) && c.IsCheckedFinancially != ReleaseStatus.Approval).ToList();
                        }

                        if ((bool)ShowPositionsWithOfferWithoutTechnicalRelease.IsChecked)
                        {
                            positions = positions.Where(c => !string.IsNullOrEmpty(c.FileSystemOfferPath) && c.IsCheckedTechnically != ReleaseStatus.Approval).ToList();
                        }

                        if (DataGridSupplyPositions.ItemsSource != null)
                        {
                            foreach (Position p in DataGridSupplyPositions.ItemsSource as List<Position>)
                            {
                                p.PropertyChanged -= PositionOnPropertyChanged;
                            }
                        }

                        // Detaching before attaching leaves each position with one subscription.
                        // Every accumulated position is reassigned on each iteration, so all of
                        // them end with the Currency of the last matching process position. For
                        // example, with matches in EUR and then USD, every listed position gets
                        // USD.
                        foreach (var p in positions)
                        {
                            p.PropertyChanged -= PositionOnPropertyChanged;
                            p.PropertyChanged += PositionOnPropertyChanged;
                            p.TargetCurrency = position.Currency;
                        }
                    }

                    DataGridSupplyPositions.ItemsSource = null;
                    DataGridSupplyPositions.ItemsSource = positions;
                    DataGridSupplyPositions.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Works like the article handler but walks every position of Process. It keeps only
        /// connected positions whose process person's SourceHashcode equals the selected supplier's
        /// Hashcode. The selected item is cast to Person, so other item types leave the supply grid
        /// unchanged.
        /// </summary>
        private void DataGridSupplier_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var person = DataGridSupplier.SelectedItem as Person;
                List<Position> positions = new List<Position> { };

                if (person != null)
                {
                    foreach (var position in Process.Positions)
                    {
                        // Load connected positions
                        var connections = _positionController.GetConnectionsForNode(_positionStorer.NodeNetwork, position).ToList();
                        positions.AddRange(connections.Where(nc => nc.Node1 == position && nc.Node2 != null && nc.Node2.Process != null && (nc.Node2.Process.ProcessVariation == ProcessVariation.Inquiry || nc.Node1.Process != null && nc.Node1.Process.ProcessVariation == ProcessVariation.Order)).Select(nc => nc.Node2).ToList());
                        positions.AddRange(connections.Where(nc => nc.Node2 == position && nc.Node1 != null && nc.Node1.Process != null && (nc.Node1.Process.ProcessVariation == ProcessVariation.Inquiry || nc.Node1.Process.ProcessVariation == ProcessVariation.Order)).Select(nc => nc.Node1).ToList());

                        // Load document comments
                        PositionController.LoadDocumentCommentsForPositions(_dataCollection, positions);
                        positions.ForEach(cp => cp.initialStatusCheckedTechnically = cp.IsCheckedTechnically);

                        positions = positions.Where(cp => !cp.Process.IsArchived).ToList();
                        positions = positions.Where(p => p.Process != null && p.Process.Person.SourceHashcode == person.Hashcode).ToList();

                        if ((bool)ShowPositionsWithOfferWithoutFinancialRelease.IsChecked)
                        {
                            positions = positions.Where(c => !string.IsNullOrEmpty(c.FileSystemOfferPath) && c.IsCheckedFinancially != ReleaseStatus.Approval).ToList();
                        }

                        if ((bool)ShowPositionsWithOfferWithoutTechnicalRelease.IsChecked)
                        {
                            positions = positions.Where(c => !string.IsNullOrEmpty(c.FileSystemOfferPath) && c.IsCheckedTechnically != ReleaseStatus.Approval).ToList();
                        }

                        if (DataGridSupplyPositions.ItemsSource != null)
                        {
                            foreach (Position p in DataGridSupplyPositions.ItemsSource as List<Position>)
                            {
                                p.PropertyChanged -= PositionOnPropertyChanged;
                            }
                        }

                        foreach (var p in positions)
                        {
                            p.PropertyChanged -= PositionOnPropertyChanged;
                            p.PropertyChanged += PositionOnPropertyChanged;
                            p.TargetCurrency = position.Currency;
                        }
                    }
                    DataGridSupplyPositions.ItemsSource = null;
                    DataGridSupplyPositions.ItemsSource = positions;
                    DataGridSupplyPositions.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns positions linked to the given one in either direction whose process is an
        /// inquiry that is neither archived nor deleted. It is used for the supplier grid and for
        /// spreading approvals.
        /// </summary>
        private List<Position> GetConnectedPositions(Position position)
        {
            // Load connected positions
            var connections = _positionController.GetConnectionsForNode(_positionStorer.NodeNetwork, position).ToList();
            var positions = connections.Where(nc => nc.Node1 == position && nc.Node2 != null && nc.Node2.Process != null && nc.Node2.Process.ProcessVariation == ProcessVariation.Inquiry && !nc.Node2.Process.IsArchived && !nc.Node2.Process.IsDeleted).Select(nc => nc.Node2).ToList();
            positions.AddRange(connections.Where(nc => nc.Node2 == position && nc.Node1 != null && nc.Node1.Process != null && nc.Node1.Process.ProcessVariation == ProcessVariation.Inquiry && !nc.Node1.Process.IsArchived && !nc.Node1.Process.IsDeleted).Select(nc => nc.Node1).ToList());
            return positions;
        }

        private void DataGridSupplyPositions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element under the mouse. Opening happens only when that
                // element lies inside a DataGridRow, so double-clicking headers or empty space
                // does nothing.
                var clickedItem = e.MouseDevice.DirectlyOver; // here you get the item double clicked
                if (clickedItem != null && clickedItem is FrameworkElement && ((FrameworkElement)clickedItem).FindAncestor<DataGridRow>() != null)
                {
                    Position? position = ((Position?)DataGridSupplyPositions.SelectedItem);
                    OpenPositionCommentHandler(position);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only acts when the position has an offer path. FileInfo is used only for the file name,
        /// the last path segment, so "offers/quote.pdf" becomes "quote.pdf". A SharePoint-backed
        /// document is used only when the process has a SharepointSite and TryLogin returns a
        /// controller. Otherwise the document is treated as a directory document.
        /// </summary>
        private void OpenPositionCommentHandler(Position position)
        {
            try
            {
                if (!string.IsNullOrEmpty(position.FileSystemOfferPath))
                {
                    var fileInfo = new FileInfo(position.FileSystemOfferPath);

                    var document = new Document();
                    document.FilePath = position.FileSystemOfferPath;
                    document.Filename = fileInfo.Name;
                    document.Commentary = position.FileSystemOfferComment;

                    SharepointController? sharepointController = null;
                    if (position.Process != null && !string.IsNullOrEmpty(position.Process.SharepointSite))
                    {
                        sharepointController = new SharepointController(_dataCollection);
                        sharepointController = sharepointController.TryLogin(position.Process.SharepointSite, out var errorMessageLogin);
                    }

                    if (sharepointController == null)
                    {
                        document.DocumentType = DocumentType.DirectoryDocument;
                    }
                    else
                    {
                        document.DocumentType = DocumentType.SharepointDocument;
                    }
                    
                    // The dialog opens in edit mode limited to the commentary, and its owner is
                    // this window's Owner rather than this window.
                    var handler = new DirectoryDocumentHandler(_dataCollection, document, sharepointController, EditMode.Edit);
                    handler.EnableCommentaryOnlyMode();
                    handler.Owner = Owner;
                    handler.ShowDialog();
                    // The edited comment is copied back, persisted with
                    // UpdateDocumentCommentForPosition and shown through RefreshDataGrid only when
                    // the dialog reports Saved.
                    if (handler.Saved)
                    {
                        position.FileSystemOfferComment = document.Commentary;
                        PositionController.UpdateDocumentCommentForPosition(_dataCollection, position);
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles user edits of the two release statuses, IsPlannedOrder and IsOrdered on
        /// positions shown in the supply grid. It returns at once while _ignorePropertyChangedEvent
        /// is set, and sets the flag itself so that the property writes below don't re-enter it.
        /// </summary>
        private void PositionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_ignorePropertyChangedEvent) return;

            if (e.PropertyName == nameof(Position.IsCheckedFinancially) || e.PropertyName == nameof(Position.IsCheckedTechnically) || e.PropertyName == nameof(Position.IsPlannedOrder) || e.PropertyName == nameof(Position.IsOrdered))
            {
                var position = (Position)sender;
                // Marks unsaved changes so Window_Closing asks again even after an earlier save.
                _changedAfterSave = true;

                _ignorePropertyChangedEvent = true;

                // A new technical approval resets any financial status to Undefined, so the
                // financial release has to be given again after it.
                if (e.PropertyName == nameof(Position.IsCheckedTechnically) && position.IsCheckedTechnicallyBool && position.IsCheckedFinancially != ReleaseStatus.Undefined)
                {
                    position.IsCheckedFinancially = ReleaseStatus.Undefined;
                }

                // Clears IsPlannedOrder unless both the technical and the financial Bool read
                // true. For example, if a technical approval has just reset the financial status
                // and IsCheckedFinanciallyBool now reads false, the planned order is cleared as
                // well.
                if (!position.IsCheckedTechnicallyBool || !position.IsCheckedFinanciallyBool)
                {
                    position.IsPlannedOrder = false;
                }

                // Only a change that turns the technical or financial Bool true offers to copy the
                // approval to matching offers; revoking a status does not spread.
                if (e.PropertyName == nameof(Position.IsCheckedTechnically) && position.IsCheckedTechnicallyBool)
                {
                    SetIsCheckedTechnicallyInPositions(position);
                }

                if (e.PropertyName == nameof(Position.IsCheckedFinancially) && position.IsCheckedFinanciallyBool)
                {
                    SetIsCheckedFinanciallyInPositions(position);
                }

                if (e.PropertyName == nameof(Position.IsPlannedOrder))
                {
                    DataGridSupplyPositions.Items.Refresh();
                }

                // Setting either status to ChangeOffer opens the comment dialog for that position.
                if (e.PropertyName == nameof(Position.IsCheckedFinancially) && position.IsCheckedFinancially == ReleaseStatus.ChangeOffer ||
                    e.PropertyName == nameof(Position.IsCheckedTechnically) && position.IsCheckedTechnically == ReleaseStatus.ChangeOffer)
                {
                    OpenPositionCommentHandler(position);
                }

                // After initialization, a technical ChangeOffer also refreshes the supply grid.
                if (position.IsCheckedTechnically == ReleaseStatus.ChangeOffer && _isInitialized)
                {
                    DataGridSupplyPositions.Items.Refresh();
                }

                _ignorePropertyChangedEvent = false;
            }
        }

        /// <summary>
        /// Collects the connected inquiry positions of every process position and selects those
        /// with the same SupplyHashcode whose technical status is still Undefined. It asks once and
        /// sets all of them to Approval. For example, with three matching offers of which one was
        /// just approved, two are selected and approved after a single Yes.
        /// </summary>
        private void SetIsCheckedTechnicallyInPositions(Position position)
        {
            List<Position> allPositions = new List<Position> { };
            Process.Positions.ForEach(pos =>
            {
                allPositions.AddRange(GetConnectedPositions(pos));
            });

            List<Position> selectedPositions = new List<Position> { };
            foreach(var pos in allPositions)
            {
                if(pos.SupplyHashcode == position.SupplyHashcode && pos.IsCheckedTechnically == ReleaseStatus.Undefined)
                {
                    selectedPositions.Add(pos);
                }
            }

            if (selectedPositions.Count > 0)
            {
                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCheckTechnicallyInOtherPositions"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("GridCheckTechnically")) == MessageBoxResult.Yes)
                {
                    // Suppressing events keeps these approvals from running the financial reset
                    // and cascade for each position. They are still recorded as history at save,
                    // through the snapshot comparison.
                    _ignorePropertyChangedEvent = true;
                    selectedPositions.ForEach(pos => { pos.IsCheckedTechnically = ReleaseStatus.Approval; });
                    _ignorePropertyChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Like the technical cascade, but an offer only qualifies if it is technically approved
        /// and still financially Undefined. It must also match the approved position's
        /// SupplyHashcode, SinglePrice and DeliveryDate exactly.
        /// </summary>
        private void SetIsCheckedFinanciallyInPositions(Position position)
        {
            List<Position> allPositions = new List<Position> { };
            Process.Positions.ForEach(pos =>
            {
                allPositions.AddRange(GetConnectedPositions(pos));
            });

            List<Position> selectedPositions = new List<Position> { };
            foreach (var pos in allPositions)
            {
                if (pos.SupplyHashcode == position.SupplyHashcode && pos.IsCheckedTechnicallyBool && pos.IsCheckedFinancially == ReleaseStatus.Undefined && pos.SinglePrice == position.SinglePrice && pos.DeliveryDate == position.DeliveryDate)
                {
                    selectedPositions.Add(pos);
                }
            }

            if (selectedPositions.Count > 0)
            {
                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCheckFinanciallyInOtherPositions"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("GridCheckFinancially")) == MessageBoxResult.Yes)
                {
                    _ignorePropertyChangedEvent = true;
                    selectedPositions.ForEach(pos => { pos.IsCheckedFinancially = ReleaseStatus.Approval; });
                    _ignorePropertyChangedEvent = false;
                }
            }
        }
        #endregion

        #region Variables

        /// <summary>
        /// The data collection passed to the constructor, used for configuration, translations, the
        /// current user and storage calls.
        /// </summary>
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        private ITabManager _tabManager;
        private DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// False until AugmentForm completes; gates the supply-grid refresh on a technical
        /// ChangeOffer.
        /// </summary>
        private bool _isInitialized;
        private List<Position> _positionsSetToChangeOffer;

        /// <summary>
        /// The position network controller and storer are both created in AugmentForm, and every
        /// connection lookup in the grid handlers goes through them.
        /// </summary>
        private BasicNodeNetworkController<Position, PositionNodeConnection> _positionController;
        private PositionNodeNetworkStorer _positionStorer;
        /// <summary>
        /// The inquiry processes locked in AugmentForm; Save stores them and Window_Closed releases
        /// their locks.
        /// </summary>
        private List<Process> _connectedProcesses;
        /// <summary>
        /// Release statuses by position Hashcode as of the last AugmentForm;
        /// CreateChangedPositionHistory compares against them.
        /// </summary>
        private Dictionary<string, ReleaseStatus> _financialStatus;
        private Dictionary<string, ReleaseStatus> _technicalStatus;
        /// <summary>
        /// While true, PositionOnPropertyChanged ignores every event; set around loading, saving
        /// and programmatic status changes.
        /// </summary>
        private bool _ignorePropertyChangedEvent = false;
        /// <summary>
        /// Set by any handled release edit and cleared by Save; Window_Closing checks it.
        /// </summary>
        private bool _changedAfterSave;

        #endregion
    }
}
