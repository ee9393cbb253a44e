/*
 * Hosts the timetable tab for either a process or a process project: it shows working days in a
 * grid and timetable entries in a Gantt control, and lets the user add, edit, delete or replace
 * entries from a template. Initialize must run first, then one AugmentForm overload loads the
 * owner's entries and working days, and the command handlers change the entries list. Every change
 * ends in RefreshTimetable, which redraws the Gantt chart and the boarding text. Removed entries
 * are flagged IsDeleted and gathered in a separate list, which Save hands to the owner together
 * with the remaining entries after checking required categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using nGantt;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using Label = System.Windows.Controls.Label;
using IxriNo.Visuals.Handler;
using ExceptionLog = IxriNo.DataWarehouse.Controller.ExceptionLog;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerTimeTableTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerTimeTableTabUserControl
    {
        /// <summary>
        /// Routed commands bound to the four timetable buttons in HandleCommandBindings; edit and
        /// delete also get CanExecute checks driven by the Gantt selection.
        /// </summary>
        public RoutedCommand CommandSelectTemplateTimeTable = new RoutedCommand();
        public RoutedCommand CommandNewTimeTable = new RoutedCommand();
        public RoutedCommand CommandEditTimeTable = new RoutedCommand();
        public RoutedCommand CommandDeleteTimeTable = new RoutedCommand();

        /// <summary>
        /// Set in Initialize and used for translations, configuration, the category list and dialog
        /// construction.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// Only one of these two is set, by whichever AugmentForm overload was called; the boarding
        /// mail dialog uses _process.
        /// </summary>
        private ProcessProject _processProject;
        private Process _process;

        /// <summary>
        /// Working list that the Gantt chart shows and that Save assigns to the owner; AugmentForm
        /// replaces it with a copy of the owner's entries.
        /// </summary>
        private List<TimetableEntry> _timeTableEntries;
        //Timetable entries, that have been deleted from timetable
        private List<TimetableEntry> _removedTimeTableEntries;

        /// <summary>
        /// Used to find the default start of new entries and of template entries; null or empty
        /// means DateTime.Now is used.
        /// </summary>
        private List<WorkingDay> _workingDays;
        /// <summary>
        /// Passed to the entry dialog and used to drop categories of another production type; only
        /// AugmentProductionType sets it.
        /// </summary>
        private ProductionType _productionType;
        /// <summary>
        /// Remembered so the edit dialog can open read-only when the buttons are disabled.
        /// </summary>
        private bool _isReadOnly;

        #region Initilyze and Connect
        public ProcessHandlerTimeTableTabUserControl()
        {
            // Only builds the XAML tree; Initialize must still be called before any other member
            // is used.
            InitializeComponent();
        }

        /// <summary>
        /// Must run before AugmentForm, SetTimeTableEntries or Save, which rely on the data
        /// collection and the removed-entries list created here. The Gantt control is initialized
        /// before the working days grid so that its date filter pickers exist when
        /// AugmentWorkingDays writes to them.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            _timeTableEntries = new List<TimetableEntry>();
            _removedTimeTableEntries = new List<TimetableEntry>();

            // Single mode is used because this tab shows the timetable of one owner.
            ProcessTimeTableGanttUserControl.Initialize(_dataCollection, ProcessTimeTableGanttUserControl.TimeTableMode.Single);

            InitializeDataGridWorkingDays();

            HandleCommandBindings();

            TranslateControls();
        }
        #endregion

        #region methods

        /// <summary>
        /// Rebuilds the grid columns from scratch, so a second call does not duplicate them; header
        /// texts are translated and the date column uses the configured short date format.
        /// </summary>
        private void InitializeDataGridWorkingDays()
        {
            DataGridWorkingDays.Columns.Clear();
            DataGridWorkingDays.Columns.Add(DataGridFactory.CreateDateTimeColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridDate"),
                                                                                                     "Date", _dataCollection.Configuration.DateFormat.ShortDateFormat));
            DataGridWorkingDays.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsEventDay"), "IsEventDay"));
            DataGridWorkingDays.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsRollDay"), "IsRollDay"));
            DataGridWorkingDays.Columns.Add(DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridTimes"), "TimeColumn"));
        }

        /// <summary>
        /// Edit, New and Delete get their tooltip set separately after TranslateButton, while the
        /// template button passes its tooltip code directly.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = IxriNo.Visuals.Controller.ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateButton(ButtonTimeTableSelectTemplate, "ButtonSelectTemplate", "ToolTipSelectTemplateTimeTableEntry");

            controlTranslator.TranslateButton(ButtonTimeTableNew, "ButtonNew");            
            ButtonTimeTableNew.ToolTip = controlTranslator.TranslateCode("ToolTipNewTimeTableEntry");            
            controlTranslator.TranslateButton(ButtonTimeTableEdit, "ButtonEdit");            
            ButtonTimeTableEdit.ToolTip = controlTranslator.TranslateCode("ToolTipEditTimeTableEntry");            
            controlTranslator.TranslateButton(ButtonTimeTableDelete, "ButtonDelete");            
            ButtonTimeTableDelete.ToolTip = controlTranslator.TranslateCode("ToolTipDeleteTimeTableEntry");

            controlTranslator.TranslateLabel(LabelWorkingDays, "FormWorkingDays");
            controlTranslator.TranslateLabel(LabelTimetable, "FormTimeTable");
            controlTranslator.TranslateLabel(NoDataLabelWorkingDays, "NoDataFound");
            controlTranslator.TranslateButton(ButtonBoardingEmail, "BoardingMail");

        }

        /// <summary>
        /// Project variant: no production type is applied and the boarding mail button is hidden,
        /// because that dialog works on a process.
        /// </summary>
        public void AugmentForm(ProcessProject processProject)
        {
            _processProject = processProject;
            // Copies into a new list, so adding or removing entries here leaves the project's own
            // collection alone until Save.
            _timeTableEntries = processProject.TimeTableEntries.ToList<TimetableEntry>();
            AugmentWorkingDays(processProject.WorkingDays);

            ButtonBoardingEmail.Visibility = Visibility.Collapsed;

            RefreshTimetable();
        }

        /// <summary>
        /// Entries are loaded before AugmentWorkingDays so that the Gantt date range can be widened
        /// to include them.
        /// </summary>
        public void AugmentForm(Process process)
        {
            _process = process;
            _timeTableEntries = process.Timetable.ToList();

            

            // Only these four process types show working days; for others the grid is hidden and
            // its column shrinks to fit nothing.
            if (process.ProcessType.In(ProcessType.RentalProcess, ProcessType.ManufacturingProcess, ProcessType.InstallationProcess, ProcessType.CharterProcess))
            {
                AugmentWorkingDays(process.WorkingDays);
            }
            else
            {
                GridWorkingDays.Visibility = Visibility.Collapsed;
                // With Auto sizing the column takes the size of its content, and collapsed content
                // takes no space, so the column vanishes.
                ColumnWorkingDays.Width = new GridLength(0, GridUnitType.Auto);
            }

            // May clear entry categories or offer a template, so it runs before the final refresh.
            AugmentProductionType(process.EventProductionType);

            RefreshTimetable();
        }

        /// <summary>
        /// Binds the grid and sets the Gantt filter range to cover all working days and, where they
        /// reach further, the timetable entries.
        /// </summary>
        public void AugmentWorkingDays(List<WorkingDay> workingDays)
        {
            _workingDays = workingDays;
            // Resetting to null first makes the grid rebind even when the same list instance is
            // passed again.
            DataGridWorkingDays.ItemsSource = null;
            DataGridWorkingDays.ItemsSource = workingDays;

            DateTime? start = null;
            DateTime? end = null;

            if (_workingDays != null && workingDays.Count > 0)
            {
                // Only the date part is kept, so the range starts at midnight of the first working
                // day.
                start = WorkingDayController.GetStartTime(_workingDays).Date;
                end = WorkingDayController.GetEndTime(_workingDays).Date;
            }

            if (_timeTableEntries != null && _timeTableEntries.Count > 0)
            {
                // The entry with the earliest Start can move the range start back, and the entry
                // with the latest Start can move the range end forward through its End.
                var firstStart = _timeTableEntries.OrderBy(tt => tt.Start).FirstOrDefault();
                var lastEnd = _timeTableEntries.OrderBy(tt => tt.Start).LastOrDefault();

                // When no working day gave a start, comparing with a null DateTime? is false, so
                // entries alone do not set the range; for example, start 10.05 and an entry at
                // 08.05 moves the start to 08.05.
                if (firstStart != null && firstStart.Start < start)
                {
                    start = firstStart.Start;
                }
                if (lastEnd != null && lastEnd.End > end)
                {
                    end = lastEnd.End;
                }
            }

            // A null bound leaves the picker's current selection unchanged.
            if (start != null)
            {
                ProcessTimeTableGanttUserControl.FilterDatePickerStart.SelectedDate = start;
            }

            if (end != null)
            {
                ProcessTimeTableGanttUserControl.FilterDatePickerEnd.SelectedDate = end;
            }
        }

        /// <summary>
        /// Drops the category from each entry whose category is tied to another production type;
        /// categories without a production type are kept. Then, if there are no entries and the
        /// type has a template, the user is asked whether to fill the timetable from it.
        /// </summary>
        public void AugmentProductionType(ProductionType productionType)
        {
            _productionType = productionType;

            if (_timeTableEntries != null && _timeTableEntries.Count > 0)
            {
                foreach (TimetableEntry timetableEntry in _timeTableEntries)
                {
                    if (timetableEntry.TimeTableCategory?.ProductionType != null)
                    {
                        if (timetableEntry.TimeTableCategory?.ProductionType != productionType)
                        {
                            timetableEntry.TimeTableCategory = null;
                        }
                    }
                }
                RefreshTimetable();
            }

            // The null-conditional makes this false when the list is null, so no template prompt
            // appears in that case.
            if (_timeTableEntries?.Count == 0)
            {
                if (productionType?.TimeTableTemplate != null)
                {
                    if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, 
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverwriteTimeTableEntries"), 
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverwriteTimeTableEntriesHeadline"))
                        == MessageBoxResult.OK)
                    {
                        // The list is empty here, so AddTimeTableTemplate has nothing to mark as
                        // removed and only adds the template entries.
                        AddTimeTableTemplate(productionType.TimeTableTemplate);
                        RefreshTimetable();
                    }
                }
            }
        }

        public void SetTimeTableEntries(List<TimetableEntry> timeTableEntries)
        {
            // The old entries are first queued for removal, so that Save can pass them on as
            // RemovedTimetable. The old list itself is left as it is, so outside references to it
            // keep their entries. If the caller passes that same list back, nothing is queued.
            if (!ReferenceEquals(_timeTableEntries, timeTableEntries))
            {
                _removedTimeTableEntries.AddRange(_timeTableEntries);
            }

            _timeTableEntries = timeTableEntries;

            RefreshTimetable();
        }

        /// <summary>
        /// RestrictionController may hide the working days grid; if it did, the column is shrunk
        /// the same way as in AugmentForm.
        /// </summary>
        public void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(GridWorkingDays, OwnerType.Process, "EventWorkingDaysPrecalculated");

            if (GridWorkingDays.Visibility == Visibility.Collapsed)
            {
                ColumnWorkingDays.Width = new GridLength(0, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Disables the five action buttons; editing by double click still opens the dialog, but
        /// read-only.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            ButtonTimeTableDelete.IsEnabled = !isReadOnly;
            ButtonTimeTableEdit.IsEnabled = !isReadOnly;
            ButtonTimeTableNew.IsEnabled = !isReadOnly;
            ButtonTimeTableSelectTemplate.IsEnabled = !isReadOnly;
            ButtonBoardingEmail.IsEnabled = !isReadOnly;
        }

        #endregion

        #region Timetable

        /// <summary>
        /// Each button gets its command and each command a binding on this control, so command
        /// routing reaches the handlers below.
        /// </summary>
        private void HandleCommandBindings()
        {
            var commandSelectTemplateTimeTable = new CommandBinding(CommandSelectTemplateTimeTable, ButtonTimeTableSelectTemplate_Click);
            CommandBindings.Add(commandSelectTemplateTimeTable);
            ButtonTimeTableSelectTemplate.Command = CommandSelectTemplateTimeTable;

            var commandNewTimeTable = new CommandBinding(CommandNewTimeTable, ButtonTimeTableNew_Click);
            CommandBindings.Add(commandNewTimeTable);
            ButtonTimeTableNew.Command = CommandNewTimeTable;

            var commandEditTimeTable = new CommandBinding(CommandEditTimeTable, ButtonTimeTableEdit_Click, CanEditTimeTableEntry);
            CommandBindings.Add(commandEditTimeTable);
            ButtonTimeTableEdit.Command = CommandEditTimeTable;

            var commandDeleteTimeTable = new CommandBinding(CommandDeleteTimeTable, ButtonTimeTableDelete_Click, CanDeleteTimeTableEntry);
            CommandBindings.Add(commandDeleteTimeTable);
            ButtonTimeTableDelete.Command = CommandDeleteTimeTable;
        }

        /// <summary>
        /// Edit is only offered for exactly one selected entry, since the dialog handles a single
        /// entry.
        /// </summary>
        private void CanEditTimeTableEntry(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ProcessTimeTableGanttUserControl.SelectedTimeTableEntries.Count == 1;
        }

        private void CanDeleteTimeTableEntry(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete works on any non-empty selection.
            e.CanExecute = ProcessTimeTableGanttUserControl.SelectedTimeTableEntries.Count >= 1;
        }

        /// <summary>
        /// Lets the user choose a template; replacing existing entries needs a Yes to the overwrite
        /// question, while an empty list is filled without asking.
        /// </summary>
        private void ButtonTimeTableSelectTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TimeTableTemplateChooseHandler timeTableTemplateChooseHandler = new TimeTableTemplateChooseHandler(_dataCollection);
                timeTableTemplateChooseHandler.Owner = _owner;
                timeTableTemplateChooseHandler.ShowDialog();

                if (timeTableTemplateChooseHandler.Saved)
                {
                    if (_timeTableEntries?.Count == 0 || PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverwriteTimeTableEntries"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverwriteTimeTableEntriesHeadline")) == MessageBoxResult.Yes)
                    {
                        AddTimeTableTemplate(timeTableTemplateChooseHandler.SelectedObject);
                    }
                }

                // Runs even when the dialog was cancelled, which simply redraws the unchanged
                // entries.
                RefreshTimetable();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Replaces the whole timetable: current entries are flagged IsDeleted and queued for
        /// removal (each only once), the list is emptied, and one new entry is created per template
        /// item in SortingNumber order. Each new entry starts and ends at the first working day
        /// start, or at the current time when there are no working days, so the user must set real
        /// times afterwards.
        /// </summary>
        private void AddTimeTableTemplate(TimeTableTemplate template)
        {
            DateTime defaultStart = DateTime.Now;
            if (_workingDays != null && _workingDays.Count > 0)
            {
                defaultStart = WorkingDayController.GetStartTime(_workingDays);
            }

            foreach (TimetableEntry timeTableEntry in _timeTableEntries)
            {
                timeTableEntry.IsDeleted = true;
                if (!_removedTimeTableEntries.Contains(timeTableEntry))
                {
                    _removedTimeTableEntries.Add(timeTableEntry);
                }
            }
            _timeTableEntries.Clear();

            foreach (TimetableEntryTemplate timetableEntryTemplate in template.TimetableEntryTemplates.OrderBy(t => t.SortingNumber))
            {
                TimetableEntry timeTableEntry = new TimetableEntry();

                timeTableEntry.Name = timetableEntryTemplate.Name;
                timeTableEntry.Start = defaultStart;
                timeTableEntry.End = defaultStart;
                timeTableEntry.TimeTableCategory = timetableEntryTemplate.TimeTableCategory;

                // Marked as loaded so the entry counts as already filled in, without a database
                // fetch.
                timeTableEntry.IsLoaded = true;

                _timeTableEntries.Add(timeTableEntry);
            }
        }

        /// <summary>
        /// The new entry starts with zero length at the first working day start, or at the current
        /// time without working days.
        /// </summary>
        private void ButtonTimeTableNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTime defaultStart = DateTime.Now;
                if (_workingDays != null && _workingDays.Count > 0)
                {
                    defaultStart = WorkingDayController.GetStartTime(_workingDays);
                }

                NewTimeTableEntry(defaultStart, defaultStart);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void ButtonTimeTableEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first selected entry is edited; the CanExecute check normally limits
                // the selection to one.
                if (ProcessTimeTableGanttUserControl.SelectedTimeTableEntries.Count > 0)
                {
                    EditTimeTableEntry(ProcessTimeTableGanttUserControl.SelectedTimeTableEntries.FirstOrDefault());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonTimeTableDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ProcessTimeTableGanttUserControl.SelectedTimeTableEntries.Count > 0)
                {
                    DeleteTimeTableEntries(ProcessTimeTableGanttUserControl.SelectedTimeTableEntries);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the boarding mail dialog for the process; errors are written to an ExceptionLog in
        /// the configured log path together with the process.
        /// </summary>
        private void ButtonExportEmail_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                BoardingMailHandler boardingMailHandler = new BoardingMailHandler(_dataCollection, _process);
                boardingMailHandler.Owner = _owner;
                boardingMailHandler.ShowDialog();
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _dataCollection.Configuration.LogPath, _process);
            }
        }

        /// <summary>
        /// Opens the entry dialog with the given range; the entry is added to the list only when
        /// the dialog reports Saved.
        /// </summary>
        private void NewTimeTableEntry(DateTime start, DateTime end)
        {
            ProcessEventTimeTableHandler processEventTimeTableHandler = new ProcessEventTimeTableHandler(_dataCollection, _productionType);
            processEventTimeTableHandler.Owner = _owner;
            processEventTimeTableHandler.SetStart(start);
            processEventTimeTableHandler.SetEnd(end);
            processEventTimeTableHandler.ShowDialog();

            if (processEventTimeTableHandler.Saved)
            {
                _timeTableEntries.Add(processEventTimeTableHandler.TimeTableEntry);
                RefreshTimetable();
            }
        }
        /// <summary>
        /// Null is ignored. Nothing is added to or replaced in the list here; after a save only the
        /// HasChanged flag is set on the handler's entry, and only for an entry that IsStored, then
        /// the chart is redrawn.
        /// </summary>
        private void EditTimeTableEntry(TimetableEntry timetableEntry)
        {
            if (timetableEntry != null)
            {
                ProcessEventTimeTableHandler processEventTimeTableHandler = new ProcessEventTimeTableHandler(_dataCollection, _productionType, timetableEntry);
                processEventTimeTableHandler.Owner = _owner;
                if (_isReadOnly)
                {
                    processEventTimeTableHandler.EnableReadOnlyForm(_isReadOnly);
                }
                processEventTimeTableHandler.ShowDialog();
                if (processEventTimeTableHandler.Saved)
                {
                    if (processEventTimeTableHandler.TimeTableEntry.IsStored)
                    {
                        processEventTimeTableHandler.TimeTableEntry.HasChanged = true;
                    }
                    RefreshTimetable();
                }
            }
        }

        /// <summary>
        /// After one confirmation, every given entry is flagged IsDeleted, queued once in the
        /// removed list and taken out of the working list, so a repeated delete of the same entry
        /// adds no duplicate.
        /// </summary>
        private void DeleteTimeTableEntries(List<TimetableEntry> timeTableEntries)
        {
            if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.TimetableEntry.DisplayName) == MessageBoxResult.OK)
            {
                foreach (TimetableEntry timeTableEntry in timeTableEntries)
                {
                    timeTableEntry.IsDeleted = true;

                    if (!_removedTimeTableEntries.Contains(timeTableEntry))
                    {
                        _removedTimeTableEntries.Add(timeTableEntry);
                    }

                    if (_timeTableEntries.Contains(timeTableEntry))
                    {
                        _timeTableEntries.Remove(timeTableEntry);
                    }
                }
                RefreshTimetable();
            }
        }

        /// <summary>
        /// Both views are rebuilt from _timeTableEntries, so this must follow every change to that
        /// list.
        /// </summary>
        private void RefreshTimetable()
        {
            ProcessTimeTableGanttUserControl.AugmentForm(_timeTableEntries);
            TextBoxBordingText.Text = TimetableController.TimetableToText(_timeTableEntries);
        }

        #endregion

        #region Save

        /// <summary>
        /// Checks that each required category has at least one entry with the same Hashcode, for
        /// the processes named below or when no process type is given. Categories bound to another
        /// production type are skipped; with the default null production type, as in the project
        /// save, only categories without a production type are checked. Each missing category adds
        /// one translated line to errorMessage.
        /// </summary>
        private bool FormIsValid(ref string errorMessage, ProcessType processType = null, ProductionType productionType = null)
        {
            bool valid = true;
            StringBuilder message = new StringBuilder();
            if (processType == null
                || processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess))
            {
                foreach (TimeTableCategory requiredTE in _dataCollection.TimeTableCategories.Where(t=> t.IsRequired
                                                                                                       && (t.ProductionType == null || t.ProductionType == productionType)).ToList())
                {
                    if (!_timeTableEntries.Any(te => te.TimeTableCategory?.Hashcode == requiredTE.Hashcode))
                    {
                        valid = false;
                        message.AppendLine(string.Format(_dataCollection.GetTranslation("ErrorMessageMissingRequiredTimeTableEntry"), requiredTE.Name));
                    }
                }
            }

            errorMessage = message.ToString();

            return valid;
        }

        /// <summary>
        /// On success the entries get this process's Hashcode and the owner receives both the
        /// entries and the removed ones; on failure a validation popup lists the missing categories
        /// and false is returned.
        /// </summary>
        public bool Save(Process process)
        {
            bool saved = false;
            string message = string.Empty;

            if (FormIsValid(ref message, process.ProcessType, process.EventProductionType))
            {
                _timeTableEntries.ForEach(t => t.ProcessHashcode = process.Hashcode);
                process.Timetable = _timeTableEntries;
                process.RemovedTimetable = _removedTimeTableEntries;

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, message);
            }

            return saved;
        }

        /// <summary>
        /// Same as the process save, but validation runs without a process or production type, and
        /// entries are linked through ProcessProjectHashcode.
        /// </summary>
        public bool Save(ProcessProject processProject)
        {
            bool saved = false;
            string message = string.Empty;

            if (FormIsValid(ref message))
            {
                _timeTableEntries.ForEach(t => t.ProcessProjectHashcode = processProject.Hashcode);
                processProject.TimeTableEntries = _timeTableEntries;
                processProject.RemovedTimeTableEntries = _removedTimeTableEntries;

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, message);
            }

            return saved;
        }
        #endregion

        #region GarbageCollection

        /// <summary>
        /// Intended to run when the host window closes, to release the command bindings of the
        /// buttons.
        /// </summary>
        public void CleanUpGarbage()
        {
            CleanUpCommandBindings();
        }

        /// <summary>
        /// Clears the commands of the new, edit and delete buttons.
        /// </summary>
        private void CleanUpCommandBindings()
        {
            ButtonTimeTableNew.ClearCommandsForButton();
            ButtonTimeTableEdit.ClearCommandsForButton();
            ButtonTimeTableDelete.ClearCommandsForButton();
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// Raised by the Gantt control; routes to the same edit path as the edit button.
        /// </summary>
        private void ProcessTimeTableGanttUserControl_OnEditTimeTableEntry(object sender, TimetableEntry obj)
        {
            try
            {
                EditTimeTableEntry(obj);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Raised by the Gantt control with its own list of entries; the same confirmation and
        /// removal logic applies.
        /// </summary>
        private void ProcessTimeTableGanttUserControl_OnDeleteTimeTableEntries(object sender, List<TimetableEntry> obj)
        {
            try
            {
                DeleteTimeTableEntries(obj);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The Gantt control passes the period the user picked; both ends are rounded with
        /// ToNearestHalfHour before the entry dialog opens with them.
        /// </summary>
        private void ProcessTimeTableGanttUserControl_OnNewTimeTableEntry(object sender, nGantt.PeriodSplitter.Period obj)
        {
            try
            {
                DateTime start = obj.Start.ToNearestHalfHour();
                DateTime end = obj.End.ToNearestHalfHour();

                NewTimeTableEntry(start, end);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
        

    }
}
