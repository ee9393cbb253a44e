/*
 * Lets the user pick positions of a process and the crew or transport articles to assign to them,
 * in one of two modes. Initialize must run first to set the data collection, mode, filter sources,
 * grid columns and the nested AssignmentUserControl; AugmentForm then loads a process, preselects
 * and locks the given positions, and fills both grids. Each change to a position's selection
 * enforces a single article summary, takes or releases a lock through the synchronizing log,
 * recomputes the working-day span and rebuilds the assignment list. The assignment list is built
 * from the article instances of that summary, narrowed by the filter controls, and each selection
 * in it is forwarded to the nested control. Locks taken here are recorded in one list so
 * ReleaseLockedPositions can free them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Controller;
using Label = System.Windows.Controls.Label;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using System.Data;

namespace IxriNo.Visuals.Resources
{
    public partial class PositionAssignmentUserControl : UserControl
    {
        /// <summary>
        /// Raised after the nested assignment control reports a change and the position grid has
        /// been rebuilt; the sender is this control and the event args are null.
        /// </summary>
        public event EventHandler AssignmentsChanged;

        /// <summary>
        /// Set by AugmentFormProcess; while it is null the edit-process command cannot execute.
        /// </summary>
        private Process _process;
        /// <summary>
        /// One wrapper per shown position of the process, ordered by article summary and first
        /// working day; assigned in AugmentForm, and every refresh method reads it, so they need
        /// AugmentForm to have run.
        /// </summary>
        private List<SelectionHelper<Position>> _positionsSelectionHelper;
        /// <summary>
        /// Rebuilt on every assignment refresh; the contents selected in the previous build are
        /// carried over by article hashcode.
        /// </summary>
        private List<SelectionHelper<AssignmentViewModel>> _assignmentsSelectionHelper;
        /// <summary>
        /// Chooses crew or transport for columns, filters, position types and the person or
        /// transport on each view model.
        /// </summary>
        private TimeRequestMode _mode;
        private DataCollection _dataCollection;
        private Window _owner;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Positions this control has locked in the synchronizing log; a deselected position is
        /// released only if it is in this list.
        /// </summary>
        private List<Position> _lockedPositionsByMe;
        /// <summary>
        /// Earliest first working day of the selected positions, falling back to the process; null
        /// when neither is known.
        /// </summary>
        private DateTime? _firstWorkingDay;
        /// <summary>
        /// Latest last working day of the selected positions, falling back to the process.
        /// </summary>
        private DateTime? _lastWorkingDay;
        private ITabManager _tabManager;
        /// <summary>
        /// Only set through EnableReadOnlyForm; when true the edit-process command cannot execute.
        /// </summary>
        private bool _isReadOnly;

        /// <summary>
        /// Bound to its handler and to CanEditProcess in HandleCommandBindings, and used by the
        /// edit-process button.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();

        public PositionAssignmentUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called once before AugmentForm, since the lock access object, the
        /// locked-position list and the columns are created here.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager, TimeRequestMode mode)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _tabManager = tabManager;
            _mode = mode;

            // Used for the lock checks, locking and releasing of positions, all against the same
            // data collection.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            _lockedPositionsByMe = new List<Position>();

            HandleCommandBindings();
            TranslateControls();

            // The crew filter panel and its three selection lists are filled only in crew mode;
            // the Filter method also reads them only in that mode.
            if (_mode == TimeRequestMode.Crew)
            {
                WrapPanelCrewFilter.Visibility = Visibility.Visible;

                ComboBoxFilterPersonGroup.ItemsSource = null;
                // Keeps only person groups whose person type value is the upper-cased class name
                // of Crew; groups without a person type drop out because the null-conditional
                // yields null.
                var personGroups = (from pg in dataCollection.PersonGroups where pg.PersonType?.Value == nameof(Crew).ToUpper() orderby pg.Name select pg);
                ComboBoxFilterPersonGroup.ItemsSource = personGroups;

                ComboBoxFilterSkills.ItemsSource = null;
                var skills = (from s in dataCollection.SkillsCollection orderby s.Name select s);
                ComboBoxFilterSkills.ItemsSource = skills;

                ComboBoxFilterCrewStatus.ItemsSource = null;
                var hireStatusCollection = (from hs in dataCollection.HireStatusCollection orderby hs.Name select hs);
                ComboBoxFilterCrewStatus.ItemsSource = hireStatusCollection;
            }

            // Both grids take their columns from the configuration according to the mode.
            InitializePositionsGridColumns();
            InitializeAssignmentsColumns();

            // The nested control shares the owner, data collection and mode, and its change event
            // is relayed through this control.
            AssignmentUserControl.Initialize(_owner, _dataCollection, _mode);
            AssignmentUserControl.AssignmentsChanged += AssignmentUserControl_AssignmentsChanged;
        }

        /// <summary>
        /// Rebuilds the position grid, which in turn rebuilds the assignment grid, before telling
        /// listeners; any exception is logged instead of being thrown back into the nested control.
        /// </summary>
        private void AssignmentUserControl_AssignmentsChanged(object sender, EventArgs e)
        {
            try
            {
                RefreshDataGridPositions();
                AssignmentsChanged?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Form Controller

        private void HandleCommandBindings()
        {
            // The edit-process button takes its enabled state from CanEditProcess through this
            // binding.
            CommandBinding checkCommandBinding = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;
            CommandBindings.Add(checkCommandBinding);
        }

        private void TranslateControls()
        {
            // The translator is obtained for this data collection; each call below sets a
            // control's text from the given translation key.
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateLabel(LabelWorkingDayPeriod, "FormWorkingdays");
            controlTranslator.TranslateLabel(LabelProcess, "FormProcess");
            controlTranslator.TranslateLabel(LabelPositionSelection, "FormPositionSelection");
            controlTranslator.TranslateLabel(NoDataLabelDataGridPositions, "NoDataFound");
            controlTranslator.TranslateLabel(NoDataLabelDataGridPositions, "NoDataFound");
            controlTranslator.TranslateCheckbox(CheckBoxFilterExcludeRequested, "CheckBoxExcludeRequested");
            controlTranslator.TranslateCheckbox(CheckBoxFilterExludeBooked, "CheckBoxExcludeBooked");

            controlTranslator.TranslateTextBlock(TextBlockCrewRequestReserved, "CrewBookingLegendRequestReserved");
            controlTranslator.TranslateTextBlock(TextBlockCrewRequestCandidateOfChoice, "CrewBookingLegendRequestCandidateOfChoice");
            controlTranslator.TranslateTextBlock(TextBlockCrewRequestOpen, "CrewBookingLegendRequestOpen");
            controlTranslator.TranslateTextBlock(TextBlockCrewRequestConfirmed, "CrewBookingLegendRequestConfirmed");
            controlTranslator.TranslateTextBlock(TextBlockCrewRequestDeclined, "CrewBookingLegendRequestDeclined");
            controlTranslator.TranslateTextBlock(TextBlockCrewRequestElsewhereConfirmed, "CrewBookingLegendRequestElsewhereConfirmed");

            // The color-named legend text blocks receive the booking-status texts, while the
            // crew-request text blocks above receive the request-status texts.
            controlTranslator.TranslateTextBlock(TextBlockDefinitionScaleGray, "CrewBookingLegendBookingReserved");
            controlTranslator.TranslateTextBlock(TextBlockDefinitionScaleBlue, "CrewBookingLegendBookingCandidateOfChoice");
            controlTranslator.TranslateTextBlock(TextBlockDefinitionScaleYellow, "CrewBookingLegendBookingOpen");
            controlTranslator.TranslateTextBlock(TextBlockDefinitionScaleGreen, "CrewBookingLegendBookingConfirmed");
            controlTranslator.TranslateTextBlock(TextBlockDefinitionScaleRed, "CrewBookingLegendBookingDeclined");
            controlTranslator.TranslateTextBlock(TextBlockDefinitionScalePurple, "CrewBookingLegendBookingElsewhereBooked");
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Executable only when the form is not read-only, a process is loaded, and the current
            // user's combined rights mask grants EDIT on the upper-cased class name of Process.
            e.CanExecute = !_isReadOnly && _process != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, nameof(Process).ToUpper(), "EDIT");
        }

        #endregion Controller

        /// <summary>
        /// Clearing first lets the columns be rendered again without duplicates; every mode other
        /// than Crew uses the transport column set.
        /// </summary>
        private void InitializePositionsGridColumns()
        {
            DataGridPositions.Columns.Clear();

            if (_mode == TimeRequestMode.Crew)
            {
                var crewPositionSelectionColumns = _dataCollection.Configuration.CrewPositionSelectionColumns;
                DataGridControls.RenderDataGridColumns(DataGridPositions, crewPositionSelectionColumns);
            }
            else
            {
                var transportPositionSelectionColumns = _dataCollection.Configuration.TransportPositionSelectionColumns;
                DataGridControls.RenderDataGridColumns(DataGridPositions, transportPositionSelectionColumns);
            }
        }

        /// <summary>
        /// Same pattern as the position grid, using the assignment column sets from the
        /// configuration.
        /// </summary>
        private void InitializeAssignmentsColumns()
        {
            DataGridAssignments.Columns.Clear();
            if (_mode == TimeRequestMode.Crew)
            {
                var crewPositionAssignmentColumns = _dataCollection.Configuration.CrewPositionAssignmentColumns;
                DataGridControls.RenderDataGridColumns(DataGridAssignments, crewPositionAssignmentColumns);
            }
            else
            {
                var transportPositionAssignmentColumns = _dataCollection.Configuration.TransportPositionAssignmentColumns;
                DataGridControls.RenderDataGridColumns(DataGridAssignments, transportPositionAssignmentColumns);
            }
        }

        /// <summary>
        /// Load the positions of the process into the form and preselect and lock the given positions
        /// </summary>
        public bool AugmentForm(Process process, List<Position> selectedPositions)
        {
            // Collects one line per preselected position that someone else holds locked, shown
            // together in a single dialog.
            List<string> notSelectetPositionInfoStrList = new List<string>();

            // Positions are loaded from the process only when not already loaded.
            if (!process.PositionsLoaded)
            {
                process.Load();
            }

            AugmentFormProcess(process);

            // Positions flagged to be ignored are dropped, then only crew or only transport
            // positions are kept to match the mode.
            List<Position> positions = process.Positions.Where(p => !p.IgnoreForDispo).ToList();

            if (_mode == TimeRequestMode.Crew)
            {
                positions = positions.Where(p => p.IsCrewPosition).ToList();
            }
            else if (_mode == TimeRequestMode.Transport)
            {
                positions = positions.Where(p => p.IsTransportPosition).ToList();
            }

            // Preselection only happens when every given position shares the first one's article
            // summary; e.g. three positions of one summary are preselected by hashcode, while a
            // mix of two summaries preselects nothing. The list must not be null because Any is
            // called on it.
            if (selectedPositions.Any())
            {
                Position firstPos = selectedPositions.First();
                if (selectedPositions.All(p => p.ArticleSummary == firstPos.ArticleSummary))
                {
                    // the selectedPositions is a subset of the time period the user choosed before
                    _positionsSelectionHelper = positions.OrderBy(p => p.ArticleSummary).ThenBy(p => p.FirstWorkingDay).CreateSelectableObjectList(p => selectedPositions.Any(p2 => p2.Hashcode == p.Hashcode), p => true);

                    // Finds the wrappers whose position hashcode matches one of the given
                    // positions.
                    IEnumerable<SelectionHelper<Position>> selectedHelpers = _positionsSelectionHelper.Where(p => selectedPositions.Any(sp => sp.Hashcode == p.Content.Hashcode));
                    if (selectedHelpers != null && selectedHelpers.Any())
                    {
                        foreach (var selectedHelper in selectedHelpers)
                        {
                            // Filled through the ref parameter with the name of whoever holds the
                            // lock.
                            string lockerName = string.Empty;
                            // A locked position is deselected and described as "- <Pos label>: pos
                            // - name - first day - last day - locker" for the dialog.
                            if (_syncLogDao.ObjectIsLocked(selectedHelper.Content, ref lockerName))
                            {
                                selectedHelper.IsSelected = false;
                                string notSelectetPositionInfoStr = $"- {_dataCollection.Configuration.TranslationCollection.GetTranslation("GridPos")}: {selectedHelper.Content.Pos}" +
                                       $" - {selectedHelper.Content.Name} - {selectedHelper.Content.FirstWorkingDay?.ToString(_dataCollection.Configuration.DateFormat.ShortDateFormat)}" +
                                       $" - {selectedHelper.Content.LastWorkingDay?.ToString(_dataCollection.Configuration.DateFormat.ShortDateFormat)} - {lockerName}";

                                notSelectetPositionInfoStrList.Add(notSelectetPositionInfoStr);
                            }
                            else
                            {
                                // The lock is recorded so that deselecting the position or calling
                                // ReleaseLockedPositions frees it again.
                                _syncLogDao.LockObject(selectedHelper.Content);
                                _lockedPositionsByMe.Add(selectedHelper.Content);
                                selectedHelper.IsSelected = true;

                                // if the position if fully charged, this implicates that the selection for non charged entries is unchecked
                                // make sure the position will be selected
                                if (selectedHelper.Content.Amount == selectedHelper.Content.ChargedAmount)
                                {
                                    // With the checkbox unchecked, RefreshDataGridPositions hides
                                    // and deselects positions whose Amount equals ChargedAmount,
                                    // so it is checked to keep a fully charged preselected
                                    // position selected.
                                    CheckBoxFilterShowFullDisposedEntries.IsChecked = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // it the case that the selecetedPositions have multiple articleSummaries this will be the consequence
                    _positionsSelectionHelper = positions.OrderBy(p => p.ArticleSummary).ThenBy(p => p.FirstWorkingDay).CreateSelectableObjectList(p => false, p => true);
                }
            }
            else
            {
                // Without given positions nothing is preselected.
                _positionsSelectionHelper = positions.OrderBy(p => p.ArticleSummary).ThenBy(p => p.FirstWorkingDay).CreateSelectableObjectList(p => false, p => true);
            }

            // The dialog is shown without an owner window and lists every skipped position below
            // the two translated notices.
            if (notSelectetPositionInfoStrList.Any())
            {
                string notSelectetPositionInfoStrContent = string.Join(Environment.NewLine, notSelectetPositionInfoStrList);
                notSelectetPositionInfoStrContent = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")}{Environment.NewLine}{Environment.NewLine}" +
                    $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeFollowingPositionsNotSelected")}{Environment.NewLine}{notSelectetPositionInfoStrContent}";

                PopupControls.InformationDialogue(null, _dataCollection.Configuration, notSelectetPositionInfoStrContent, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLockedShort"));
            }

            // Subscribing only after the preselection means the selection changes made above do
            // not run PositionSelectionChanged, which is why this method locks those positions
            // itself.
            _positionsSelectionHelper.ForEach(p => p.PropertyChanged += PositionSelectionChanged);
            // The working days must be computed before the grids, because the assignment refresh
            // reads the span.
            RefreshWorkingDays();
            RefreshDataGridPositions();

            // Returns true on every path that completes.
            return true;
        }

        /// <summary>
        /// Stores the process for the edit command and shows its identifier and event name
        /// separated by a bar.
        /// </summary>
        private void AugmentFormProcess(Process process)
        {
            _process = process;
            TextBlockProcess.Text = $"{_process.Identifier} | {_process.EventName}";
        }

        /// <summary>
        /// Only stores the flag; CanEditProcess reads it whenever WPF requeries the command.
        /// </summary>
        private void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
        }

        /// <summary>
        /// Refresh the working day period of the selected positions
        /// </summary>
        public void RefreshWorkingDays()
        {
            // Min over the nullable days skips nulls and yields null when nothing is selected, so
            // the process days are used then; e.g. selected spans 3–5 and 4–9 of a month give 3 to
            // 9.
            _firstWorkingDay = _positionsSelectionHelper.Where(sh => sh.IsSelected).Min(sh => sh.Content.FirstWorkingDay) ?? _process.FirstWorkingDay;
            _lastWorkingDay = _positionsSelectionHelper.Where(sh => sh.IsSelected).Max(p => p.Content.LastWorkingDay) ?? _process.LastWorkingDay;

            // When either end is still unknown the text box keeps its previous text.
            if (_firstWorkingDay.HasValue && _lastWorkingDay.HasValue)
            {
                TextBoxWorkingDayPeriod.Text = $"{_firstWorkingDay.Value.ToString(_dataCollection.Configuration.DateFormat.ShortDateFormat)} - {_lastWorkingDay.Value.ToString(_dataCollection.Configuration.DateFormat.ShortDateFormat)}";
            }
        }

        /// <summary>
        /// Reacts to any property change of a position wrapper and does not check which property
        /// changed.
        /// </summary>
        private void PositionSelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (sender is SelectionHelper<Position> helper)
                {
                    // Prüft, ob die Artikelzusammenfassung der aktuellen Position von den Positionen, die bereits auf dem Einsatz-Grid ausgewählt wurden, abweicht
                    if (helper.IsSelected)
                    {
                        // Receives the holder's name when the position is locked by someone else.
                        string lockerName = string.Empty;
                        // The newly selected position is compared with the other selected ones;
                        // e.g. with positions of summary A selected, selecting one of summary B
                        // shows a notice and undoes the selection.
                        if (_positionsSelectionHelper.Any(psh => psh.IsSelected && psh.Content.ArticleSummary != helper.Content.ArticleSummary))
                        {
                            PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDifferentArticleOfSelectedPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDifferentArticleOfSelectedPositionsHeadline"));
                            helper.IsSelected = false; // die position wird nicht ausgewählt, wenn es bereits ausgewählte Pos auf der Einsatzliste gibt, die einem anderen Artikel zugeordnet sind
                        }
                        else if (_syncLogDao.ObjectIsLocked(helper.Content, ref lockerName))
                        {
                            // Builds the same description line as AugmentForm, but the dialog here
                            // is owned by the window.
                            string notSelectetPositionInfoStr = $"- {_dataCollection.Configuration.TranslationCollection.GetTranslation("GridPos")}: {helper.Content.Pos}" +
                                $" - {helper.Content.Name} - {helper.Content.FirstWorkingDay?.ToString(_dataCollection.Configuration.DateFormat.ShortDateFormat)}" +
                                $" - {helper.Content.LastWorkingDay?.ToString(_dataCollection.Configuration.DateFormat.ShortDateFormat)} - {lockerName}";
                            notSelectetPositionInfoStr = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")}{Environment.NewLine}{Environment.NewLine}" +
                                $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeFollowingPositionsNotSelected")}{Environment.NewLine}{notSelectetPositionInfoStr}";

                            PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, notSelectetPositionInfoStr, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLockedShort"));
                            helper.IsSelected = false;
                        }
                        else
                        {
                            // sperren der position, zwecks Vermeidung von Mehrfachauswahl durch mehrere User
                            _syncLogDao.LockObject(helper.Content);
                            // Recorded so that a later deselection releases exactly the locks this
                            // control took.
                            _lockedPositionsByMe.Add(helper.Content);
                        }
                    }
                    else if (_lockedPositionsByMe.Contains(helper.Content))
                    {
                        // entsperren der position
                        _syncLogDao.ReleaseObject(helper.Content);
                        // When resetting IsSelected above raises this event again, the position is
                        // not in this list, so nothing is released on that pass.
                        _lockedPositionsByMe.Remove(helper.Content);
                    }
                }

                // Runs after every pass, including passes that rejected the selection, so the span
                // and assignment grid always match the current selection.
                RefreshWorkingDays();
                RefreshDataGridAssignments();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Frees every lock this control took; the list is not cleared, so a second call releases
        /// the same positions again.
        /// </summary>
        public void ReleaseLockedPositions()
        {
            foreach (Position lockedPosition in _lockedPositionsByMe)
            {
                _syncLogDao.ReleaseObject(lockedPosition);
            }
        }

        #region Event Handling

        /// <summary>
        /// Opens the process for editing through the tab manager, then rebuilds the grid from the
        /// existing wrappers; the process's positions are not read again.
        /// </summary>
        private void CommandEditProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_process != null)
                {
                    _tabManager.EditObject(_owner, _dataCollection, _process);
                    RefreshDataGridPositions();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Switching this checkbox shows or hides fully charged positions by rebuilding the grid.
        /// </summary>
        private void CheckBoxFilterShowFullDisposedEntries_CheckedChanged(object sender, RoutedEventArgs e)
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

        /// <summary>
        /// Does nothing while the grid field is not yet set.
        /// </summary>
        private void RefreshDataGridPositions()
        {
            if (DataGridPositions != null)
            {
                // Cleared first so the grid rebinds to the new item source.
                DataGridPositions.ItemsSource = null;

                if (CheckBoxFilterShowFullDisposedEntries.IsChecked.GetValueOrDefault())
                {
                    DataGridPositions.ItemsSource = _positionsSelectionHelper;
                }
                else
                {
                    // Positions with Amount equal to ChargedAmount are deselected before being
                    // hidden, e.g. Amount 5 and ChargedAmount 5 is hidden, 5 and 3 stays;
                    // deselection also releases their locks through PositionSelectionChanged if
                    // the wrapper raises the event.
                    _positionsSelectionHelper.Where(p => p.Content.Amount == p.Content.ChargedAmount).ToList().ForEach(p => p.IsSelected = false);
                    // A lazy query, evaluated when the grid enumerates it.
                    DataGridPositions.ItemsSource = _positionsSelectionHelper.Where(p => p.Content.Amount != p.Content.ChargedAmount);
                }

                // The assignment grid is rebuilt because the selected positions may have changed.
                RefreshDataGridAssignments();
            }
        }

        // Refresh the Grid Position Assignment List by regarding the selected positions
        private void RefreshDataGridAssignments()
        {
            // The loading indicator is always stopped in the finally block, even when building
            // fails.
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                // Captures what was selected in the previous build so those articles can be
                // reselected by hashcode after rebuilding.
                List<AssignmentViewModel> selectedAssignments = new List<AssignmentViewModel>();
                if (_assignmentsSelectionHelper != null)
                {
                    selectedAssignments = _assignmentsSelectionHelper.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList();
                }

                // Throws if AugmentForm has not set the position wrappers; the exception is logged
                // by the catch below.
                List<Position> selectedPositions = _positionsSelectionHelper.Where(p => p.IsSelected).Select(p => p.Content).ToList();

                List<AssignmentViewModel> assignmentViewModels = new List<AssignmentViewModel>();
                if (selectedPositions.Any())
                {
                    // Candidates are the article instances of the first selected position's
                    // summary; the single-summary rule keeps that valid for all selected
                    // positions.
                    foreach (ArticleInstance article in selectedPositions.First().ArticleSummary.ArticleInstances)
                    {
                        // Archived article instances are never offered.
                        if (article.IsArchived)
                        {
                            continue;
                        }

                        AssignmentViewModel assignmentViewModel = new AssignmentViewModel();
                        // Without a known working-day span no view model is created for this
                        // article.
                        if (_firstWorkingDay.HasValue && _lastWorkingDay.HasValue)
                        {
                            // Requests of this article in the span and mode, used to show what
                            // else the article is booked for.
                            assignmentViewModel.ConcurrentTimeRequests = TimeRequestsController.GetTimeRequestsForCrewTransport(_dataCollection,
                            article, _firstWorkingDay.Value, _lastWorkingDay.Value, _mode);
                            assignmentViewModel.Article = article;
                            // In crew mode the article's person is cast to Crew and becomes null
                            // if it is another type; in any other mode the transport is taken.
                            if (_mode == TimeRequestMode.Crew)
                            {
                                assignmentViewModel.Person = article.Person as Crew;
                            }
                            else
                            {
                                assignmentViewModel.Transport = article.Transport;
                            }

                            // get existing timeRequests
                            foreach (Position pos in selectedPositions)
                            {
                                // Requests are looked up through the index by position hashcode,
                                // then narrowed to this article; e.g. two selected positions each
                                // with one request for the article give two existing requests.
                                List<TimeRequest> existingTimeRequests = _dataCollection.TimeRequests.Index.GetIndexed<string, string>((tr => tr.PositionHashcode), pos.Hashcode).Where(tr => tr.Article?.Hashcode == article.Hashcode).ToList();
                                assignmentViewModel.ExistingTimeRequests.AddRange(existingTimeRequests);
                            }

                            // set the exact crew due to legacy code could lead to wrong combination of person and article
                            foreach (TimeRequest tr in assignmentViewModel.ExistingTimeRequests)
                            {
                                // The person or transport is set from the article summary's type,
                                // not from the mode.
                                if (assignmentViewModel.Article.Summary.ArticleType == ArticleType.Crew)
                                {
                                    tr.Person = assignmentViewModel.Article.Person as Crew;
                                }
                                else if (assignmentViewModel.Article.Summary.ArticleType == ArticleType.Transport)
                                {
                                    tr.Transport = assignmentViewModel.Article.Transport;
                                }
                            }

                            // preselect the assignment when it has time requests that are neither declined, revoked nor undefined
                            if (assignmentViewModel.ExistingTimeRequests.Any(tr => !(tr.BookingConfirmationStatus.In(BookingConfirmationStatus.Declined, BookingConfirmationStatus.Revoked, BookingConfirmationStatus.Undefined)
                                                                               || tr.CrewConfirmationStatus.In(BookingConfirmationStatus.Declined))))
                            {
                                // Reached when any existing request has a booking status other
                                // than Declined, Revoked and Undefined and a crew confirmation
                                // status other than Declined; one Open request with an open crew
                                // status is enough.
                                selectedAssignments.Add(assignmentViewModel);
                            }

                            // Every view model receives the same selected-position list.
                            assignmentViewModel.SelectedPositions = selectedPositions;
                            assignmentViewModels.Add(assignmentViewModel);
                        }
                    }

                    //After that the concurrentTimeRequests has to be recalculated because in the previous steps the existingTimeRequests were identified but not included in the concurrentTimeRequests to avoid double counting
                    List<TimeRequest> allConncurrentAndExistingTimeRequests = assignmentViewModels.SelectMany(vm => vm.ExistingTimeRequests).ToList();
                    // Existing and concurrent requests of all view models are augmented together
                    // in one call.
                    allConncurrentAndExistingTimeRequests.AddRange(assignmentViewModels.SelectMany(vm => vm.ConcurrentTimeRequests).ToList());
                    TimeRequestsController.AugmentTimeRequests(_dataCollection, allConncurrentAndExistingTimeRequests, false);

                    // Filtering happens after augmentation, so the checkbox filters see the
                    // augmented requests.
                    List<AssignmentViewModel> filteredAssignmentViewModels = Filter(assignmentViewModels);

                    // The daily rate comes from the first selected position's normalized
                    // purchasing price; a zero price leaves it null.
                    decimal? dailyRate = null;
                    if (selectedPositions.FirstOrDefault() != null && selectedPositions.FirstOrDefault().PurchasingPriceNormalized != decimal.Zero)
                    {
                        dailyRate = selectedPositions.FirstOrDefault()?.PurchasingPriceNormalized;
                    }

                    // Sorting uses the selection state set at creation; the selections restored in
                    // the loop below happen after sorting and do not reorder the list.
                    _assignmentsSelectionHelper = filteredAssignmentViewModels.CreateSelectableObjectList().OrderByDescending(sh => sh.IsSelected).ToList();
                    foreach (SelectionHelper<AssignmentViewModel> sh in _assignmentsSelectionHelper)
                    {
                        // The handler is attached before selections are restored, so each restored
                        // selection is forwarded to the nested control as well.
                        sh.PropertyChanged += Assignment_SelectionChanged;

                        // Matches both carried-over selections and those preselected in this
                        // build, by article hashcode.
                        if (selectedAssignments.Any(a => a.Article.Hashcode == sh.Content.Article.Hashcode))
                        {
                            sh.IsSelected = true;
                        }
                    }

                    DataGridAssignments.ItemsSource = null;
                    DataGridAssignments.ItemsSource = _assignmentsSelectionHelper;
                    // Applied after the loop, so the position-derived rate, or null, overrides
                    // rates set by the selection handler.
                    AssignmentUserControl.SetDailyRate(dailyRate);
                }
                else
                {
                    // With no position selected the grid is cleared, but the previous wrappers are
                    // kept and their selections carry into the next build.
                    DataGridAssignments.ItemsSource = null;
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

        /// <summary>
        /// Runs on selecting and deselecting an assignment, and passes every current selection and
        /// the whole wrapper list to the nested control.
        /// </summary>
        private void Assignment_SelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (sender is SelectionHelper<AssignmentViewModel> sh)
                {
                    if (sh.Content.ExistingTimeRequests.Any())
                    {
                        // The first existing request's daily rate takes precedence over the
                        // article's purchasing price.
                        AssignmentUserControl.SetDailyRate(sh.Content.ExistingTimeRequests.FirstOrDefault()?.DailyRate);
                    }
                    else if (sh.Content.Article != null)
                    {
                        AssignmentUserControl.SetDailyRate(sh.Content.Article.PurchasingPrice);
                    }
                }

                AssignmentUserControl.SetSelectedAssignments(_assignmentsSelectionHelper.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList(), _assignmentsSelectionHelper);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        // Filter the assignments by the values of the filter controls
        private List<AssignmentViewModel> Filter(List<AssignmentViewModel> timeRequestViewModels)
        {
            // Each condition below is a Where over the previous result, so all active filters must
            // match.
            IEnumerable<AssignmentViewModel> filteredAssignmentViewModels = timeRequestViewModels.ToList();

            if (_mode == TimeRequestMode.Crew)
            {
                // Apply Text
                if (!string.IsNullOrEmpty(TextBoxFilterText.Text))
                {
                    // Case-insensitive substring match on first name, last name or email; view
                    // models without a person drop out whenever text is entered.
                    filteredAssignmentViewModels = filteredAssignmentViewModels.Where(tr => tr.Person != null && (tr.Person?.Firstname != null && tr.Person.Firstname.ToLower().Contains(TextBoxFilterText.Text.ToLower()) ||
                                                    tr.Person?.Lastname != null && tr.Person.Lastname.ToLower().Contains(TextBoxFilterText.Text.ToLower()) ||
                                                    tr.Person?.Email != null && tr.Person.Email.ToLower().Contains(TextBoxFilterText.Text.ToLower())));
                }

                // Keeps persons in any one of the chosen person groups.
                if (ComboBoxFilterPersonGroup.SelectedItems != null && ComboBoxFilterPersonGroup.SelectedItems.Cast<PersonGroup>().Any())
                {
                    filteredAssignmentViewModels = filteredAssignmentViewModels.Where(vm =>
                          vm.Person != null && ComboBoxFilterPersonGroup.SelectedItems.Cast<PersonGroup>().Contains(vm.Person.PersonGroup)).ToList();
                }

                // Skills are an all-of match; choosing skills A and B keeps only persons having
                // both.
                if (ComboBoxFilterSkills.SelectedItems != null && ComboBoxFilterSkills.SelectedItems.Cast<ISkill>().ToList().Count > 0)
                {
                    filteredAssignmentViewModels = filteredAssignmentViewModels.Where(vm => vm.Person != null &&
                        ComboBoxFilterSkills.SelectedItems.Cast<ISkill>().All(ss => vm.Person.Skills.Contains(ss)));
                }

                // Keeps persons whose hire status is any one of the chosen statuses.
                if (ComboBoxFilterCrewStatus.SelectedItems != null && ComboBoxFilterCrewStatus.SelectedItems.Cast<HireStatus>().ToList().Count > 0)
                {
                    filteredAssignmentViewModels = filteredAssignmentViewModels.Where(vm => vm.Person != null &&
                          ComboBoxFilterCrewStatus.SelectedItems.Cast<HireStatus>().Contains(vm.Person.HireStatus)).ToList();
                }
            }
            else
            {
                // Apply Text
                if (!string.IsNullOrEmpty(TextBoxFilterText.Text))
                {
                    // In every mode other than Crew the text is matched case-insensitively against
                    // the transport's name or licence number.
                    filteredAssignmentViewModels = filteredAssignmentViewModels.Where(tr => tr.Transport != null &&
                        (tr.Transport.Name.ToLower().Contains(TextBoxFilterText.Text.ToLower()) || tr.Transport.LicenceNumber.ToLower().Contains(TextBoxFilterText.Text.ToLower()))).ToList();
                }
            }

            // Apply CheckBox
            if (CheckBoxFilterExcludeRequested.IsChecked.GetValueOrDefault())
            {
                // Drops articles with any concurrent request whose booking status is Open; this
                // and the next checkbox apply in both modes.
                filteredAssignmentViewModels = filteredAssignmentViewModels.Where(vm => !vm.ConcurrentTimeRequests.Any(tr => tr.BookingConfirmationStatus == BookingConfirmationStatus.Open));
            }

            if (CheckBoxFilterExludeBooked.IsChecked.GetValueOrDefault())
            {
                // Drops articles with any concurrent request whose booking status is Confirmed.
                filteredAssignmentViewModels = filteredAssignmentViewModels.Where(vm => !vm.ConcurrentTimeRequests.Any(tr => tr.BookingConfirmationStatus == BookingConfirmationStatus.Confirmed));
            }

            return filteredAssignmentViewModels.ToList();
        }

        /// <summary>
        /// Shared by the filter checkboxes; each change rebuilds the assignment list at once.
        /// </summary>
        private void CheckBoxFilter_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGridAssignments();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the Return key starts a search; other keys leave the grid as it is.
        /// </summary>
        private void TextBoxFilterText_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    RefreshDataGridAssignments();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the assignment list with the current filter values.
        /// </summary>
        private void SearchFilterButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGridAssignments();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears only the three selection lists; the text and checkboxes keep their values, and
        /// the grid stays unchanged until the next search.
        /// </summary>
        private void ResetFilterButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ComboBoxFilterPersonGroup.SelectedItems = new List<PersonGroup>();
                ComboBoxFilterSkills.SelectedItems = new List<ISkill>();
                ComboBoxFilterCrewStatus.SelectedItems = new List<HireStatus>();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Event Handling

    }
}
