/*
 * Provides a WPF window for creating or editing a Report in the shared data collection. One
 * constructor starts a fresh report in Create mode, and the other works on a given report in Edit
 * mode and fills the editor form from it. Both run Initialize, which builds the controls,
 * translates the captions and wires the commands and shortcuts. Save, Apply and the closing prompt
 * all run IsValid and then Save(), which copies the form into _currentReport, stores it and
 * records history. After the first save, Create mode becomes Edit. Callers read the result through
 * CurrentReport and Saved.
 */
#region

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.Core.Storing.Controller;

#endregion

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    ///     Interaction logic for ReportHandler.xaml
    /// </summary>
    public partial class ReportHandler : Window
    {
        /// <summary>
        /// Each command is bound by HandleCommandBindings to a button and a key gesture; Save and
        /// Cancel close the window, while Apply keeps it open.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();


        private DataCollection _dataCollection;
        private Report _currentReport;
        /// <summary>
        /// Decides in Save() whether the report is added to Reports as new (Create) or flagged as
        /// changed (Edit).
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set to true after any successful save, whether from Save, Apply or answering Yes on
        /// closing, so callers can tell the report was stored.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Set only by ButtonSave_Click, so that Window_Closing skips the unsaved-changes prompt
        /// for that close.
        /// </summary>
        private bool _closingAfterSave;

        public Report CurrentReport => _currentReport;

        public bool Saved => _saved;


        /////
        /////     Constructor
        /////
        public ReportHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _currentReport = new Report();
            _editMode = EditMode.Create;

            // CanApply reads this flag, so disabling the button also blocks the Ctrl+S Apply
            // shortcut for a new report until EnableReadOnlyForm(false) turns it back on.
            ApplyButton.IsEnabled = false;
        }


        /////
        /////     Constructor
        /////
        public ReportHandler(DataCollection dataCollection, Report selectedReport)
        {
            Initialize(dataCollection);

            // The caller's instance is kept rather than a copy, so saving writes the form values
            // straight into that object.
            _currentReport = selectedReport;
            _editMode = EditMode.Edit;
            RenderPropertiesContainerControl(selectedReport);
        }


        /////
        /////     Methods: Public
        /////

        #region Commands

        public void HandleCommandBindings()
        {
            var commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            var commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Only Apply has a CanExecute handler; Ctrl+S below runs Apply and keeps the window
            // open, while Ctrl+Enter runs Save and closes it.
            var commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Shortcut: Strg + S
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control,
                CommandApply);

            // Shortcut: Strg + Eingabetaste
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            // Shortcut: Esc
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion


        /// <summary>
        /// Mirrors the Apply button's enabled state, so read-only mode and a new report both stop
        /// the command from running.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #region Initializing Methods

        /// <summary>
        ///     This method is the main initializing method
        /// </summary>
        /// <param name="dataCollection"></param>
        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, because every named control used later in this method is created
            // here.
            InitializeComponent();

            _dataCollection = dataCollection;

            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // initialize user controls
            ReportEditorUserControl.Initialize(_dataCollection, this);

            // Needs _controlTranslator, which is assigned just above.
            TranslateControls();

            HandleCommandBindings();
        }

        #endregion

        #region Read-Only Mode

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice is shown only when the form is read-only and a non-empty message is given; in
        /// every other case it is hidden. Because Window_Closing checks ButtonSave.IsEnabled,
        /// read-only mode also suppresses the closing prompt.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // store mode
            IsReadOnly = isReadOnly;

            // should old notice be replaced with an updated one?
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else GridInfoNotice.Visibility = Visibility.Collapsed;

            // change state of save buttons
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion

        /// <summary>
        /// Returns null for null input. Otherwise the clone becomes the current report and is
        /// stored as a new entry with its own creation history. For example, "Sales" becomes "Sales
        /// " followed by the translation of ReportsNameCopy.
        /// </summary>
        public Report Copy(Report originalReport)
        {
            Report newReport = null;

            if (originalReport != null)
            {
                // copy report
                newReport = new Report();
                originalReport.Clone(ref newReport);

                // create new report with different name and different change user
                newReport.Name = $"{originalReport.Name} {_dataCollection.GetTranslation("ReportsNameCopy")}";
                // The copy counts as created and last modified by the current user, not by the
                // owner of the original.
                newReport.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                newReport.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // store new report

                _currentReport = newReport;
                Save(newReport);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Report,
                    _currentReport);
            }
            return newReport;
        }


        /////
        /////     Methods: Private
        /////

        #region Translation

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleReportHandler");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #endregion

        /// <summary>
        /// Hands the report to the editor control, which fills the form fields from it.
        /// </summary>
        private void RenderPropertiesContainerControl(Report report)
        {
            ReportEditorUserControl.AugmentForm(report);
        }

        #region IO

        /// <summary>
        /// Only the name is checked. A name of "   " fails with the translated message, and any
        /// text passes with an empty message. Errors are appended line by line, so further checks
        /// would each appear on their own line.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var valid = true;
            var sb = new StringBuilder();

            // check whether name is empty or consists of white spaces only
            if (string.IsNullOrWhiteSpace(ReportEditorUserControl.TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                valid = false;
            }

            errorMessage = sb.ToString();
            return valid;
        }

        private void Save()
        {
            // The form is copied into the report before branching, so both modes store the current
            // input.
            AugmentReportByForm(ref _currentReport);

            switch (_editMode)
            {
                case EditMode.Create:
                    Save(_currentReport);
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Report,
                        _currentReport);
                    // Switching to Edit makes a later Apply or closing save update this report
                    // instead of adding it to Reports a second time.
                    _editMode = EditMode.Edit;
                    break;
                case EditMode.Edit:
                    Save(_currentReport, true);
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Report,
                        _currentReport);
                    break;
            }
        }

        /// <summary>
        /// New reports are added to Reports with IsStored false, while updates only set HasChanged.
        /// Both paths mark the report loaded and pass it to StoringProcessor.
        /// </summary>
        private void Save(Report reportToSave, bool isUpdated = false)
        {
            if (isUpdated)
                reportToSave.HasChanged = true;
            else
            {
                reportToSave.IsStored = false;
                _dataCollection.Reports.Add(reportToSave);
            }

            reportToSave.IsLoaded = true;
            StoringProcessor.HandleStorable(reportToSave);
        }

        private void AugmentReportByForm(ref Report reportToAugment)
        {
            // The editor control writes the form into the report. The creator is set only for a
            // new report, while the last modifier is overwritten on every save.
            ReportEditorUserControl.AugmentReportByForm(ref reportToAugment);

            // augment remaining properties
            if (_editMode == EditMode.Create)
                reportToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            reportToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #region Buttons

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                // On a validation failure the popup shows the message and the window stays open
                // with the input unchanged.
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // _closingAfterSave is set before Close so the Closing handler does not ask
                    // again about unsaved changes.
                    _saved = true;
                    _closingAfterSave = true;
                    Close();
                }
                else PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the window stays open. Save may already have changed
                // the report before the failure.
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which decides whether to ask about saving.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    // Apply saves but leaves the window open; after the first save the handler
                    // switches to Edit mode, so a second Apply updates the same report.
                    Save();
                    _saved = true;
                }
                else PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #endregion


        /////
        /////     Events
        /////

        #region Windows events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen before bringing this window to the front.
                SplashScreenFactory.StopSplashScreen();

                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Gives focus back to the owner window, if one is set, once this window has
                // closed.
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
                // Only asks when saving is possible (not read-only), the user wants the prompt and
                // the window is not closing right after Save; after Apply the question still
                // appears, so later edits are not lost.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !_closingAfterSave)
                {
                    // Yes validates and saves, then lets the window close; an invalid form shows
                    // the errors and cancels closing. No closes without saving, and Cancel keeps
                    // the window open.
                    var tmpQuestionCloseAndSave = _dataCollection.Configuration.TranslationCollection
                        .GetTranslation("QuestionCloseAndSave");
                    var tmpHeadlineCloseAndSave = _dataCollection.Configuration.TranslationCollection
                        .GetTranslation("HeadlineCloseAndSave");

                    var cancelClosingResult = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration, tmpQuestionCloseAndSave, tmpHeadlineCloseAndSave);

                    if (cancelClosingResult == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                            e.Cancel = true;
                        }
                    }
                    else if (cancelClosingResult == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged, and the close goes ahead unless e.Cancel was already set
                // before the failure.
                ex.Log();
            }
        }

        #endregion
    }
}
