/*
 * Implements a WPF dialog that creates a new transport type or edits an existing one through a
 * single name field. Both constructors run Initialize, which builds the XAML controls, translates
 * their captions and wires the Save, Apply and Cancel commands with their keyboard shortcuts; the
 * edit constructor also fills the name box from the given record. Saving validates the name,
 * copies the form into the current record, registers it in the shared DataCollection and enqueues
 * it into Storables, then writes a created or edited history entry. The closing handler can ask
 * whether to save unsaved changes, and Copy duplicates a record through the same store path.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für TransportTypeHandler.xaml
    /// </summary>
    public partial class TransportTypeHandler : Window
    {
        #region MemberVariables

        private DataCollection _dataCollection;
        private TransportType _currentTransportType;
        /// <summary>
        /// Chooses the branch in Save(): Create adds the record to the transport type collection,
        /// View only flags it as changed.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set after a successful save or apply; Window_Closing reads it through Saved to skip the
        /// save question.
        /// </summary>
        private bool _saved;

        #endregion

        #region Properties

        /// <summary>
        /// After a create-mode save this is the newly stored record, so the caller can pick it up
        /// from here.
        /// </summary>
        public TransportType CurrentTransportType
        {
            get { return _currentTransportType; }
        }

        public bool Saved
        {
            get { return _saved; }
        }

        #endregion

        #region CommandBindings
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();//After pressing Ctrl + S, user may leaf without pressing 'Save'

        #endregion

        #region Constructor
        /// <summary>
        /// Initialize has to run first because InitializeComponent creates ApplyButton; disabling
        /// it makes CanApply report false, so Ctrl+S does nothing in create mode.
        /// </summary>
        public TransportTypeHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _currentTransportType = new TransportType();
            _editMode = EditMode.Create;
            ApplyButton.IsEnabled = false; //On creation, no need to hit apply, simply save.
        }

        /// <summary>
        /// Keeps the passed reference rather than a clone, so saving writes the form values
        /// straight into the caller's object.
        /// </summary>
        public TransportTypeHandler(DataCollection dataCollection, TransportType selectedTransportType)
        {
            Initialize(dataCollection);
            _currentTransportType = selectedTransportType;
            _editMode = EditMode.View;
            RenderPropertiesContainerControl(selectedTransportType);
        }

        public void HandleCommandBindings()
        {
            #region Save

            // Save is executable only while IsReadOnly is false, which is its default until
            // EnableReadOnlyForm is called.
            CommandBinding cmBnd_Save = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(cmBnd_Save);
            ButtonSave.Command = CommandSave;
            #endregion

            #region Cancel

            CommandBinding cmBnd_Cancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cmBnd_Cancel);
            ButtonCancel.Command = CommandCancel;
            #endregion

            #region Apply

            CommandBinding cmBnd_Apply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cmBnd_Apply);
            ApplyButton.Command = CommandApply;
            #endregion

            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors the Apply button's enabled state, so anything that disables the button also
        /// disables the Ctrl+S gesture.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// InitializeComponent must come before translation and command binding, because both touch
        /// named controls that it creates.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
        }
        #endregion

        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// The notice is shown only when the form is read-only and a non-empty message is given; in
        /// every other case it is hidden. Save and Apply get the opposite of isReadOnly, and
        /// because Window_Closing checks ButtonSave.IsEnabled, a read-only form also never asks to
        /// save on closing.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Hidden;

            TextBoxName.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleTransportTypeHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Clones the original into a fresh instance, stamps the current user as creator and last
        /// modifier, stores it as a new record and logs a duplicated-history entry. A null original
        /// returns null and stores nothing. Neither the form nor the dialog's current record is
        /// touched.
        /// </summary>
        public TransportType Copy(TransportType originalTransportType)
        {
            TransportType copiedTransportType = null;

            if (originalTransportType != null)
            {
                copiedTransportType = new TransportType();
                originalTransportType.Clone(ref copiedTransportType);

                copiedTransportType.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copiedTransportType.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                Save(copiedTransportType);

                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.TransportType, originalTransportType, copiedTransportType);
            }

            return copiedTransportType;
            }

        #region Auxiliary Methods

        private void RenderPropertiesContainerControl(TransportType transportType)
        {
            TextBoxName.Text = transportType.Name;
        }

        /// <summary>
        /// The only rule is a non-empty name; a name of spaces passes, since IsNullOrEmpty does not
        /// trim. Each failure adds one line to the message, which stays empty when the input is
        /// valid.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Copies the form into the current record, then stores it according to the edit mode; with
        /// any mode other than Create or View the name is written but nothing is stored or logged.
        /// </summary>
        private void Save()
        {
            AugmentProductionTypeByForm(ref _currentTransportType);

            if (_editMode == EditMode.Create)
            {
                Save(_currentTransportType);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.TransportType, _currentTransportType);
            }
            else if (_editMode == EditMode.View)
            {
                Save(_currentTransportType, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.TransportType, _currentTransportType);
            }
        }

        /// <summary>
        /// New records are marked not yet stored and added to the transport type collection;
        /// updates are only flagged HasChanged. Both paths mark the record loaded and enqueue it
        /// into Storables, so every save or apply enqueues it once more.
        /// </summary>
        private void Save(TransportType transportTypeToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                transportTypeToSave.HasChanged = true;
            }
            else 
            {
                transportTypeToSave.IsStored = false;
                _dataCollection.TransportTypeCollection.Add(transportTypeToSave);
            }

            transportTypeToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(transportTypeToSave);
        }

        /// <summary>
        /// The creator hash is set only in Create mode, so editing keeps the original creator while
        /// the last-modifier hash is refreshed on each save.
        /// </summary>
        private void AugmentProductionTypeByForm(ref TransportType transportTypeToAugment)
        {
            transportTypeToAugment.Name = TextBoxName.Text;

            if (_editMode == EditMode.Create)
            {
                transportTypeToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            transportTypeToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// An exception during save is logged and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Set before Close so that Window_Closing sees Saved as true and does not ask
                    // again.
                    _saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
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
        /// Same flow as Save but the window stays open. Once this succeeds, Saved stays true, so
        /// closing later does not ask about further edits.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Ends the splash screen shown while the dialog was opening and brings the dialog to the
        /// front.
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
        /// Hands focus back to the owning window after the dialog closes.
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only when saving is possible, the current user's setting (read from the
                // static DataCollection.CurrentInstance) requests it, and nothing has been saved
                // in this dialog yet.
                if (ButtonSave.IsEnabled && 
                    DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && 
                    !Saved)
                {
                    // Yes validates and saves, but invalid input shows the errors and cancels the
                    // close so the user can correct them; Cancel keeps the window open; No closes
                    // without saving.
                    MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if (messageBoxResult == MessageBoxResult.Cancel)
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
        #endregion
    }
}
