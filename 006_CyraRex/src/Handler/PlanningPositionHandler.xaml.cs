using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for PlanningPositionHandler.xaml
    /// </summary>
    public partial class PlanningPositionHandler : Window
    {
        #region Properties

        /// <summary>
        /// Set only after a successful save and read by the closing prompt, so once true, closing
        /// no longer asks about unsaved changes.
        /// </summary>
        public bool Saved { get; private set; } = false;

        #endregion

        private DataCollection _dataCollection;
        private Process _sourceProcess;
        private Position _sourcePosition;

        #region Commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public void HandleCommandBindings()
        {
            // Save and cancel are routed through commands so the key gestures below reach the same
            // handlers as the buttons.
            CommandBinding cmdSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(cmdSave);
            ButtonSave.Command = CommandSave;

            // CancelButton
            CommandBinding cmdCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cmdCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+Return saves and closes, because a plain Return inserts a line break in the
            // multi-line commentary box.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region Constructor

        /// <summary>
        ///  Standard Constructor
        /// </summary>
        public PlanningPositionHandler(DataCollection dataCollection, Position sourcePosition)
        {
            // Initialize must run before the fields are read, since it creates the controls that
            // the next lines fill.
            Initialize(dataCollection);
            _sourcePosition = sourcePosition;
            // The owning process is kept because saving stores the whole process, not the position
            // alone.
            _sourceProcess = sourcePosition.Process;

            CheckBoxIsMarked.IsChecked = _sourcePosition.PlanningPositionIsFinished;
            TextBoxCommentary.Text = _sourcePosition.PlanningPositionCommentary;
        }

        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            TranslateControls();
            HandleCommandBindings();
        }

        #endregion

        /// <summary>
        /// Set together with the save button state, and the closing prompt only appears while that
        /// button is enabled.
        /// </summary>
        public bool IsReadOnly { get; private set; } = false;

        /// <summary>
        /// Sets the default state of the form to read only.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        /// <param name="readOnlyMessage">The read only message.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice is only shown for read-only mode with a non-empty message. In every other
            // case it is hidden, so an earlier message does not stay visible.
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Disabling save also disables the closing prompt, since Window_Closing checks
            // ButtonSave.IsEnabled.
            ButtonSave.IsEnabled = !isReadOnly;
        }

        #region Controls

        /// <summary>
        /// Translates all controls.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            this.Title = translator.TranslateCode(nameof(PlanningPositionHandler));

            translator.TranslateLabel(LabelIsFinished, "FormIsFinishedPlanningPosition");
            translator.TranslateLabel(LabelCommentary, "FormCommentaryPlanningPosition");

            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");



        }

        #endregion

        #region Button Actions

        /// <summary>
        /// Saves the entries.
        /// </summary>
        /// <returns>Indicator weather the entry process succeeded.</returns>
        private bool Save()
        {
            string errorMessage = String.Empty;
            bool success = true;

            if (IsValid(ref errorMessage))
            {
                // IsChecked is nullable. This relies on the checkbox staying two-state, so it is
                // never null here.
                _sourcePosition.PlanningPositionIsFinished = CheckBoxIsMarked.IsChecked.Value;
                _sourcePosition.PlanningPositionCommentary = TextBoxCommentary.Text;

                // Both the position and its process are flagged, so that storing the process
                // includes the edited position.
                _sourcePosition.HasChanged = true;
                _sourceProcess.HasChanged = true;

                // A failure here escapes Save, and Saved stays false, so the caller's catch logs
                // it and the window stays open.
                StoringProcessor.HandleStorable(_sourceProcess);

                Saved = true;
            }
            else
            {
                success = false;
                // Show Error Box
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return success;
        }

        /// <summary>
        /// Checks whether all requirements for a saving process are given
        /// </summary>
        /// <param name="errorMessage">Possible error message</param>
        /// <returns>Indicator, whether entry process is valid</returns>
        private bool IsValid(ref string errorMessage)
        {
            bool success = true;
            StringBuilder errorBuilder = new StringBuilder();

            // A comment is required whatever the finished state is. Whitespace-only text passes
            // this check.
            if (string.IsNullOrEmpty(TextBoxCommentary.Text))
            {
                // Messages are collected line by line, so further checks can add to the same
                // popup.
                errorBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCommentary")); success = false;
            }

            errorMessage = errorBuilder.ToString();
            return success;
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Save and close the handler.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //Save entry
                if (Save()) //Close entry screen
                {
                    // Save already sets Saved on success, so this assignment adds nothing.
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        ///  Closes entry handler
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Save without closing windows.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // Wired to no control or command here, so the apply button has no action in this
            // class.
            try
            {
                //Save entry
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Window Events

        /// <summary>
        /// Set cursor to handler edit form and set window active.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once the dialog is visible, so it does not cover
                // the dialog.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        ///  Activates the Main Window
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Focus is handed back to the owner, which would otherwise not be activated after
                // the dialog closes.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Add closing question if unsaved changes are done.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Read-only dialogs never prompt, because their save button is disabled.
                if (ButtonSave.IsEnabled)
                {
                    // This uses the global current user's preference, not _dataCollection.
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                    {
                        MessageBoxResult result =
                            PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                                                              _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                              _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                        if (result == MessageBoxResult.Yes)
                        {
                            // If saving fails (for example, an empty comment), closing is
                            // cancelled so the entered text is not lost. Answering No closes
                            // without saving.
                            e.Cancel = true;
                            if (Save())
                            {
                                Saved = true;
                                e.Cancel = false;
                            }

                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
