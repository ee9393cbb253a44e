/*
 * Edits one rental scale in a dialog window: its name, days offset, repeating flag and ordered
 * list of day factors. Both constructors run Initialize first; the edit constructor then fills the
 * form from an existing scale, while the new constructor starts from an empty scale for the
 * current configuration and client. Day factor commands change the working list _dayFactors,
 * collect dropped entries in _removedDayFactors, and re-sort the list through
 * RentalScale.ReOrderDayFactors before redrawing the grid. Save, Apply and a confirmed close all
 * go through Save(). It validates the form, copies it into RentalScale and hands the scale to
 * StoringProcessor, with _editMode deciding whether the scale is added as new or flagged as
 * changed.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class RentalScaleHandler : System.Windows.Window
    {
        #region Storage properties

        /// <summary>
        /// Becomes true after any successful save, whether from Save, Apply or the close prompt, so
        /// the caller can check it after the dialog returns.
        /// </summary>
        public bool Saved { get; private set; } = false;

        /// <summary>
        /// The scale being edited; form values are written back into it only when Save() passes
        /// validation.
        /// </summary>
        public RentalScale RentalScale { get; private set; }

        public RentalScale newRentalScale { get; set; }

        #endregion Storage properties

        #region Member variables

        /// <summary>
        /// Set by the constructor and switched to New by Copy; Save(RentalScale) uses it to choose
        /// between adding the scale to the collection and flagging a stored scale as changed.
        /// </summary>
        EditMode _editMode;

        DataCollection _dataCollection;

        /// <summary>
        /// Working list of the day factors shown in the grid; it is assigned to
        /// RentalScale.DayFactors only on a successful save.
        /// </summary>
        List<DayFactor> _dayFactors;

        /// <summary>
        /// Day factors that were deleted or replaced by defaults during editing, passed to
        /// RentalScale.RemovedDayFactors on save.
        /// </summary>
        List<DayFactor> _removedDayFactors;

        /// <summary>
        /// Set just before Close in ButtonSave_Click so that Window_Closing does not ask the save
        /// question again.
        /// </summary>
        bool _closingAfterSave;

        #endregion Member variables

        #region Command bindings

        /// <summary>
        /// Binds each routed command to its handler and button; Save and Apply can execute only
        /// while their buttons are enabled, so the keyboard shortcuts registered at the end follow
        /// the same read-only state as the buttons.
        /// </summary>
        private void HandleCommandBindings()
        {
            //buttons
            var commandButtonDefaultDayFactors = new CommandBinding(CommandDefaultDayFactors, CommandDefaultDayFactors_Executed);
            this.CommandBindings.Add(commandButtonDefaultDayFactors);
            ButtonDefaultDayFactors.Command = CommandDefaultDayFactors;

            var commandButtonNewDayFactor = new CommandBinding(CommandNewDayFactor, CommandNewDayFactor_Executed);
            this.CommandBindings.Add(commandButtonNewDayFactor);
            ButtonNewDayFactor.Command = CommandNewDayFactor;

            var commandButtonEditDayFactor = new CommandBinding(CommandEditDayFactor, CommandEditDayFactor_Executed);
            this.CommandBindings.Add(commandButtonEditDayFactor);
            ButtonEditDayFactor.Command = CommandEditDayFactor;

            var commandButtonDeleteDayFactor = new CommandBinding(CommandDeleteDayFactor, CommandDeleteDayFactor_Executed);
            this.CommandBindings.Add(commandButtonDeleteDayFactor);
            ButtonDeleteDayFactor.Command = CommandDeleteDayFactor;

            var commandButtonSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = ButtonSave.IsEnabled);
            this.CommandBindings.Add(commandButtonSave);
            ButtonSave.Command = CommandSave;

            var commandButtonCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandButtonCancel);
            ButtonCancel.Command = CommandCancel;

            var commandButtonApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandButtonApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Return saves and closes, and Escape closes
            // through the cancel path, which still passes through Window_Closing.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Ties Apply's availability to the button's state, so disabling ApplyButton also blocks
        /// the Ctrl+S gesture.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        public RoutedCommand CommandDefaultDayFactors = new RoutedCommand();

        public RoutedCommand CommandNewDayFactor = new RoutedCommand();

        public RoutedCommand CommandEditDayFactor = new RoutedCommand();

        public RoutedCommand CommandDeleteDayFactor = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Command bindings

        /// <summary>
        /// Starts from a fresh scale for the collection's configuration and client; Apply is
        /// disabled for a new scale, which also stops Ctrl+S through CanApply.
        /// </summary>
        public RentalScaleHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _editMode = EditMode.New;
            RentalScale = new RentalScale(dataCollection.Configuration, dataCollection.Client);

            ApplyButton.IsEnabled = false;
        }  

        /// <summary>
        /// AugmentForm has to run after Initialize because it fills controls and adds to the day
        /// factor list that Initialize creates.
        /// </summary>
        public RentalScaleHandler(DataCollection dataCollection, RentalScale rentalScale)
        {
            Initialize(dataCollection);
            
            _editMode = EditMode.Edit;
            RentalScale = rentalScale;
            AugmentForm(rentalScale);
        }

        #region Initialization

        /// <summary>
        /// Shared setup for both constructors; InitializeComponent must come first because
        /// translation, command binding and grid setup all use controls it creates.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            TranslateControls(dataCollection);
            HandleCommandBindings();
            InitializeDataGrid();

            _dayFactors = new List<DayFactor>();
            _removedDayFactors = new List<DayFactor>();
        }

        /// <summary>
        /// Sets the culture before translating the window and its controls; the days offset and
        /// repeating labels and inputs all share the one InfoRepeatingAndDaysOffset tooltip text.
        /// </summary>
        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateWindow(this, "RentalScaleHandler");

            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelDaysOffset, "FormDaysOffset");
            translator.TranslateLabel(LabelIsRepeating, "FormIsRepeating");
            var infoRepeatingAndDaysOffset = dataCollection.GetTranslation("InfoRepeatingAndDaysOffset");
            LabelDaysOffset.ToolTip = infoRepeatingAndDaysOffset;
            LabelIsRepeating.ToolTip = infoRepeatingAndDaysOffset;
            CheckBoxIsRepeating.ToolTip = infoRepeatingAndDaysOffset;
            NumericDaysOffset.ToolTip = infoRepeatingAndDaysOffset;

            translator.TranslateLabel(LabelDayFactors, "FormDayFactors");

            translator.TranslateButton(ButtonDefaultDayFactors, "ButtonDefaultDayFactors");
            translator.TranslateButton(ButtonNewDayFactor, "ButtonNew");
            translator.TranslateButton(ButtonEditDayFactor, "ButtonEdit");
            translator.TranslateButton(ButtonDeleteDayFactor, "ButtonDelete");

            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// The grid columns come from the configuration's DayFactorColumns rather than from fixed
        /// markup.
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DayFactorColumns);
        }
        #endregion Initialization

        #region Public methods

        public bool IsReadOnly { get; private set; }
        
        /// <summary>
        /// Locks or unlocks every input and button together. The notice strip appears only when
        /// locking with a non-empty message, and every other call hides it, so a caller that needs
        /// a notice without a message must show it afterwards, as AugmentForm does.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                LabelInfoNotice.ToolTip = readOnlyMessage;
                ImageInfoNotice.ToolTip = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            TextBoxName.IsReadOnly = isReadOnly;
            NumericDaysOffset.IsReadOnly = isReadOnly;
            CheckBoxIsRepeating.IsEnabled = !isReadOnly;
            DataGrid.IsReadOnly = isReadOnly;
            ButtonDefaultDayFactors.IsEnabled = !isReadOnly;
            ButtonNewDayFactor.IsEnabled = !isReadOnly;
            ButtonEditDayFactor.IsEnabled = !isReadOnly;
            ButtonDeleteDayFactor.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }
        /// <summary>
        /// Duplicates original into a new scale owned by the current user and stores it at once.
        /// The form switches to New mode so that Save(RentalScale) adds the copy to the collection,
        /// and a duplication history entry links the original to the copy. When original is null
        /// nothing changes and null is returned.
        /// </summary>
        public RentalScale Copy(RentalScale original)
        {
            RentalScale rentalScale = null;
            if (original != null)
            {
                rentalScale = new RentalScale(_dataCollection.Configuration, _dataCollection.Client);
                original.Clone(ref rentalScale);
                rentalScale.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                rentalScale.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                RentalScale = rentalScale;
                _editMode = EditMode.New;
                Save(RentalScale);
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.RentalScale, original, rentalScale);
            }
            return rentalScale;
        }

        #endregion Public methods

        #region Display

        /// <summary>
        /// Loads the scale into the form; the factors are sorted by Index so the grid shows them in
        /// order however the scale holds them.
        /// </summary>
        private void AugmentForm(RentalScale rentalScale)
        {
            TextBoxName.Text = rentalScale.Name;

            NumericDaysOffset.Value = rentalScale.DaysOffset;
            CheckBoxIsRepeating.IsChecked = rentalScale.IsRepeating;

            _dayFactors.AddRange(rentalScale.DayFactors);
            _dayFactors = _dayFactors.OrderBy(d => d.Index).ToList();
            RefreshDataGrid();

            // A scale already in use is locked except for its name and the save buttons; the
            // notice is made visible after SetNearlyReadOnly because EnableReadOnlyForm(true)
            // without a message hides it.
            if (rentalScale.CheckIsInUse())
            {
                SetNearlyReadOnly();
                GridInfoNotice.Visibility = Visibility.Visible;
                LabelInfoNotice.Content = _dataCollection.GetTranslation("InfoMessageRentalScaleAlreadyInUse");
                LabelInfoNotice.ToolTip = LabelInfoNotice.Content;
                ImageInfoNotice.ToolTip = LabelInfoNotice.Content;
            }
        }

        /// <summary>
        /// Locks the whole form first and then reopens only the name box, Save and Apply, so the
        /// name of an in-use scale can still be changed and stored.
        /// </summary>
        private void SetNearlyReadOnly()
        {
            EnableReadOnlyForm(true);
            TextBoxName.IsReadOnly = false;
            ButtonSave.IsEnabled = true;
            ApplyButton.IsEnabled = true;
        }

        /// <summary>
        /// Clearing ItemsSource first forces the grid to re-read the list, because a plain List
        /// raises no change notifications and assigning the same instance again would not redraw
        /// it.
        /// </summary>
        private void RefreshDataGrid()
        {
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = _dayFactors;
        }

        #endregion Display

        #region Event handling

        /// <summary>
        /// After the user confirms, the whole current list moves to the removed list and is
        /// replaced by the fallback factors from RentalScale, so the old entries are dropped on
        /// save.
        /// </summary>
        private void CommandDefaultDayFactors_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageResetDefaultValues"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageHeadlineResetDefaultValues"));
                if (result == MessageBoxResult.OK)
                {
                    _removedDayFactors.AddRange(_dayFactors);
                    _dayFactors = RentalScale.GetFallBackRentalDayFactors(_dataCollection.Configuration, _dataCollection.Client);
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and the dialog stays open, as in every event handler below.
                ex.Log();
            }
        }

        private void CommandNewDayFactor_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The second argument is the current count plus the days offset, for example three
                // factors with an offset of 2 give 5; the suggested factor is taken from the entry
                // with the highest Index, or is null when the list is empty.
                var dayFactorHandler = new DayFactorHandler(_dataCollection, _dayFactors.Count + NumericDaysOffset.Value, _dayFactors.OrderByDescending(d => d.Index).FirstOrDefault()?.Factor);
                dayFactorHandler.Owner = this;
                dayFactorHandler.ShowDialog();
                if (dayFactorHandler.Saved)
                {
                    _dayFactors.Add(dayFactorHandler.DayFactor);

                    // The new entry and the current offset are passed to ReOrderDayFactors so the
                    // list is re-sorted before the grid is redrawn.
                    RentalScale.ReOrderDayFactors(_dayFactors, dayFactorHandler.DayFactor, NumericDaysOffset.Value);
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditDayFactor_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    // Nothing is added to the list here; after a save the edited factor is passed
                    // to ReOrderDayFactors and the grid is redrawn.
                    var dayFactorHandler = new DayFactorHandler(_dataCollection, (DayFactor)DataGrid.SelectedItem);
                    dayFactorHandler.Owner = this;
                    dayFactorHandler.ShowDialog();
                    if (dayFactorHandler.Saved)
                    {
                        RentalScale.ReOrderDayFactors(_dayFactors, dayFactorHandler.DayFactor, NumericDaysOffset.Value);
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteDayFactor_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens without a selection or when the delete confirmation is not OK.
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.DayFactor.DisplayName) == MessageBoxResult.OK)
                {
                    // The deleted factor is kept in _removedDayFactors so the save can pass it on;
                    // ReOrderDayFactors then runs with no new entry to re-sort the remaining ones.
                    _removedDayFactors.Add((DayFactor)DataGrid.SelectedItem);
                    _dayFactors.Remove((DayFactor)DataGrid.SelectedItem);

                    RentalScale.ReOrderDayFactors(_dayFactors, null, NumericDaysOffset.Value);
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A double-click opens the editor only when the element under the mouse sits inside a
        /// DataGridRow, so clicks on headers or empty grid space do nothing; read-only forms ignore
        /// double-clicks entirely.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!IsReadOnly)
                {
                    var dependency = e.MouseDevice.DirectlyOver;
                    if (dependency != null && dependency is FrameworkElement)
                    {
                        var row = ((FrameworkElement)dependency).FindAncestor<System.Windows.Controls.DataGridRow>();
                        if (row != null)
                        {
                            CommandEditDayFactor.Execute(null, null);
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
        /// Closes only after a successful save; a failed validation leaves the window open with the
        /// error popup that Save() already showed.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    _closingAfterSave = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Works like Save but keeps the window open for further edits.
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
                ex.Log();
            }
        }

        /// <summary>
        /// Changing the offset re-sorts the existing factors against the new value and redraws the
        /// grid.
        /// </summary>
        private void NumericDaysOffset_ValueChanged(object sender, int e)
        {
            try
            {
                RentalScale.ReOrderDayFactors(_dayFactors, null, NumericDaysOffset.Value);
                RefreshDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Event handling

        #region Store

        /// <summary>
        /// Returns false and shows the collected validation messages when validation fails.
        /// Otherwise it copies the form into RentalScale, treating an unset repeating checkbox as
        /// false, and stores it.
        /// </summary>
        private bool Save()
        {
            var errorMessage = string.Empty;
            var isSuccess = true;

            if (IsValid(ref errorMessage))
            {
                RentalScale.Name = TextBoxName.Text;

                RentalScale.DaysOffset = NumericDaysOffset.Value;
                RentalScale.IsRepeating = CheckBoxIsRepeating.IsChecked.GetValueOrDefault();
                RentalScale.DayFactors = _dayFactors;
                RentalScale.RemovedDayFactors = _removedDayFactors;

                Save(RentalScale);
            }
            else
            {
                isSuccess = false;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }
            return isSuccess;
        }

        /// <summary>
        /// Sets the storage flags before StoringProcessor.HandleStorable: a new scale is marked
        /// unstored and unchanged and added to the collection, while an edited one is marked stored
        /// and changed.
        /// </summary>
        private void Save(RentalScale rentalScale)
        {
            rentalScale.IsLoaded = true;
            if (_editMode == EditMode.New)
            {
                rentalScale.IsStored = false;
                rentalScale.HasChanged = false;
                _dataCollection.RentalScales.Add(RentalScale);
            }
            else if (_editMode == EditMode.Edit)
            {
                rentalScale.IsStored = true;
                rentalScale.HasChanged = true;
            }

            StoringProcessor.HandleStorable(rentalScale);
        }

        /// <summary>
        /// Checks every rule instead of stopping at the first, so the message holds one line per
        /// failed rule; for example, an empty name and no day factors give two lines.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var isValid = true;
            var message = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }
            if (_dayFactors.Count == 0)
            {
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDays"));
                isValid = false;
            }
            errorMessage = message.ToString();

            return isValid;
        }

        #endregion Store

        #region Live cycle

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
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
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Yes saves and closes, or keeps the window open if validation fails; Cancel keeps it
        /// open; any other answer closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt runs only while Save is enabled, the window is not closing after Save,
                // the user asked for the question, and the name box is editable. A scale that is in
                // use still asks, because SetNearlyReadOnly turns Save back on and frees the name box.
                if (ButtonSave.IsEnabled
                       && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                       && !_closingAfterSave
                       && RentalScale != null && !TextBoxName.IsReadOnly)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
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
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Live Cycle
    }
}
