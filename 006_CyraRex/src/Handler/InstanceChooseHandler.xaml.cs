/*
 * A WPF window that assigns individual article instances to the positions of one process.
 * Initialize builds the controls, wires the embedded InstanceChooseUserControl and subscribes to
 * position update events and PositionArticles changes. AugmentForm then loads a process, filters
 * its positions into CurrentPositions and fills the positions grid. Selecting a row hands that
 * position to the user control. The control's add, remove and create events flow back into
 * RefreshDataGridPositions, which rebinds the grid, restores the selection and recomputes the
 * disposition progress. The process is locked when the window loads and released when it closes,
 * and saving goes through the user control before history is written.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Windows.Controls.Primitives;
using SelectionHelper = IxriNo.DataWarehouse.Models.SelectionHelper<IxriNo.DataWarehouse.Models.Storable.ArticleInstance>;
using System.Data;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System.Runtime.InteropServices;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for InstanceChooseHandler.xaml
    /// </summary>
    public partial class InstanceChooseHandler : Window, IStorableHandlerUserControl<Process>, IInstanceChooseHandler
    {
        /// <summary>
        /// Owner used for dialogues and for user-control calls, which can differ from the WPF Owner
        /// property that Window_Closed activates.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private bool _isInitialized;
        private List<ArticleInstance> _disposedRestrictedArticles;
        private decimal? _previousDispositionProgress;
        /// <summary>
        /// Locks the whole process: LockWindow takes the lock and ReleaseWindow gives it back.
        /// </summary>
        private SynchronizingLockObjectHelper _processLockObjectHelper;
        /// <summary>
        /// A separate helper for per-position locks, shared with InstanceChooseUserControl;
        /// AutoDisposal_Click locks through it, and SyncLogEdit_Callback ignores positions this
        /// helper holds.
        /// </summary>
        private SynchronizingLockObjectHelper _positionLockObjectHelper;
        /// <summary>
        /// Selection captured at the start of RefreshDataGridPositions so it can be restored after
        /// the grid is rebound.
        /// </summary>
        private Object _selectedPosition;

        #region ICommands

        /// <summary>
        /// Routed commands bound in HandleCommandBindings to the buttons and keyboard shortcuts.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandRefresh = new RoutedCommand();

        #endregion
        /// <summary>
        /// Article types PositionsToShowFilter accepts. The list starts empty, so no position
        /// passes the filter until AugmentForm sets it.
        /// </summary>
        private List<ArticleType> _articleTypes = new List<ArticleType>();

        #region Constructors
        /// <summary>
        /// Creates no controls. Initialize must be called before the window is used, because it is
        /// what calls InitializeComponent.
        /// </summary>
        public InstanceChooseHandler()
        {

        }

        public InstanceChooseHandler(Window owner, DataCollection dataCollection)
        {
            Initialize(owner, dataCollection);
        }

        #endregion

        #region Initialisierung

        /// <summary>
        /// InitializeComponent has to run first because every later step touches named controls;
        /// _isInitialized is set last so DataGridPositions_SelectionChanged ignores selection
        /// events raised during setup.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            InitializeComponent();
            // Runs before _dataCollection is assigned, which is why it takes the collection as a
            // parameter.
            ResetWindowHeight(dataCollection);

            _dataCollection = dataCollection;
            _owner = owner;
            _disposedRestrictedArticles = new List<ArticleInstance>();
            _processLockObjectHelper = new SynchronizingLockObjectHelper(_dataCollection);
            _positionLockObjectHelper = new SynchronizingLockObjectHelper(_dataCollection);

            // The user control receives the position lock helper, so locks it takes and locks
            // taken in AutoDisposal_Click are seen by the same object.
            InstanceChooseUserControl.Initialize(owner, dataCollection, _positionLockObjectHelper);
            // Assigned rather than subscribed: the user control gets one factory delegate for new
            // positions, while the other members are events detached again in Window_Closed.
            InstanceChooseUserControl.OnCreateNewPosition = InstanceChooseUserControl_CreateNewPosition;
            InstanceChooseUserControl.OnNewPositionsCreated += InstanceChooseUserControl_NewPositionsCreated;
            InstanceChooseUserControl.OnArticleAddedToPosition += InstanceChooseUserControl_ArticleAddedToPosition;
            InstanceChooseUserControl.OnArticleRemovedFromPosition += InstanceChooseUserControl_ArticleRemovedFromPosition;
            InstanceChooseUserControl.OnNotificationMessageSent += InstanceChooseUserControl_NotificationMessageSent;

            TranslateControls();
            TranslateProgressBarProgress();
            HandleCommandBindings();
            InitializeDataGridColumns();
            NoErrorLabelTextBoxErros.Visibility = Visibility.Visible;
            // Checkbox states come from the configuration, and the checkbox handlers write any
            // change back there.
            CheckBoxHideFullyDisposed.IsChecked = _dataCollection.Configuration.InstanceChooseHandlerHideFullyDisposed;
            CheckBoxHideHelperPositions.IsChecked = _dataCollection.Configuration.InstanceChooseHandlerHideHelperPositions;

            // Unregistered with the same arguments in Window_Closed so that a closed window
            // receives no more callbacks.
            StorableEventDispatcher.RegisterStorableEventCallback(typeof(Position), IxriNo.Core.Storing.EventType.Update, SyncLogEdit_Callback);

            _dataCollection.PositionArticles.CollectionChanged += OnPositionArticlesCollectionChanged;
            // Switched on while this window is open and set back to false in Window_Closed,
            // alongside the CollectionChanged subscription.
            _dataCollection.PositionArticles.FireCollectionChangedActionRemove = true;
            ProgressBarDisposalProgress.Foreground = (System.Windows.Media.Brush)FindResource("BackgroundBrush");
            _isInitialized = true;
        }

        /// <summary>
        /// Columns come from the configured InstanceChooseColumns, and the grid starts sorted
        /// ascending by its first column.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.InstanceChooseColumns, addHideUnhideContextMenu: true, maxVisibleColumnCount: 0);
            DataGridFactory.SortDataGrid(DataGridPositions, columnIndex: 0, sortDirection: ListSortDirection.Ascending);
            DataGridPositions.PreviewKeyDown += DataGridFactory.Grid_PreviewKeyDown;
        }

        /// <summary>
        /// A stored size is applied only when it is positive and lies within the window's Min and
        /// Max limits; a stored 0 leaves the XAML size, and a value above MaxHeight is ignored.
        /// Window_SizeChanged keeps these values current.
        /// </summary>
        private void ResetWindowHeight(DataCollection dataCollection)
        {
            if (dataCollection.Configuration.MassDisposalWindowHeight > 0 && dataCollection.Configuration.MassDisposalWindowHeight >= MinHeight && dataCollection.Configuration.MassDisposalWindowHeight <= MaxHeight)
                Height = dataCollection.Configuration.MassDisposalWindowHeight;
            if (dataCollection.Configuration.MassDisposalWindowWidth > 0 && dataCollection.Configuration.MassDisposalWindowWidth >= MinWidth && dataCollection.Configuration.MassDisposalWindowWidth <= MaxWidth)
                Width = dataCollection.Configuration.MassDisposalWindowWidth;
        }

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "TitleChooseArticleHandler");
            controlTranslator.TranslateLabel(LabelErrors, "FormErrors");
            NoErrorLabelTextBoxErros.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoErrors");
            controlTranslator.TranslateCheckbox(CheckBoxHideFullyDisposed, "HideFullyDisposed");
            controlTranslator.TranslateCheckbox(CheckBoxHideHelperPositions, "CheckBoxHideHelperPositions");
            controlTranslator.TranslateButton(AutomaticDisposalButton, "ButtonAutoDisposal");
            NoDataLabelPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
            controlTranslator.TranslateLabel(LabelDisposalProgress, "FormAssignmentProgess");
        }

        /// <summary>
        /// Before AugmentForm has set CurrentPositions, all three values stay zero and the label
        /// shows a 0.00 percentage.
        /// </summary>
        private void TranslateProgressBarProgress()
        {
            var currentProgress = default(decimal);
            var mandatoryCount = default(decimal);
            var progress_percentage = default(decimal);
            if (CurrentPositions != null)
                ProcessController.CalculateDispositionProgress(CurrentPositions, currentAmount: out currentProgress, totalAmount: out mandatoryCount, currentPercent: out progress_percentage);
            // The format arguments are the percentage with two decimals ({0}, e.g. 37.5 becomes
            // "37.50"), the total amount ({1}) and the current amount ({2}).
            LabelProgressBarDisposalProgress.Content = string.Format(DataCollection.CurrentInstance.GetTranslation("ProgressBarNOfMPercent"), progress_percentage.ToString("N2"), mandatoryCount, currentProgress);
        }

        /// <summary>
        /// IsReadOnly also drives CanSave, so Save and Apply are disabled together with the grids.
        /// The notice appears only when the form is read-only and the message is non-empty.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string message)
        {
            IsReadOnly = isReadOnly;
            if (IsReadOnly && !string.IsNullOrEmpty(message))
            {
                LabelInfoNotice.Content = message;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Collapsed;

            GridMain.IsEnabled = !isReadOnly;
            GridErrors.IsEnabled = !isReadOnly;
            InstanceChooseUserControl.EnableReadOnlyForm(isReadOnly);
        }

        /// <summary>
        /// Fills each eligible instance-managed position in Pos order with available articles until
        /// its open quantity is reached, taking articles of the current client first, then those
        /// with no client, then those of other clients.
        /// </summary>
        private void AutoDisposal_Click(object sender, RoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.ProgressBarMessageOnly);
            // The splash progress counts every position, including ones skipped below, so it
            // always ends at CurrentPositions.Count.
            SplashScreenFactory.SetProgress(0, CurrentPositions.Count);
            var i = 0;
            try
            {
                foreach (var position in CurrentPositions.OrderBy(p => p.Pos))
                {
                    i++;
                    SplashScreenFactory.SetProgress(i, CurrentPositions.Count);
                    if (position.ArticleSummary.ManagementType != ArticleManagementType.Instance)
                        continue;
                    if (position.IgnoreForDispo && !position.IsContainerChild)
                        continue;
                    var articleSummary = position.ArticleSummary;
                    if (articleSummary == null)
                        continue;
                    // Positions already locked are left alone. Positions locked here are not
                    // released in this method.
                    if (_positionLockObjectHelper.ObjectIsLocked(position))
                        continue;
                    _positionLockObjectHelper.LockObject(position);
                    var currentProject = _dataCollection.ProcessProjects[CurrentStorable.ProcessProjectHashcode];
                    // The final argument collects the hashcodes of articles already assigned to
                    // any shown position, so one article cannot be handed to two positions in the
                    // same run.
                    var availableArticles = DisposalController.GetAvailableArticles(
                        _dataCollection,
                        currentProject,
                        CurrentStorable,
                        CurrentStorable.Positions,
                        position,
                        position.WorkingDays,
                        CurrentStorable.SourceWarehouse,
                        articleSummary.ArticleInstances,
                        InstanceChooseUserControl.CheckBoxShowOnlyAvailablePieces.IsChecked.GetValueOrDefault(false),
                        CurrentPositions.SelectMany(p => p.Articles.Where(a => a.Article != null).Select(a => a.Article.Hashcode)).ToHashSet());
                    // Open quantity is charged minus dropped minus already assigned, capped by
                    // what is available. Example: charged 5, dropped 1, 2 assigned and 10
                    // available gives 2. A zero or negative result makes every loop below stop
                    // before adding anything.
                    var amount = Math.Min((int)position.ChargedAmount - (int)position.DroppedAmount - position.Articles.Count, availableArticles.Count);
                    // Articles that require scanning are removed after the cap has been computed;
                    // the loops stop at the cap or when their lists run out.
                    availableArticles = availableArticles.Where(a => !a.Summary.IsScanRequired).ToList();

                    var articlesOfCurrentClient = availableArticles.Where(a => a.OwningClient == _dataCollection.CurrentClient).ToList();
                    var clientNotSpecifiedArticles = availableArticles.Where(a => a.OwningClient == null).ToList();
                    var otherClientArticles = availableArticles.Where(a => a.OwningClient != null && a.OwningClient != _dataCollection.CurrentClient).ToList();

                    var amountAdded = 0;
                    for (int j = 0; j < articlesOfCurrentClient.Count; j++)
                    {
                        if (amountAdded >= amount)
                            break;
                        InstanceChooseUserControl.AddArticleToPositionRecursive(_owner, position, articlesOfCurrentClient[j], true);
                        amountAdded++;
                    }

                    for (int j = 0; j < clientNotSpecifiedArticles.Count; j++)
                    {
                        if (amountAdded >= amount)
                            break;
                        InstanceChooseUserControl.AddArticleToPositionRecursive(_owner, position, clientNotSpecifiedArticles[j], true);
                        amountAdded++;
                    }

                    for (int j = 0; j < otherClientArticles.Count; j++)
                    {
                        if (amountAdded >= amount)
                            break;
                        InstanceChooseUserControl.AddArticleToPositionRecursive(_owner, position, otherClientArticles[j], true);
                        amountAdded++;
                    }
                    // Raised once per position after its additions, not once per article.
                    InstanceChooseUserControl.OnArticleAddedToPositionInvoke();
                }
                RefreshDataGridPositions();
                // Setting SelectedItem to null and back forces SelectionChanged, so the user
                // control reloads the selected position with its new articles.
                if (DataGridPositions.Items.Count > 0)
                {
                    var selected = DataGridPositions.SelectedItem;
                    DataGridPositions.SelectedItem = null;
                    DataGridPositions.SelectedItem = selected;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                // Runs on success and on a logged failure alike, so the splash screen never stays
                // open after an auto disposal.
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        #endregion

        public Process CurrentStorable { get; set; }
        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Subset of CurrentStorable.Positions that passed PositionsToShowFilter; the grid shows
        /// this list further narrowed by the two hide checkboxes.
        /// </summary>
        public List<Position> CurrentPositions { get; set; }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        #region Methods

        /// <summary>
        /// Uses every article type from DeviceAssignmentStatus, so any restricted type list from an
        /// earlier call is replaced.
        /// </summary>
        public void AugmentForm(Process currentProcess)
        {
            AugmentForm(currentProcess, DeviceAssignmentStatus.GetAllArticleTypes());
        }

        public void AugmentForm(Process currentProcess, List<ArticleType> articleTypes)
        {
            CurrentStorable = currentProcess;
            _articleTypes = articleTypes;
            // Passing null resets the user control to the process without a selected position; a
            // row selection supplies the position later.
            InstanceChooseUserControl.AugmentForm(CurrentStorable, null);
            Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, CurrentStorable.Positions);
            var posList = new List<Position>();
            posList.AddRange(PositionsToShowFilter(CurrentStorable.Positions.ToList()));

            // Saved so that CancelButton_Click can undo progress changes that
            // RefreshDispositionProgress writes into the process while the window is open.
            _previousDispositionProgress = CurrentStorable.DispositionProgress;
            CurrentPositions = posList;

            foreach (var pos in posList)
            {
                // DroppedAmount is needed before the grid refresh and by AutoDisposal_Click to
                // work out the open quantity.
                pos.DroppedAmount = PositionController.GetDroppedQuantitiy(currentProcess.Positions, pos);
            }

            RefreshDataGridPositions();
        }

        /// <summary>
        /// Returns a new list and leaves the input untouched. A position is kept only if it has a
        /// summary of an allowed article type, counts for disposition or is a container child, is
        /// not a mass article and is not a dropped-article position.
        /// </summary>
        public List<Position> PositionsToShowFilter(List<Position> positionsToFilter)
        {
            var tempPositions = new List<Position>();
            tempPositions.AddRange(positionsToFilter.Where(p =>
                p.ArticleSummary != null
                && _articleTypes.Contains(p.ArticleSummary.ArticleType)
                && (p.IgnoreForDispo == false || p.IsContainerChild == true)
                && p.ArticleSummary.ManagementType != ArticleManagementType.MassArticle
                && p.PositionType != PositionType.DroppedArticle).ToList());
            return tempPositions;
        }

        public void AugmentForm(Process currentProcess, List<ArticleType> articleTypes, List<Position> currentPositions)
        {
            AugmentForm(currentProcess, articleTypes);
            // The requested selection is made before the refresh, which keeps it when that
            // position is still in the filtered grid.
            if (currentPositions.Any())
                DataGridPositions.SelectedItem = currentPositions.First();
            RefreshDataGridPositions();
        }

        /// <summary>
        /// Rebuilds the grid from CurrentPositions after the hide filters and tries to keep the
        /// selection. A passed position is added to CurrentPositions if it is missing, and it
        /// becomes the preferred selection.
        /// </summary>
        private void RefreshDataGridPositions(Position positionToAdd = null)
        {
            if (positionToAdd != null && !CurrentPositions.Contains(positionToAdd))
                CurrentPositions.Add(positionToAdd);

            _selectedPosition = DataGridPositions.SelectedItem;
            var oldSelectedIndex = DataGridPositions.SelectedIndex;
            List<Position> positionsToAdd = CurrentPositions;
            if (CheckBoxHideFullyDisposed.IsChecked.Value)
                positionsToAdd = positionsToAdd.Where(a => a.DeviceAssignmentStatus != DeviceAssignmentStatus.Full).ToList();
            if (CheckBoxHideHelperPositions.IsChecked.Value)
                positionsToAdd = positionsToAdd.Where(a => !a.IsHelperPosition).ToList();
            // Clearing ItemsSource first makes the grid rebind even though the same data is set
            // again.
            DataGridPositions.ItemsSource = null;
            DataGridPositions.ItemsSource = positionsToAdd.OrderBy(p => p.Pos);
            DataGridPositions.Items.Refresh();

            if (positionToAdd != null)
                _selectedPosition = positionToAdd;

            // Selection fallback: keep the same object if it is still shown, else keep the same
            // index if it is still valid, else select the previous row if the old last row
            // vanished, else select row 0. Example: 5 rows with index 4 selected, hiding one fully
            // disposed row leaves 4 rows, so index 3 is selected. With no rows left and old index
            // 0, the index becomes -1.
            if (_selectedPosition != null && DataGridPositions.Items.Contains(_selectedPosition))
                DataGridPositions.SelectedItem = _selectedPosition;
            else if (oldSelectedIndex < positionsToAdd.Count && oldSelectedIndex >= 0)
                DataGridPositions.SelectedIndex = oldSelectedIndex;
            else if (oldSelectedIndex == positionsToAdd.Count)
                DataGridPositions.SelectedIndex = oldSelectedIndex - 1;
            else
                DataGridPositions.SelectedIndex = 0;

            // Every grid refresh also recalculates progress, so callers need no separate call.
            RefreshDispositionProgress();
        }

        /// <summary>
        /// Berechnet/aktualisiert den Dispositionsfortschritt des Processes.
        /// </summary>
        private void RefreshDispositionProgress()
        {
            // Writes into the process itself, which is why cancelling restores the saved value.
            CurrentStorable.DispositionProgress = ProcessController.CalculateDispositionProgress(CurrentPositions);
            ProgressBarDisposalProgress.SetValueAnimated((double?)CurrentStorable.DispositionProgress, 200);
            TranslateProgressBarProgress();
        }

        /// <summary>
        /// Selects only if the position is among the rows currently shown; a hidden or unknown
        /// hashcode changes nothing.
        /// </summary>
        public void PreselectPosition(string positionHashcode)
        {
            if (CurrentPositions != null)
            {
                var nextItemToSelect = CurrentPositions.FirstOrDefault(p => p.Hashcode == positionHashcode);
                if (nextItemToSelect != null)
                {
                    if (DataGridPositions.Items.Contains(nextItemToSelect))
                        DataGridPositions.SelectedItem = nextItemToSelect;
                }
            }
        }

        private void DataGridPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If any condition fails, including events raised during Initialize, the user control
            // is reset instead of being loaded.
            if (_isInitialized && _dataCollection != null && DataGridPositions.SelectedItem != null)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.ProgressBarMessageOnly);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    var selectedPosition = (Position)DataGridPositions.SelectedItem;

                    if (selectedPosition.ArticleSummary != null)
                        FocusAmountTextBoxForSelectedSummaryItem();

                    // Loads the assignment view for the chosen position; the splash screen covers
                    // this load and is stopped in finally even when it fails.
                    InstanceChooseUserControl.AugmentForm(CurrentStorable, selectedPosition);
                }
                catch (Exception ex)
                {
                    ex.Log(CurrentStorable);
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
            else
                InstanceChooseUserControl.ResetUI();
        }

        /// <summary>
        /// Sucht nach der Textbox, welche die Articleamount enthalten
        /// </summary>
        private void FocusAmountTextBoxForSelectedSummaryItem()
        {
            // Finds the grid row of the selected item by index, then the child TextBox named
            // "TextBox" in it. Selecting all of its text lets the next keystroke replace the
            // amount.
            TextBox amountBox = null;
            for (var i = 0; i < DataGridPositions.Items.Count; i++)
            {
                if (DataGridPositions.Items[i] == DataGridPositions.SelectedItem)
                {
                    var currentRow = DataGridPositions.GetRow(i);
                    amountBox = currentRow.FindChild<TextBox>("TextBox");
                    break;
                }
            }
            if (amountBox != null)
            {
                amountBox.Focus();
                amountBox.Select(0, amountBox.Text.Length);
            }
        }

        /// <summary>
        /// Schreibt die Daten des DataGrids in die ArticleInstance-Objekte zurück.
        /// </summary>
        public bool Save(Window owner)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.ProgressBarMessageOnly);

            // Without an owner, this window is used.
            if (owner == null)
                owner = this;

            var successful = false;
            // Returns false without writing anything when there is no process or the user
            // control's own save fails.
            if (CurrentStorable != null && InstanceChooseUserControl.Save(CurrentStorable, CurrentStorable.Positions))
            {
                foreach (var posArticle in CurrentStorable.Positions.SelectMany(p => p.Articles).ToList())
                {
                    // Each position article with a changed Quantity gets a "NEW" synchronizing log
                    // before the process is stored.
                    if (posArticle.IsDirty(nameof(PositionArticle.Quantity)))
                    {
                        new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance).CreateSynchronizingLog(posArticle, "NEW", null);
                    }
                }
                StoringProcessor.HandleStorable(CurrentStorable);
                var history = ProcessController.CreateHistoryForProcess(_dataCollection, CurrentStorable, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
                HistoryHandlerController.AddHistories(_dataCollection, new List<History> { history });
                // Reselecting forces SelectionChanged so the user control reloads from the saved
                // state. Exceptions are not caught here; the button, command and closing handlers
                // log them.
                if (DataGridPositions.SelectedItem is Position p)
                {
                    DataGridPositions.SelectedItem = null;
                    DataGridPositions.SelectedItem = p;
                }
                successful = true;
            }
            SplashScreenFactory.StopSplashScreen();
            return successful;
        }

        /// <summary>
        /// Parameterless overload for the interface, which saves against _owner.
        /// </summary>
        public bool Save()
        {
            return Save(_owner);
        }

        [Obsolete("Wird vom Interface vorausgesetzt.")]
        public bool Validate()
        {
            // Always succeeds; nothing is checked before saving.
            return true;
        }

        /// <summary>
        /// Reloads the process and rebuilds the form. This also resets _articleTypes to all types
        /// and takes a new _previousDispositionProgress, then hides the refresh button again.
        /// </summary>
        private void RefreshButton_Click(object sender, RoutedEventArgs args)
        {
            CurrentStorable.Load();
            CurrentStorable.AugmentAll(_dataCollection, null);
            AugmentForm(CurrentStorable);
            RefreshDataGridPositions();
            ButtonRefresh.Visibility = Visibility.Collapsed;
            RefreshDispositionProgress();
        }

        /// <summary>
        /// Blendet den Refreshbutton ein, wenn ein Artikeln durch einen Rollout verplant wurde, während an diesem Handler gearbeitet wird.
        /// </summary>
        private void SyncLogEdit_Callback(object sender, IxriNo.Core.Storing.StorableEventArgs args)
        {
            // Only article or service positions count here, and only if they count for
            // disposition or are container children. Positions locked by this window never trigger
            // the refresh button.
            if (!(args.Storable is Position position))
                return;
            // Events without a sender are ignored.
            if (sender == null)
                return;
            if (_positionLockObjectHelper.ObjectIsLockedByMe(position))
                return;
            if (position.PositionType.In(PositionType.Article, PositionType.Service) == false)
                return;
            if (position.IgnoreForDispo && !position.IsContainerChild)
                return;
            // This last check limits the refresh hint to positions that belong to the process
            // shown here.
            if (CurrentStorable.Positions.ContainsKey((args.Storable as Position).Hashcode) && !_positionLockObjectHelper.ObjectIsLockedByMe(args.Storable as Position))
            {
                ButtonRefresh.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region Events
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved is set before Close so that Window_Closing does not ask again.
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Like Save but keeps the window open. Once Saved is true it stays true, so later closing
        /// skips the save question.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CurrentStorable != null)
                {
                    // Wenn man das Fenster benutzt, wird manchmal die DispositionProgress im CurrentStorable verändert. Hier wird dies rückgängig gemacht, bevor das CurrentStorable neu geladen wird.
                    CurrentStorable.DispositionProgress = _previousDispositionProgress;
                    CurrentStorable.Load(false, true, false, false, false, false, false, false, false, false, true);
                }
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CheckBoxHideFullyDisposed_Checked(object sender, RoutedEventArgs e)
        {
            // Reads IsChecked instead of assuming true, so the same handler works for both states.
            // The choice is stored in the configuration that Initialize reads.
            try
            {
                _dataCollection.Configuration.InstanceChooseHandlerHideFullyDisposed = CheckBoxHideFullyDisposed.IsChecked.GetValueOrDefault(false);
                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxHideHelperPositions_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                _dataCollection.Configuration.InstanceChooseHandlerHideHelperPositions = CheckBoxHideHelperPositions.IsChecked.GetValueOrDefault(false);
                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates positions for one summary and subgroup, copying pricing, client, currency,
        /// warehouse and cost data from the current process. On failure the error is logged and
        /// null is returned to the user control.
        /// </summary>
        private List<Position> InstanceChooseUserControl_CreateNewPosition(ArticleSummary summary, PositionSubGroup subGroup)
        {
            List<Position> positionsToCreate = null;
            try
            {
                positionsToCreate = ProcessController.CreatePositions(
                    _dataCollection,
                    CurrentStorable.ProcessType,
                    CurrentStorable.WorkingDays,
                    CurrentStorable.DayFactorType,
                    CurrentStorable.OverwrittenDayFactor,
                    CurrentStorable.Tax,
                    CurrentStorable.PriceGroup,
                    PricePresentation.GetPricePresentation(_dataCollection.Configuration, CurrentStorable.IsGrossPrice),
                    CurrentStorable.Date,
                    CurrentStorable.Person,
                    CurrentStorable.Client,
                    CurrentStorable.Currency,
                    CurrentStorable.CurrencyExchangeFactor,
                    _dataCollection.GetPerson(CurrentStorable.Person?.SourceHashcode, true).Discounts,
                    new List<ArticleSummary> { summary },
                    plannedInstallationDate: null,
                    costCenter: CurrentStorable.CostCenter,
                    counterCostCenter: CurrentStorable.CounterCostCenter,
                    sourceWarehouse: CurrentStorable.SourceWarehouse,
                    positionSubGroup: subGroup,
                    defaultDiscountForFlatRates: CurrentStorable.DefaultDiscountForFlatRates,
                    billingType: CurrentStorable.BillingType,
                    processRentalScale: _dataCollection.GetRentalScale(CurrentStorable.Person?.RentalScaleHashcode));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            return positionsToCreate;
        }

        private void InstanceChooseUserControl_NewPositionsCreated(object sender, List<Position> newPositions)
        {
            try
            {
                // Only non-null subgroups are added, and AddUniqueRange avoids adding entries
                // twice.
                CurrentStorable.PositionSubGroups
                    .AddUniqueRange(newPositions
                        .Select(p => p.PositionSubGroup)
                        .Where(sub => sub != null)
                        .ToList());
                CurrentStorable.Positions.AddUniqueRange(newPositions);
                // New positions go into the process in full but into the shown list only if they
                // pass the filter; the first new position is then selected even if the hide
                // checkboxes keep it out of the grid.
                CurrentPositions.AddUniqueRange(PositionsToShowFilter(newPositions));
                RefreshDataGridPositions();
                DataGridPositions.SelectedItem = newPositions.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void InstanceChooseUserControl_ArticleAddedToPosition(object sender, Position position, ArticleInstance articleInstance)
        {
            try
            {
                // The position is selected first, and passing it to the refresh adds it to
                // CurrentPositions if it is missing and makes it the preferred selection.
                if (position != null)
                    DataGridPositions.SelectedItem = position;
                RefreshDataGridPositions(position);

                if (articleInstance != null)
                {
                    // Looks up the SelectionHelper wrapping the added instance so the user
                    // control's article grid highlights it.
                    var wantedItem = (InstanceChooseUserControl.DataGridArticles.ItemsSource as List<SelectionHelper>).FirstOrDefault(i => i.Content == articleInstance);
                    InstanceChooseUserControl.DataGridArticles.SelectedItem = wantedItem;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void InstanceChooseUserControl_ArticleRemovedFromPosition(object sender, Position position)
        {
            try
            {
                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void InstanceChooseUserControl_NotificationMessageSent(object sender, String e)
        {
            try
            {
                // Messages accumulate one per line, and the "no errors" label is hidden as soon as
                // the first one arrives.
                var sb = new StringBuilder(TextBoxErrors.Text);
                sb.AppendLine(e);
                TextBoxErrors.Text = sb.ToString();
                NoErrorLabelTextBoxErros.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void RemoveFromPositionRecursive(Position selectedPosition, ArticleInstance article)
        {
            InstanceChooseUserControl.RemoveArticleFromPositionRecursive(selectedPosition, article);
        }

        /// <summary>
        /// Forwards to the user control with _owner; the window argument is not used.
        /// </summary>
        public bool AddArticleToPositionRecursive(Window window, Position selectedPosition, ArticleInstance article)
        {
            return InstanceChooseUserControl.AddArticleToPositionRecursive(_owner, selectedPosition, article);
        }

        private void OnPositionArticlesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the handling on the window's UI thread, whichever thread
                // raised the change, and waits for it to finish.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                                foreach (PositionArticle item in e.NewItems)
                                {
                                    // A new article for a position not in the grid has its
                                    // position resolved first. Whatever position it refers to is
                                    // added through the same path as user-created positions.
                                    if (!DataGridPositions.Items.Contains(item.Position))
                                    {
                                        _dataCollection.GenericStorableController.Load(item);
                                        item.Position = _dataCollection.Positions.EnsureLoaded(item.PositionHashcode);
                                        // Checks item.Position up to 50 times with 100 ms pauses,
                                        // so this can hold the UI thread for up to five seconds
                                        // when the position stays null.
                                        for (var i = 0; i < 50; i++)
                                        {
                                            if (item.Position != null)
                                            {
                                                InstanceChooseUserControl_NewPositionsCreated(sender, item.Position.SingleObjectToList());
                                                break;
                                            }
                                            System.Threading.Thread.Sleep(100);
                                        }
                                    }
                                    if (item.Position != null)
                                    {
                                        DataGridPositions.SelectedItem = item.Position;
                                        RefreshDataGridPositions();
                                        InstanceChooseUserControl.AugmentForm(CurrentStorable, item.Position);
                                        // After selecting and loading that position, the article
                                        // is added through the user control so its view matches
                                        // the new collection entry.
                                        InstanceChooseUserControl.AddArticleToPositionRecursive(this, item.Position, item.Article, false);
                                    }
                                }

                                break;
                            case NotifyCollectionChangedAction.Remove:
                                // Removals are mirrored only for positions currently shown in the
                                // grid.
                                foreach (PositionArticle item in e.OldItems)
                                {
                                    if (DataGridPositions.Items.Contains(item.Position))
                                    {
                                        DataGridPositions.SelectedItem = item.Position;
                                        RefreshDataGridPositions();
                                        InstanceChooseUserControl.RemoveArticleFromPositionRecursive(item.Position, item.Article);
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                });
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
                // Closes a splash screen that may still be open and brings this window to the
                // front.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
                // Locking happens here, so CurrentStorable must be set through AugmentForm before
                // the window is shown; a locked process makes the form read-only.
                LockWindow();
                FocusAmountTextBoxForSelectedSummaryItem();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                    Owner.Activate();
                // The process lock is released before the subscriptions made in Initialize are
                // undone.
                ReleaseWindow();
                StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Position), IxriNo.Core.Storing.EventType.Update, SyncLogEdit_Callback);
                InstanceChooseUserControl.OnNewPositionsCreated -= InstanceChooseUserControl_NewPositionsCreated;
                InstanceChooseUserControl.OnArticleAddedToPosition -= InstanceChooseUserControl_ArticleAddedToPosition;
                InstanceChooseUserControl.OnArticleRemovedFromPosition -= InstanceChooseUserControl_ArticleRemovedFromPosition;
                InstanceChooseUserControl.OnNotificationMessageSent -= InstanceChooseUserControl_NotificationMessageSent;
                _dataCollection.PositionArticles.CollectionChanged -= OnPositionArticlesCollectionChanged;
                _dataCollection.PositionArticles.FireCollectionChangedActionRemove = false;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Stored on every size change so that ResetWindowHeight restores the last size
                // next time.
                _dataCollection.Configuration.MassDisposalWindowHeight = Height;
                _dataCollection.Configuration.MassDisposalWindowWidth = Width;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Überprüfe auf nicht gespeicherte Änderungen
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && CurrentStorable != null && !IsReadOnly)
                {
                    var result = PopupControls.YesNoCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and cancels closing only if saving fails; No closes without
                    // saving; Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                            Saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }

                // Clears IsExternalClientArticle on all article instances on every closing
                // attempt, whatever the answer to the dialogue.
                DataCollection.CurrentInstance.ArticleInstances.Where(a => a.IsExternalClientArticle).ToList().ForEach((a) => a.IsExternalClientArticle = false);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion

        #region Saving

        /// <summary>
        /// Returns true only when the process is already locked, after switching to read-only and
        /// naming who holds the lock; otherwise the lock is taken and false is returned.
        /// </summary>
        public bool LockWindow()
        {
            if (CurrentStorable != null)
            {
                string lockedBy = null;
                if (_processLockObjectHelper.ObjectIsLocked(CurrentStorable, ref lockedBy))
                {
                    EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockedBy})");
                    return true;
                }
                _processLockObjectHelper.LockObject(CurrentStorable);
            }
            return false;
        }

        public void ReleaseWindow()
        {
            // Releases only a lock this window holds, so a read-only window leaves the lock of the
            // other user in place.
            if (CurrentStorable != null && _processLockObjectHelper != null && _processLockObjectHelper.ObjectIsLockedByMe(CurrentStorable))
                _processLockObjectHelper.ReleaseObject(CurrentStorable);
            InstanceChooseUserControl.CleanUpGarbage();
        }

        /// <summary>
        /// Escape cancels, Ctrl+Enter saves and closes, Ctrl+S applies. Save and Apply share
        /// CanSave, and Window_Closing uses their CanExecute to decide whether to ask the save
        /// question.
        /// </summary>
        private void HandleCommandBindings()
        {
            var cancelCommand = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cancelCommand);
            CancelButton.Command = CommandCancel;
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            var saveCommand = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
            CommandBindings.Add(saveCommand);
            SaveButton.Command = CommandSave;
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);

            var applyCommand = new CommandBinding(CommandApply, CommandApply_Executed, CanSave);
            CommandBindings.Add(applyCommand);
            ApplyButton.Command = CommandApply;
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);

            var refreshCommand = new CommandBinding(CommandRefresh, RefreshButton_Click);
            CommandBindings.Add(refreshCommand);
            ButtonRefresh.Command = CommandRefresh;
        }
        /// <summary>
        /// Any change to IsReadOnly through EnableReadOnlyForm enables or disables Save and Apply
        /// at once.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        #endregion
    }
}
