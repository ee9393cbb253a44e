/*
 * Lets a user assign crew time requests to one position and pick which positions of the same
 * process they apply to. Initialize must run first: it stores the owner window and data
 * collection, fills the skill and hire-status filter lists and binds the commands. AugmentForm
 * then loads a position, builds a selectable list of sibling positions and computes time requests
 * through TimeRequestsController. It filters them by text, skills, hire status and two concurrency
 * checkboxes, then hands them to the nested TimeRequestsUserControl. Position selection changes
 * flow back through PropertyChanged into every shown time request, and the working-days dialog
 * rewrites the position's day factors and stores its process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;

namespace CyraRex.Resources
{
    /// <summary>
    /// ACHTUNG: Nicht mehr verwenden! Benutze stattdessen PositionAssignmentUserControl.
    /// </summary>
    [Obsolete("ACHTUNG: Nicht mehr verwenden! Benutze stattdessen PositionAssignmentUserControl.")]
    public partial class CrewAssignmentUserControl
    {
        /// <summary>
        /// Raised with null event args after the working-days button runs and after the nested
        /// control reports a change.
        /// </summary>
        public event RoutedEventHandler TimeRequestsChanged;
        /// <summary>
        /// The position being edited, taken from the first element passed to AugmentForm; every
        /// command's CanExecute check requires it and its Process to be non-null.
        /// </summary>
        public Position CurrentStorable { get; set; }
        /// <summary>
        /// Selection wrappers for the process's positions with the same article summary; built in
        /// AugmentPositions and stays null until then.
        /// </summary>
        public List<SelectionHelper<Position>> PositionsHelperList { get; set; }
        public bool Saved { get; set; }
        /// <summary>
        /// When true, CanFilter and CanEditProcess disable all four commands.
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Set only at the end of Initialize, so no command can execute before the data collection
        /// is available.
        /// </summary>
        private bool _isInitialized;
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// While true, RefreshDataGridChildren returns at once; it lets several filter controls
        /// change while only one recomputation runs afterwards.
        /// </summary>
        private bool _lockFilter;
        private List<SelectionHelper<TimeRequest>> _articleSelectionHelper { get; set; }
        /// <summary>
        /// Command instances belong to each control instance and are bound to their buttons in
        /// HandleCommandBindings.
        /// </summary>
        public System.Windows.Input.RoutedCommand CommandSelectWorkingDays = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandEditProcess = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandSearch = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandReset = new System.Windows.Input.RoutedCommand();

        /// <summary>
        /// Last computed and filtered time requests; it starts empty so PropertyChanged can iterate
        /// it before the first refresh.
        /// </summary>
        private List<TimeRequest> _timeRequestsToShow = new List<TimeRequest>();
        public CrewAssignmentUserControl()
        {
            InitializeComponent();
            // Blanks the name, working-day and process texts until AugmentForm fills them.
            TextBoxName.Text = string.Empty;
            TextBoxWorkingDayPeriod.Text = string.Empty;
            LabelProcessValue.Text = string.Empty;
        }

        /// <summary>
        /// Call once before AugmentForm. With showPositionsGrid false, the position selection area
        /// is collapsed and its row shrinks.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, bool showPositionsGrid = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.CrewPositionSelectionColumns);
            TimeRequestsUserControl.Initialize(owner, dataCollection, TimeRequestMode.Crew);
            // Changes made inside the nested control recompute this control's list and are
            // re-raised as TimeRequestsChanged.
            TimeRequestsUserControl.TimeRequestsChanged += TimeRequestsUserControl_TimeRequestsChanged;

            HandleCommandBindings();
            TranslateControls();

            // Keeps any SelectionChanged raised while the item sources are replaced from
            // triggering a refresh before a position is loaded.
            _lockFilter = true;

            ComboBoxFilterSkills.ItemsSource = null;
            var skills = dataCollection.SkillsCollection.OrderBy(s => s.Name);
            ComboBoxFilterSkills.ItemsSource = skills;

            ComboBoxFilterCrewStatus.ItemsSource = null;
            var hireStatus = dataCollection.HireStatusCollection.OrderBy(s => s.Name);
            ComboBoxFilterCrewStatus.ItemsSource = hireStatus;

            TextBoxFilterText.KeyUp += TextBoxFilterText_KeyUp;
            // Both combo boxes share one handler that only refreshes the filtered list.
            ComboBoxFilterSkills.SelectionChanged += ComboBoxFilterCrewStatus_SelectionChanged;
            ComboBoxFilterCrewStatus.SelectionChanged += ComboBoxFilterCrewStatus_SelectionChanged;

            if (!showPositionsGrid)
            {
                BorderPositions.Visibility = Visibility.Collapsed;
                LabelPositionSelection.Visibility = Visibility.Collapsed;
                CheckBoxFilterShowFullDisposedEntries.Visibility = Visibility.Collapsed;
                DataGridPositions.Visibility = Visibility.Collapsed;
                // Star sizes 1 and 100 give the hidden positions row about 1/101 of the height and
                // the time-requests row the rest.
                RowPositionsGrid.Height = new GridLength(1, GridUnitType.Star);
                RowTimeRequestsUserControl.Height = new GridLength(100, GridUnitType.Star);
            }
            _lockFilter = false;
            _isInitialized = true;
        }

        /// <summary>
        /// Sets the visible texts from translation keys through the shared translator for this data
        /// collection.
        /// </summary>
        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateTextBlock(NameLabel, "FormName");
            translator.TranslateTextBlock(LabelWorkingDayPeriod, "FormWorkingdays");
            translator.TranslateButton(ButtonChooseWorkingDays, "ButtonChoose");
            translator.TranslateTextBlock(LabelProcess, "FormProcess");
            translator.TranslateButton(ButtonEditProcess, "ButtonEdit");
            translator.TranslateCheckbox(CheckBoxFilterExcludeRequested, "CheckBoxExcludeRequested");
            translator.TranslateCheckbox(CheckBoxFilterExludeBooked, "CheckBoxExcludeBooked");
            translator.TranslateLabel(LabelPositionSelection, "FormPositionSelection");
        }

        /// <summary>
        /// Each command gets an Executed handler and a CanExecute check. Choosing working days
        /// reuses CanEditProcess, so it also needs the PROCESS/EDIT user right; search and reset
        /// only need CanFilter.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Handle the bindings
            var chooseWorkingDaysBinding = new System.Windows.Input.CommandBinding(CommandSelectWorkingDays, ButtonChooseWorkingDays_Click, CanEditProcess);
            ButtonChooseWorkingDays.Command = CommandSelectWorkingDays;
            this.CommandBindings.Add(chooseWorkingDaysBinding);

            var editProcessBinding = new System.Windows.Input.CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;
            this.CommandBindings.Add(editProcessBinding);

            var searchBinding = new System.Windows.Input.CommandBinding(CommandSearch, CommandSearch_Executed, CanFilter);
            SearchFilterButton.Command = CommandSearch;
            this.CommandBindings.Add(searchBinding);

            var resetBinding = new System.Windows.Input.CommandBinding(CommandReset, CommandReset_Executed, CanFilter);
            ResetFilterButton.Command = CommandReset;
            this.CommandBindings.Add(resetBinding);
        }

        private void CanFilter(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _isInitialized && CurrentStorable != null && CurrentStorable.Process != null;
        }

        private void CanEditProcess(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Same preconditions as CanFilter, plus the current user's combined rights bitmask
            // must grant EDIT on PROCESS.
            e.CanExecute = !IsReadOnly && _isInitialized && CurrentStorable != null && CurrentStorable.Process != null && 
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CommandEditProcess_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Opens the process editor as a non-modal window owned by the control's owner
                // window.
                if (CurrentStorable.Process != null)
                    new CyraRex.Handler.ProcessHandler(_dataCollection, CurrentStorable.Process)
                                           {
                                               Owner = _owner
                                           }
                                           .Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonChooseWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ChooseWorkingDays();
                // Raised whether or not the dialog was saved, because ChooseWorkingDays does not
                // report the outcome.
                TimeRequestsChanged(this, null);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandSearch_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGridChildren();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandReset_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The lock makes clearing the text, skills and status filters cost one
                // recomputation instead of up to three.
                _lockFilter = true;
                TextBoxFilterText.Text = null;
                ComboBoxFilterSkills.SelectedItems = new List<ISkill>();
                ComboBoxFilterCrewStatus.SelectedItems = new List<HireStatus>();
                _lockFilter = false;
                RefreshDataGridChildren();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxFilterText_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Only the Return key applies the text filter; typing alone changes nothing.
                if (e.Key == System.Windows.Input.Key.Return)
                    RefreshDataGridChildren();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxFilterCrewStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshDataGridChildren();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CheckBoxFilterShowOnlyAvailablePieces_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Recomputes and refilters the time requests when the linked checkbox changes.
                RefreshDataGridChildren();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CheckBoxFilterShowFullDisposedEntries_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Changes only the visible positions and their selection; time requests are not
                // recomputed here.
                ReRenderPositionsGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public void AugmentForm(Position position)
        {
            AugmentForm(new List<Position> {position});
        }

        /// <summary>
        /// Expects at least one position; only the first becomes CurrentStorable, and the others
        /// only mark matching entries as selected.
        /// </summary>
        public void AugmentForm(List<Position> positions)
        { 
            CurrentStorable = positions.FirstOrDefault();
            // Shows "ArticleName | PositionName" when an article summary exists, otherwise just
            // the position name.
            TextBoxName.Text = CurrentStorable.ArticleSummary != null ? $"{CurrentStorable.ArticleSummary.Name} | {CurrentStorable.Name}" : CurrentStorable.Name;
            RefreshWorkingDays();
            
            if (CurrentStorable.Process != null)
            {
                var processString = CurrentStorable.Process.EventName;
                // A 25-character event name keeps its first 20 characters plus "..", so identifier
                // P1 shows as "P1 | <20 chars>..".
                if (processString.Length > 20)
                {
                    processString = $"{processString.Substring(0, 20)}..";
                }
                LabelProcessValue.Text = $"{CurrentStorable.Process.Identifier} | {processString}";
            }

            // Positions are built before the refresh so that the final PropertyChanged call writes
            // the selection into the new time-request list.
            AugmentPositions(positions);
            RefreshDataGridChildren();
            PropertyChanged(this, null);
        }

        /// <summary>
        /// Runs only when the process and its positions exist; otherwise PositionsHelperList keeps
        /// its earlier value.
        /// </summary>
        private void AugmentPositions(List<Position> selectedPositions)
        {
            if (CurrentStorable.Process != null && CurrentStorable.Process.Positions != null)
            {
                PositionsHelperList =
                    CurrentStorable.Process.Positions
                                   .Where(p => p.ArticleSummary == CurrentStorable.ArticleSummary && !p.IgnoreForDispo)
                                   .OrderBy(p => p.FirstWorkingDay)
                                   .CreateSelectableObjectList();

                // Passed positions are matched by Hashcode, not by reference, so copies of the
                // same position still count as selected.
                var positionsUpdated = PositionsHelperList.Where(p => selectedPositions.Any(sp => sp.Hashcode == p.Content.Hashcode));
                if (positionsUpdated != null && positionsUpdated.Any())
                {
                    foreach (var positionUpdated in positionsUpdated)
                    {
                        positionUpdated.IsSelected = true;

                        // A selected position that is fully charged (Amount equals ChargedAmount)
                        // turns on the show-full checkbox, so ReRenderPositionsGrid keeps it
                        // visible and selected.
                        if (positionUpdated.Content.Amount == positionUpdated.Content.ChargedAmount)
                            CheckBoxFilterShowFullDisposedEntries.IsChecked = true;
                    }
                }

                // Each selection toggle recomputes the selected positions for the shown time
                // requests; CleanUp removes these handlers.
                PositionsHelperList.ForEach(p => p.PropertyChanged += PropertyChanged);
                ReRenderPositionsGrid();
            }
        }

        /// <summary>
        /// With the checkbox off, fully charged positions are deselected before being hidden, so no
        /// hidden row stays selected: Amount 3 and ChargedAmount 3 is hidden, 3 and 2 is shown.
        /// </summary>
        private void ReRenderPositionsGrid()
        {
            // Clearing the source first forces the grid to rebind even when the same list is
            // assigned again.
            DataGridPositions.ItemsSource = null;
            if (CheckBoxFilterShowFullDisposedEntries.IsChecked.GetValueOrDefault())
            {
                DataGridPositions.ItemsSource = PositionsHelperList;
            }
            else
            {
                PositionsHelperList.Where(p => p.Content.Amount == p.Content.ChargedAmount)
                                   .ToList()
                                   .ForEach(p => p.IsSelected = false);
                DataGridPositions.ItemsSource = PositionsHelperList.Where(p => p.Content.Amount != p.Content.ChargedAmount);
            }
        }   

        public void RefreshWorkingDays()
        {
            // Builds the period text from the current position's working days.
            TextBoxWorkingDayPeriod.Text = WorkingDay.GetWorkingDaysTimeSpanString(CurrentStorable.WorkingDays);
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            
        }

        #region DataGrid

        /// <summary>
        /// Recomputes the time requests from scratch on every call, filters them, reapplies the
        /// selected positions and passes the result to the nested control.
        /// </summary>
        private void RefreshDataGridChildren()
        {
            try
            {
                if (_lockFilter)
                    return;

                // Asks the controller to include the position's own state when building the
                // add/remove time requests.
                const bool includePositionState = true;
                _timeRequestsToShow = TimeRequestsController.CreateAddRemoveTimeRequestsForPosition(_dataCollection, CurrentStorable, includePositionState);
                _timeRequestsToShow = Filter(_timeRequestsToShow);
                // Called with null arguments only to push the current position selection into the
                // freshly built list.
                PropertyChanged(null, null);

                decimal? purchasingPrice = null;
                // A normalized purchasing price of zero is passed as null, meaning no price.
                if (CurrentStorable.PurchasingPriceNormalized != decimal.Zero)
                {
                    purchasingPrice = CurrentStorable.PurchasingPriceNormalized;
                }

                TimeRequestsUserControl.AugmentForm(_timeRequestsToShow, purchasingPrice);
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        private void TimeRequestsUserControl_TimeRequestsChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGridChildren();
                TimeRequestsChanged(this, null);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Each active filter narrows the list in turn. While the text, skill or status filter is
        /// active, entries without a Person drop out.
        /// </summary>
        private List<TimeRequest> Filter(List<TimeRequest> timeRequestsToShow)
        {
            if (!string.IsNullOrEmpty(TextBoxFilterText.Text))
            {
                // Case-insensitive substring match on first name, last name or email, e.g. "mÜl"
                // matches "Müller".
                timeRequestsToShow = timeRequestsToShow.Where(tr => tr.Person != null && (tr.Person.Firstname.ToLower().Contains(TextBoxFilterText.Text.ToLower())
                                                                                           || tr.Person.Lastname.ToLower().Contains(TextBoxFilterText.Text.ToLower())
                                                                                           || tr.Person.Email.ToLower().Contains(TextBoxFilterText.Text.ToLower())))
                                                       .ToList();
            }

            if (ComboBoxFilterSkills.SelectedItems != null && ComboBoxFilterSkills.SelectedItems.Cast<ISkill>().ToList().Count > 0)
            {
                // Skills combine with AND: the person must have every selected skill.
                timeRequestsToShow = timeRequestsToShow.Where(tr => tr.Person != null && ComboBoxFilterSkills.SelectedItems.Cast<ISkill>().All(ss => tr.Person.Skills.Contains(ss)))
                                                       .ToList();
            }

            if (ComboBoxFilterCrewStatus.SelectedItems != null && ComboBoxFilterCrewStatus.SelectedItems.Cast<HireStatus>().ToList().Count > 0)
            {
                // Hire statuses combine with OR: the person's status must be one of those
                // selected.
                timeRequestsToShow = timeRequestsToShow.Where(tr => tr.Person != null && ComboBoxFilterCrewStatus.SelectedItems.Cast<HireStatus>().Contains(tr.Person.HireStatus))
                                                       .ToList();
            }

            if (CheckBoxFilterExcludeRequested.IsChecked.GetValueOrDefault())
            {
                // Keeps only entries with no concurrent time requests.
                timeRequestsToShow = timeRequestsToShow.Where(tr => tr.ConcurrentTimeRequests.Count == 0).ToList();
            }

            if (CheckBoxFilterExludeBooked.IsChecked.GetValueOrDefault())
            {
                // Keeps only entries with no concurrent bookings.
                timeRequestsToShow = timeRequestsToShow.Where(tr => tr.ConcurrentBookings.Count == 0).ToList();
            }

            return timeRequestsToShow;
        }

        #endregion

        /// <summary>
        /// Opens the working-days dialog modally with the process's client and person (null when
        /// there is no process) and the position's current days.
        /// </summary>
        private void ChooseWorkingDays()
        {
            try
            {
                var wdh = new WorkingDayHandler(_dataCollection, CurrentStorable.Process?.Client, CurrentStorable.Process?.Person, CurrentStorable.WorkingDays, false);
                wdh.Owner = _owner;
                wdh.ShowDialog();

                // Nothing changes unless the dialog reports Saved.
                if (wdh.Saved)
                {
                    RefreshWorkingDays();

                    // Asks the user whether the day-factor override should be reset; the answer is
                    // used after the days are replaced.
                    var resetDayFactor = PopupControls.ResetFactorOverride(_owner, _dataCollection);

                    // Receives the override value that GetDayFactorType writes back through ref.
                    decimal dayFactorOverrideValue = 0;
                    // Deletes the old working days that carry a PositionHashcode from storage
                    // before the dialog's list replaces them on the position.
                    _dataCollection.GenericStorableController.Delete(CurrentStorable.WorkingDays.Where(wd => !string.IsNullOrEmpty(wd.PositionHashcode)));
                    CurrentStorable.WorkingDays = wdh.WorkingDays;

                    if (resetDayFactor)
                    {
                        CurrentStorable.DayFactorType = PositionDayFactorType.GetDayFactorType(CurrentStorable, ref dayFactorOverrideValue);
                        CurrentStorable.DayFactorOverrideValue = dayFactorOverrideValue; 
                    }

                    // The rental scale is chosen again for the new days, then DayFactor is derived
                    // from it; the purchasing factor uses no scale.
                    CurrentStorable.RentalScale = RentalScale.GetRentalScaleForPosition(_dataCollection, CurrentStorable);
                    CurrentStorable.DayFactor = RentalScale.CalculateFactor(CurrentStorable.RentalScale, wdh.WorkingDays);
                    CurrentStorable.PurchasingPriceDayFactor = RentalScale.CalculateFactor(null, wdh.WorkingDays);

                    // The command's CanExecute check already required a non-null Process, so both
                    // are marked changed and the whole process is handed to StoringProcessor.
                    CurrentStorable.HasChanged = true;
                    CurrentStorable.Process.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable.Process);
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Ignores its arguments. It collects the selected positions and gives every shown time
        /// request that same list instance, then flags the nested control as changed.
        /// </summary>
        private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                var selectedPositions = new List<Position>();
                foreach (var p in PositionsHelperList)
                {
                    if (p.IsSelected)
                    {
                        selectedPositions.Add(p.Content);
                    }
                }

                _timeRequestsToShow.ForEach(t => t.SelectedPositions = selectedPositions);  
                // Tells the nested control that its entries changed outside it.
                TimeRequestsUserControl.PropertyHasChanged = true;
               
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Releases the nested control and detaches the selection handlers added in
        /// AugmentPositions; PositionsHelperList may still be null here.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                TimeRequestsUserControl.CleanUp();
                PositionsHelperList?.ForEach(p => p.PropertyChanged -= PropertyChanged);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
