namespace CyraRex.Handler
{
    using System;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;

    /// <summary>
    /// Interaktionslogik für DayFactorHandler.xaml
    /// </summary>
    public partial class DayFactorHandler : Window
    {
        #region Fields

        /// <summary>
        /// The data collection
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The number of existing day factors.
        /// </summary>
        private int _dayFactorCount;

        /// <summary>
        /// The edit mode.
        /// </summary>
        private EditMode _editMode;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the day factor.
        /// </summary>
        /// <value>
        /// The day factor.
        /// </value>
        public DayFactor DayFactor { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is saved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is saved; otherwise, <c>false</c>.
        /// </value>
        public bool Saved { get; private set; }

        #endregion Properties

        #region Commandbindings

        /// <summary>
        /// Handles the command bindings.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save stores the values and closes the window. Apply stores them and keeps the window
            // open. Cancel only closes.
            var bindingSave = new CommandBinding(this.CommandSave, this.ButtonSave_Click);
            this.CommandBindings.Add(bindingSave);
            this.ButtonSave.Command = this.CommandSave;

            var bindingCancel = new CommandBinding(this.CommandCancel, this.ButtonCancel_Click);
            this.CommandBindings.Add(bindingCancel);
            this.ButtonCancel.Command = this.CommandCancel;

            // Apply has a CanExecute handler, so the Ctrl+S gesture follows the Apply button's
            // enabled state.
            var bindingApply = new CommandBinding(this.CommandApply, this.CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(bindingApply);
            this.ApplyButton.Command = this.CommandApply;

            // Ctrl+S applies the changes, Ctrl+Return saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);

            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        /// <summary>
        /// Handles the CanExecute event of the CommandApply control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // This ties the command to the button. While Apply is disabled, as in add mode or a
            // read-only form, Ctrl+S does nothing.
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        /// <summary>
        /// The command save
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// The command cancel
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// The command apply
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Commandbindings

        #region Constructors and Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="DayFactorHandler" /> class.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="dayFactorCount">The day factor count.</param>
        /// <param name="lastFactor">The last factor.</param>
        public DayFactorHandler(DataCollection dataCollection, int dayFactorCount, decimal? lastFactor)
        {
            // Add mode. The day is proposed as the next number after the existing ones, so 4
            // existing day factors give day 5. The factor defaults to 1.0, or to lastFactor when
            // one is given.
            this.Initialize(dataCollection);

            this.DayFactor = new DayFactor(dataCollection.Configuration, dataCollection.Client);

            this._editMode = EditMode.Add;

            this._dayFactorCount = dayFactorCount;
            this.NumericUpDownDay.Value = dayFactorCount + 1;

            if (lastFactor == null)
            {
                // The default factor is formatted in the current culture, so the text matches what
                // the factor text box validates and what later parsing expects.
                this.TextBoxFactor.Text = 1.0M.ToString();
            }
            else
            {
                this.TextBoxFactor.Text = $"{lastFactor}";
            }

            // In add mode, Apply starts disabled, so a new day factor is first stored through
            // Save.
            this.ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DayFactorHandler" /> class.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="dayFactor">The day factor.</param>
        public DayFactorHandler(DataCollection dataCollection, DayFactor dayFactor)
        {
            // Edit mode. The given instance is changed in place, and its day number cannot be
            // changed.
            this.Initialize(dataCollection);

            this.DayFactor = dayFactor;
            this._editMode = EditMode.Edit;

            this.NumericUpDownDay.IsEnabled = false;

            this.AugmentForm(dayFactor);
        }

        /// <summary>
        /// Initializes the handler with standard settings.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must run first, because every later step uses the named
            // controls.
            this.InitializeComponent();

            this._dataCollection = dataCollection;

            // The factor box only accepts positive decimal input, which the validator name
            // describes as having up to five decimals.
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(this.TextBoxFactor);

            this.TranslateControls();
            this.HandleCommandBindings();
        }

        #endregion Constructors and Initialization

        #region MethodManagement

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enables the read only form.
        /// If the edit type is set to edit the edit data related fields will be disabled.
        /// The <paramref name="readOnlyMessage" /> will be shown in a header.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        /// <param name="readOnlyMessage">The read only message.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // When a message is given in read-only mode, it is shown in the notice row. Otherwise
            // the notice row is hidden. Both input controls and both store buttons follow the
            // flag.
            this.IsReadOnly = isReadOnly;

            if (isReadOnly == true && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.TextBoxFactor.IsReadOnly = isReadOnly;
            this.NumericUpDownDay.IsReadOnly = isReadOnly;

            // The Closing handler checks ButtonSave.IsEnabled, so a read-only form never asks
            // about saving.
            this.ButtonSave.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translates this control
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator ct = ControlTranslator.Instance(this._dataCollection);

            this.Title = ct.TranslateCode("TitleDayFactorHandler");

            ct.TranslateLabel(this.LabelIndex, "FormDay");
            ct.TranslateLabel(this.LabelFactor, "FormFactor");

            ct.TranslateButton(this.ButtonSave, "ButtonSave");
            ct.TranslateButton(this.ButtonCancel, "ButtonCancel");
            ct.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Augments the form.
        /// </summary>
        /// <param name="dayFactor">The day factor.</param>
        private void AugmentForm(DayFactor dayFactor)
        {
            this.NumericUpDownDay.Value = dayFactor.Index;
            this.TextBoxFactor.Text = $"{dayFactor.Factor}";
        }

        /// <summary>
        /// Saves this instance if valid.
        /// Returns true if valid, false otherwise.
        /// </summary>
        /// <returns>
        /// true if valid, false otherwise
        /// </returns>
        private bool Save()
        {
            // The day factor is written to only after validation succeeds. If validation fails,
            // the instance is left unchanged and the collected messages are shown together.
            string errorMessage = string.Empty;
            bool valid = true;

            if (this.IsValid(ref errorMessage))
            {
                // After the IsValid check, the day is at least 1.
                this.DayFactor.Index = this.NumericUpDownDay.Value;
                this.DayFactor.Factor = Convert.ToDecimal(this.TextBoxFactor.Text);

                // In add mode, the object is marked as loaded but not stored and not changed. In
                // edit mode, it is flagged as changed, so the caller can tell the two cases apart.
                this.DayFactor.IsLoaded = true;
                if (this._editMode == EditMode.Add)
                {
                    this.DayFactor.IsStored = false;
                    this.DayFactor.HasChanged = false;
                }
                else if (this._editMode == EditMode.Edit)
                {
                    this.DayFactor.HasChanged = true;
                }
            }
            else
            {
                valid = false;
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage.ToString());
            }

            return valid;
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>True</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValid(ref string errorMessage)
        {
            bool returnvalue = true;
            var validationMessageSb = new StringBuilder();

            decimal factor;
            bool factorParsed = decimal.TryParse(this.TextBoxFactor.Text, out factor);

            // Day numbers start at 1, so zero and negative values are rejected.
            if (this.NumericUpDownDay.Value <= 0)
            {
                validationMessageSb.AppendLine(
                    this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessageInvalidDay"));

                returnvalue = false;
            }

            // Unparsable and negative factors are rejected here. A factor of zero passes.
            if (!factorParsed || factor < 0M)
            {
                validationMessageSb.AppendLine(
                    this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessageInvalidFactor"));

                returnvalue = false;
            }

            // Each failed check adds one line, so the message can list both errors at once.
            errorMessage = validationMessageSb.ToString();

            return returnvalue;
        }

        #endregion MethodManagement

        #region Event Handlers

        /// <summary>
        /// Handles the Click event of the ButtonSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved is set before Close, so the Closing handler does not ask again.
                if (this.Save())
                {
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Click event of the ButtonCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Executed event of the CommandApply control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply keeps the window open. Setting Saved still stops the question on closing.
                if (this.Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #region WindowHandling

        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Closed event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Closing event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only if saving is possible, the user has enabled the
                // prompt, and nothing has been saved yet through Save or Apply.
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && this.Saved == false)
                {
                    if (this.DayFactor == null || (this.DayFactor != null && !this.IsReadOnly))
                    {
                        var answear = PopupControls.YesNoCancelDialogue(
                            this,
                            this._dataCollection.Configuration,
                            this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "QuestionCloseAndSave"),
                            this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "HeadlineCloseAndSave"));
                        // Yes saves and closes, or stays open if validation fails. No closes
                        // without saving. Cancel keeps the window open.
                        if (answear == MessageBoxResult.Yes)
                        {
                            if (this.Save())
                            {
                                this.Saved = true;
                            }
                            else
                            {
                                // Cancelling the close keeps the window open, so the user can
                                // correct the input shown in the validation popup.
                                e.Cancel = true;
                            }
                        }
                        else if (answear == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion WindowHandling

        #endregion Event Handlers
    }
}
