/*
 * A WPF window that creates or edits one Serial of an article, copying the form back into that
 * Serial only after validation passes. Both constructors run Initialize first, which translates
 * the window, binds the commands, fills the storage place list, sets up the tabs and applies the
 * user's rights. The first constructor then builds a fresh unstored Serial; the second loads an
 * existing Serial into the controls and into its history, delivery-status and price tabs. Save
 * checks the form, then writes the serial number, comment, broken flag and storage place. It is
 * shared by the Save command (which then closes), the Apply command (which keeps the window open)
 * and the prompt shown while closing. A chosen or removed process is written into Serial at once,
 * without Save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class ArticleSellingSerialHandler : Window
    {
        #region fields

        /// <summary>
        /// Assigned in Initialize before any translation or rights check reads it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Only the summary constructor sets this to true; for an existing serial it keeps its
        /// default of false.
        /// </summary>
        private bool _isNew;
        /// <summary>
        /// Kept in step with Serial.Process; the edit and remove commands are enabled only while it
        /// holds a value.
        /// </summary>
        private Process? _linkedProcess;
        /// <summary>
        /// Passed to the serial number validation as the article the number belongs to.
        /// </summary>
        private ArticleSummary? _summary;

        /// <summary>
        /// Each window gets its own command instances; HandleCommandBindings binds them to
        /// handlers, buttons and key gestures.
        /// </summary>
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion fields

        #region contructor

        /// <summary>
        /// Opens the form for a new serial of the given article.
        /// </summary>
        public ArticleSellingSerialHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            Initialize(dataCollection);

            _isNew = true;
            _summary = summary;

            // Preselects the article's default storage place, so a new serial gets that place
            // unless the user picks another.
            if (_summary is not null && _summary.DefaultWarehouseStoragePlace is not null)
            {
                ComboBoxWarehouseStoragePlaces.SelectedItem = summary.DefaultWarehouseStoragePlace;
            }

            // Loaded but not stored and unchanged, which marks the Serial as new for whatever code
            // persists it later.
            Serial = new Serial
            {
                IsLoaded = true,
                IsStored = false,
                HasChanged = false
            };
            // With Apply disabled, CanApply is false, so Ctrl+S does nothing and Window_Closing
            // never shows its save prompt for a new serial.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Opens the form for an existing serial; _isNew stays false, so Save flags the Serial as
        /// changed if it is stored.
        /// </summary>
        public ArticleSellingSerialHandler(DataCollection dataCollection, Serial serial)
        {
            Initialize(dataCollection);

            Serial = serial;
            // The summary comes from the serial itself so validation checks numbers against its
            // own article.
            _summary = Serial.Summary;

            AugmentForm(serial);

            // The history tab is keyed by the serial's hashcode and told it belongs to a serial.
            HistoryTabUserControl.OwnerHashcode = serial.Hashcode;
            HistoryTabUserControl.ParticipatorType = HistoryParticipatorType.Serial;
            HistoryTabUserControl.IsHistoryEnableable = true;

            // The delivery-status tab is filled from a helper loaded for this serial.
            SerialDeliveryStatusHelperTabUserControl.AugmentForm(SerialDeliveryStatusHelper.LoadHelperForSerial(dataCollection.Configuration, dataCollection.Client, serial));
        }

        #endregion contructor

        #region properties

        /// <summary>
        /// Becomes true after a successful Save through the Save command, the Apply command or the
        /// closing prompt.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Never null once either constructor has finished; Save and the process commands rely on
        /// that.
        /// </summary>
        public Serial? Serial { get; private set; }

        #endregion properties

        #region methods

        /// <summary>
        /// InitializeComponent must come first because every later step touches named controls, and
        /// _dataCollection must be set before Translate reads it.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            Translate();
            HandleCommandBindings();
            InitializeData();

            HistoryTabUserControl.Initialize(this, _dataCollection);
            SerialDeliveryStatusHelperTabUserControl.Initialize(this, _dataCollection, Di.Get<Models.ITabManager>());
            SerialPriceInfoUserControl.Initialze(this, _dataCollection);

            // Without the ARTICLE CHANGE_STOCK right, the serial, storage place, comment and save
            // buttons are disabled.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CHANGE_STOCK"))
            {
                EnableReadOnlyForm(true);
            }

            // The price tab is shown only when the user may read both selling and purchasing
            // prices.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "READ_SELLING_PRICES") ||
                !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "READ_PURCHASING_PRICES"))
            {
                TabItemSerialPriceInfo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Copies an existing serial into the controls; billed, delivered and the two quantities
        /// are shown here but Save does not write them back.
        /// </summary>
        private void AugmentForm(Serial serial)
        {
            SerialPriceInfoUserControl.AugmentForm(serial);

            TextBoxSerial.Text = serial.SerialNumber;
            // The storage place is looked up by the serial's stored hashcode so the combo box
            // selects the matching item.
            ComboBoxWarehouseStoragePlaces.SelectedItem = _dataCollection.WarehouseStoragePlaces[serial.WarehouseStoragePlaceHashcode];
            TextBoxComment.Text = serial.Comment;
            CheckboxIsBroken.IsChecked = serial.IsBroken;
            CheckboxIsBilled.IsChecked = serial.IsBilled;
            CheckboxIsDelivered.IsChecked = serial.IsDelivered;
            TextBoxOfferedQuantity.Text = serial.OfferedQuantity.ToString();
            TextBoxReservedQuantity.Text = serial.ReservedQuantity.ToString();

            // Cleared first so a serial without a process leaves the edit and remove commands
            // disabled.
            _linkedProcess = null;

            if (serial.Process is not null)
            {
                _linkedProcess = serial.Process;
                TextBoxProcess.Text = serial.Process.ToString();
            }
        }

        private void InitializeData()
        {
            ComboBoxWarehouseStoragePlaces.ItemsSource = _dataCollection.GetOrderedWarehouseStoragePlaces();
        }

        private void Translate()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleSerialHandler");

            LabelSerial.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSerial");
            LabelComment.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormArticleComment");
            LabelProcess.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcess");
            LabelIsBroken.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsBroken");
            LabelWarehouseStoragePlace.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormWarehouseStoragePlace");

            TabItemGeneral.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemGeneral");
            TabItemHistory.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemHistory");
            TabItemSerialDeliveryStatusHelper.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemSerialDeliveryStatusHelper");
            TabItemSerialPriceInfo.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemSerialPriceInfo");

            LabelIsBilled.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsBilled");
            LabelIsDelivered.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsDelivered");
            LabelOfferedQuantity.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormOfferedQuantity");
            LabelReservedQuantity.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReservedQuantity");

            ButtonSaveSmall.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancelSmall.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            ApplyButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
        }

        /// <summary>
        /// Save and Apply share the CanChangeStock rule; Cancel has no can-execute handler and so
        /// stays available.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandSelectProcess = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CanSelectProcess);
            CommandBindings.Add(commandSelectProcess);
            ButtonChooseProcess.Command = CommandSelectProcess;

            CommandBinding commandEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            CommandBindings.Add(commandEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;

            CommandBinding commandRemoveProcess = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
            CommandBindings.Add(commandRemoveProcess);
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            CommandBinding commandSave = new CommandBinding(CommandSave, ButtonSave_Click, CanChangeStock);
            CommandBindings.Add(commandSave);
            ButtonSaveSmall.Command = CommandSave;

            CommandBinding commandCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandCancel);
            ButtonCancelSmall.Command = CommandCancel;

            CommandBinding commandApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply needs both the enabled button and the stock right, so disabling ApplyButton is
        /// enough to block Ctrl+S.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CHANGE_STOCK");
        }

        private void CanChangeStock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CHANGE_STOCK");
        }

        private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs a linked process and the PROCESS EDIT right.
            e.CanExecute = _linkedProcess is not null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Removing a link checks no right, only that a process is linked.
        /// </summary>
        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _linkedProcess is not null;
        }

        /// <summary>
        /// Only the serial, storage place and comment inputs and the two save buttons are toggled;
        /// the checkboxes and process buttons are left as they are.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadonly)
        {
            TextBoxSerial.IsEnabled = !isReadonly;
            ComboBoxWarehouseStoragePlaces.IsEnabled = !isReadonly;
            TextBoxComment.IsEnabled = !isReadonly;

            ButtonSaveSmall.IsEnabled = !isReadonly;
            ApplyButton.IsEnabled = !isReadonly;
        }

        /// <summary>
        /// The window closes only when Save returns true; after a validation failure it stays open
        /// with the error popup shown.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns true only when FormIsValid passes; otherwise it shows the collected messages and
        /// leaves Serial untouched.
        /// </summary>
        private bool Save()
        {
            bool saved = false;

            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                // An existing stored serial is flagged as changed; a new one keeps IsStored false
                // from its constructor.
                if (!_isNew && Serial!.IsStored)
                {
                    Serial.IsLoaded = true;
                    Serial.IsStored = true;
                    Serial.HasChanged = true;
                }

                Serial!.SerialNumber = TextBoxSerial.Text;
                Serial.Comment = TextBoxComment.Text;
                // The checkbox value is read with .Value, so it must not be in its undetermined
                // state here.
                Serial.IsBroken = CheckboxIsBroken.IsChecked.Value;

                WarehouseStoragePlace? warehouseStoragePlace = ComboBoxWarehouseStoragePlaces.SelectedItem;

                // With no selection the Serial keeps its previous storage place; with one, both
                // the hashcode and the object are set so they match.
                if (warehouseStoragePlace is not null)
                {
                    Serial.WarehouseStoragePlaceHashcode = warehouseStoragePlace.Hashcode;
                    Serial.WarehouseStoragePlace = warehouseStoragePlace;
                }

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saved;
        }

        /// <summary>
        /// An empty number adds the invalid-serial message and skips the duplicate check; a
        /// non-empty one is checked against the article's other serials, passing this Serial so it
        /// is not counted against itself.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool valid = true;

            StringBuilder errorMessageBuilder = new StringBuilder(errorMessage);

            if (string.IsNullOrEmpty(TextBoxSerial.Text))
            {
                valid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSerial"));
            }
            else if (!ArticleController.ValidateArticleSerialNumber(_dataCollection, TextBoxSerial.Text, _summary, null, null, Serial))
            {
                valid = false;
                errorMessageBuilder.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSerialNumberAlreadyExists"));
            }

            errorMessage = errorMessageBuilder.ToString();

            return valid;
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
        /// Same validation and write-back as saving, but the window stays open so the user can keep
        /// editing.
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
        /// Opens the process chooser with its filter grid hidden, limited to confirmations that are
        /// not letter processes and not archived.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Models.IProcessChooseHandler handler = Di.Get<Models.IProcessChooseHandler>();

                handler.FilterGridProperty.Visibility = Visibility.Collapsed;
                handler.LambdaFilter += p => p.ProcessType != ProcessType.LetterProcess && p.ProcessVariation == ProcessVariation.Confirmation && !p.IsArchived;
                handler.Filter();

                handler.Owner = this;
                handler.ShowDialog();

                // Only a confirmed choice changes the link; a confirmed empty choice clears it and
                // the text box.
                if (handler.Saved)
                {
                    _linkedProcess = handler.SelectedItem;

                    if (_linkedProcess is not null)
                    {
                        TextBoxProcess.Text = _linkedProcess.ToString();
                        Serial!.Process = _linkedProcess;
                    }
                    else
                    {
                        TextBoxProcess.Text = string.Empty;
                        Serial!.Process = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Guarded again because the command can also be raised while no process is linked.
                if (_linkedProcess is not null)
                {
                    var projectTimeControlHandler = Di.Get<Models.IProcessHandlerManager>();
                    projectTimeControlHandler.OpenProcess(this, _dataCollection, _linkedProcess);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The link is cleared only after the user confirms with OK; the process itself is
                // not deleted.
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessLink")) == MessageBoxResult.OK)
                {
                    _linkedProcess = null;
                    Serial!.Process = null;

                    TextBoxProcess.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion methods

        #region events

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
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
        /// Returns focus to the owning window after this one closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner is not null)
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
        /// Asks to save only when both Save and Apply can run, the user's preference read from
        /// DataCollection.CurrentInstance is on, nothing was saved yet, and the serial is not
        /// archived; a new or read-only form is closed without asking.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (Saved == false && (Serial == null || (Serial is not null && !Serial.IsArchived)))
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                        // Yes saves and closes, or cancels the close if validation fails; No
                        // closes without saving; Cancel keeps the window open.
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
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion events
    }
}
