/*
 * Runs the booking actions for the selected assignments against their time requests. Initialize
 * stores the owner, data and mode, wires each RoutedCommand to its button through Bind, and
 * translates the labels. Buttons enable only after Initialize, while at least one assignment is
 * selected and the command's rule holds for the existing time requests. Running a command first
 * creates any missing time requests for selected positions, then hands the whole list to a
 * TimeRequestsController call. Errors collect in _message, which is reset at the start of every
 * run and filled by reference inside the controller calls.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Reserves, requests, confirms or revokes the selected crew or transport assignments for the
    /// selected positions, with a notice and a daily rate. Positions without a time request for an
    /// assignment get one first.
    /// </summary>
    public partial class TimeRequestsAssignmentUserControl : UserControl
    {
        /// <summary>
        /// Parent window for the error dialogue; set in Initialize.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// CREW or TRANSPORT; decides which field of a new time request is filled and whether the
        /// rate and request controls are shown.
        /// </summary>
        private TimeRequestMode _mode;
        /// <summary>
        /// Starts empty so the CanExecute checks can run before SetSelectedAssignments is first
        /// called.
        /// </summary>
        private List<AssignmentViewModel> _selectedAssignments = new List<AssignmentViewModel>();
        /// <summary>
        /// Stays false until Initialize finishes, so every command is disabled before
        /// _dataCollection and _mode are set.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Passed by reference into every controller call, so several recipients in one run can add
        /// to the same text.
        /// </summary>
        private string _message;

        /// <summary>
        /// Public so the XAML or a host can raise them; the handlers exist only once Initialize has
        /// added the bindings.
        /// </summary>
        public RoutedCommand CommandReserve = new RoutedCommand();
        public RoutedCommand CommandResetReserve = new RoutedCommand();
        public RoutedCommand CommandCandidateOfChoice = new RoutedCommand();
        public RoutedCommand CommandResetCandidateOfChoice = new RoutedCommand();
        public RoutedCommand CommandRequest = new RoutedCommand();
        public RoutedCommand CommandConfirm = new RoutedCommand();
        public RoutedCommand CommandRevoke = new RoutedCommand();

        /// <summary>
        /// Raised after an action changed time requests of the selected assignments.
        /// </summary>
        public event EventHandler AssignmentsChanged;

        public TimeRequestsAssignmentUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called once before use. Calling it again would add a second set of command
        /// bindings.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, TimeRequestMode mode)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _mode = mode;

            // The bindings come before the translation and before _isInitialized is set, so no
            // CanExecute check can pass while the control is half set up.
            HandleCommandBindings();
            TranslateControls();

            // Transport requests carry no daily rate and are not requested by mail.
            if (mode == TimeRequestMode.TRANSPORT)
            {
                LabelDailyRate.Visibility = Visibility.Hidden;
                TextBoxDailyRate.Visibility = Visibility.Hidden;
                LabelDailyRateCurrency.Visibility = Visibility.Hidden;
                LabelNoRateDefined.Visibility = Visibility.Hidden;
                CheckBoxNoRateDefined.Visibility = Visibility.Hidden;
                ButtonRequest.Visibility = Visibility.Hidden;
            }
            // Limits the rate box to input that can be read as a nullable decimal with up to five
            // decimals.
            ValidationController.EnableTextBoxValidationNullableDecimalN5(TextBoxDailyRate);
            _isInitialized = true;
        }

        /// <summary>
        /// Null empties the rate, which counts as no rate defined.
        /// </summary>
        public void SetDailyRate(decimal? dailyRate)
        {
            // N5 is the culture's number format with five decimals, so 1234.5 shows as
            // "1,234.50000" in an English culture; null leaves the box empty.
            TextBoxDailyRate.Text = dailyRate?.ToString("N5");
        }

        /// <summary>
        /// The actions apply to the selected assignments; allAssignments are all rows the caller
        /// offers, selected or not.
        /// </summary>
        public void SetSelectedAssignments(List<AssignmentViewModel> selectedAssignments, List<SelectionHelper<AssignmentViewModel>> allAssignments)
        {
            // A null selection becomes an empty list, which disables every command.
            _selectedAssignments = selectedAssignments ?? new List<AssignmentViewModel>();
            // WPF re-checks CanExecute only when asked, so without this the buttons would keep
            // their old enabled state for the new selection.
            CommandManager.InvalidateRequerySuggested();
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(LabelNotice, "FormRequestNotice");
            translator.TranslateLabel(LabelDailyRate, "FormDailyRate");
            // The currency label gets the default currency's ISO code passed in as the translation
            // key.
            translator.TranslateLabel(LabelDailyRateCurrency, _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
            translator.TranslateLabel(LabelNoRateDefined, "FormNoRateDefined");
            translator.TranslateLabel(LabelSendEmail, "FormSendEmail");

            translator.TranslateButton(ButtonReserve, "ButtonReserve");
            translator.TranslateButton(ButtonResetReserve, "ButtonResetReserve");
            translator.TranslateButton(ButtonCandidateOfChoice, "ButtonCandidateOfChoice");
            translator.TranslateButton(ButtonResetCandidateOfChoice, "ButtonResetCandidateOfChoice");
            translator.TranslateButton(ButtonRequest, "ButtonRequest");
            translator.TranslateButton(ButtonConfirm, "ButtonConfirm");
            translator.TranslateButton(ButtonRevoke, "ButtonRevoke");
        }

        private void HandleCommandBindings()
        {
            // Each predicate looks at the existing time requests only. For example, Reserve is
            // disabled as soon as one of them is confirmed or already reserved.
            Bind(CommandReserve, ButtonReserve, Reserve, trs => !trs.Any(r => r.BookingStatusConfirmed || r.BookingStatusReserved));
            // The reset actions pass on only the requests that are in the status being reset.
            Bind(CommandResetReserve, ButtonResetReserve, trs => Reset(trs.Where(r => r.BookingStatusReserved).ToList()), trs => trs.All(r => r.BookingStatusReserved));
            Bind(CommandCandidateOfChoice, ButtonCandidateOfChoice, CandidateOfChoice, trs => !trs.Any(r => r.BookingStatusConfirmed || r.BookingStatusCandidateOfChoice));
            Bind(CommandResetCandidateOfChoice, ButtonResetCandidateOfChoice, trs => Reset(trs.Where(r => r.BookingStatusCandidateOfChoice).ToList()), trs => trs.All(r => r.BookingStatusCandidateOfChoice));
            // Request, confirm and revoke go through PerRecipient, so each person or transport is
            // handled in its own controller call.
            Bind(CommandRequest, ButtonRequest, trs => PerRecipient(trs, TimeRequestsController.Request), trs => !trs.Any(r => r.BookingStatusConfirmed));
            Bind(CommandConfirm, ButtonConfirm, trs => PerRecipient(trs, TimeRequestsController.Confirm), trs => !trs.Any(r => r.BookingStatusConfirmed));
            // Revoke is disabled when any existing request is declined or still undefined.
            Bind(CommandRevoke, ButtonRevoke, trs => PerRecipient(trs, TimeRequestsController.Revoke), trs => !trs.Any(r => r.BookingStatusDeclined || r.BookingStatusUndefined));
        }

        /// <summary>
        /// Shape shared by the Request, Confirm and Revoke controller methods, so PerRecipient can
        /// run any of them.
        /// </summary>
        private delegate bool RecipientAction(DataCollection dataCollection, List<TimeRequest> timeRequests, Crew person, string notice, decimal? dailyRate, bool noRateDefined, bool sendEmail, ref string errorMessage);

        /// <summary>
        /// Each command runs through Execute, which passes the action the existing and newly
        /// created requests. CanExecute only sees the existing ones.
        /// </summary>
        private void Bind(RoutedCommand command, Buttons.IButton button, Func<List<TimeRequest>, bool> action, Func<List<TimeRequest>, bool> canExecute)
        {
            CommandBindings.Add(new CommandBinding(command,
                (s, e) => Execute(action),
                (s, e) => e.CanExecute = _isInitialized && _selectedAssignments.Any() && canExecute(GetExistingTimeRequests())));
            button.Command = command;
        }

        private bool Reserve(List<TimeRequest> timeRequests)
        {
            // The rate and the no-rate flag are read when the command runs, not when the selection
            // was set.
            var dailyRate = GetDailyRate(out var noRateDefined);
            return TimeRequestsController.Reserve(_dataCollection, timeRequests, TextBoxNotice.Text, dailyRate, noRateDefined, ref _message);
        }

        private bool CandidateOfChoice(List<TimeRequest> timeRequests)
        {
            var dailyRate = GetDailyRate(out var noRateDefined);
            return TimeRequestsController.CandidateOfChoice(_dataCollection, timeRequests, TextBoxNotice.Text, dailyRate, noRateDefined, ref _message);
        }

        /// <summary>
        /// Carries neither notice nor rate; only the status is reset.
        /// </summary>
        private bool Reset(List<TimeRequest> timeRequests)
        {
            return TimeRequestsController.ResetTimeRequestStatus(_dataCollection, timeRequests, ref _message);
        }

        /// <summary>
        /// One call per person or transport, so each recipient gets one message for all of its
        /// requests; a failed recipient does not stop the others.
        /// </summary>
        private bool PerRecipient(List<TimeRequest> timeRequests, RecipientAction action)
        {
            // Read once before the loop, so every recipient in this run gets the same rate, flag
            // and e-mail choice.
            var dailyRate = GetDailyRate(out var noRateDefined);
            var sendEmail = CheckBoxSendEmail.IsChecked == true;
            bool success = true;
            // Grouping uses the person and transport pair, so requests that share both end up in
            // one call.
            foreach (var group in timeRequests.GroupBy(tr => new { tr.Person, tr.Transport }))
            {
                // Requests with neither a person nor a transport have no recipient and are
                // skipped.
                if (group.Key.Person == null && group.Key.Transport == null)
                    continue;
                // A false result is remembered but the loop goes on with the remaining recipients.
                if (!action(_dataCollection, group.ToList(), group.Key.Person, TextBoxNotice.Text, dailyRate, noRateDefined, sendEmail, ref _message))
                    success = false;
            }
            return success;
        }

        private void Execute(Func<List<TimeRequest>, bool> action)
        {
            try
            {
                bool success;
                // Clears messages left from the previous run before the action appends new ones.
                _message = string.Empty;
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
                    // Time requests are created here, just before the action, so merely enabling a
                    // button never stores anything.
                    success = action(GetOrCreateTimeRequests());
                }
                finally
                {
                    // In finally, so the splash screen closes even when the action throws.
                    SplashScreenFactory.StopSplashScreen();
                }

                // Raised after success and after failure, since requests may have been created or
                // changed either way. It is not raised when the action throws.
                AssignmentsChanged?.Invoke(this, EventArgs.Empty);
                // A failure is shown to the user only when time requests are enabled in the
                // settings.
                if (!success && _dataCollection.IxriNoSettings.EnableTimeRequests)
                {
                    PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, _message, _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineErrorSendTimeRequest"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the action or the event handlers are logged and not rethrown, so
                // a failed click does not end the UI.
                ex.Log();
            }
        }

        /// <summary>
        /// Flattens every selected assignment's existing requests. An assignment without requests
        /// adds nothing.
        /// </summary>
        private List<TimeRequest> GetExistingTimeRequests()
        {
            return _selectedAssignments.SelectMany(a => a.ExistingTimeRequests).ToList();
        }

        /// <summary>
        /// The time requests of the selected assignments; a selected position that has none for
        /// an assignment's article gets a new, stored one.
        /// </summary>
        private List<TimeRequest> GetOrCreateTimeRequests()
        {
            // Positions are matched per assignment by PositionHashcode. A position that already
            // has a request under this assignment is left alone.
            foreach (var assignment in _selectedAssignments)
            {
                // A null position list counts as no selected positions.
                foreach (var position in assignment.SelectedPositions ?? new List<Position>())
                {
                    if (assignment.ExistingTimeRequests.Any(tr => tr.PositionHashcode == position.Hashcode))
                        continue;

                    // New requests start with both statuses Undefined, so the action that follows
                    // sets their real state.
                    var timeRequest = ProcessController.CreateTimeRequestForArticle(position, assignment.Article, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Undefined);
                    // In CREW mode the assignment's person is set, otherwise its transport. This
                    // is what PerRecipient later groups by.
                    if (_mode == TimeRequestMode.CREW)
                        timeRequest.Person = assignment.Person;
                    else
                        timeRequest.Transport = assignment.Transport;
                    // Added to the shared collection and stored before the action runs, so the
                    // controller works on a stored request.
                    _dataCollection.TimeRequests.Add(timeRequest);
                    StoringProcessor.HandleStorable(timeRequest);
                    // Adding it to the assignment means a second run finds it and does not create
                    // a duplicate.
                    assignment.ExistingTimeRequests.Add(timeRequest);
                }
            }
            // Re-reads all requests, so new and existing ones go to the action together.
            return GetExistingTimeRequests();
        }

        /// <summary>
        /// An empty rate means no rate: null, and noRateDefined is forced to true.
        /// </summary>
        private decimal? GetDailyRate(out bool noRateDefined)
        {
            // The checkbox value applies only when a rate is entered.
            noRateDefined = CheckBoxNoRateDefined.IsChecked == true;
            // Example: text "  " gives null and true even if the checkbox is clear.
            if (string.IsNullOrWhiteSpace(TextBoxDailyRate.Text))
            {
                noRateDefined = true;
                return null;
            }
            return TextBoxDailyRate.Text.ToDecimal();
        }
    }
}
