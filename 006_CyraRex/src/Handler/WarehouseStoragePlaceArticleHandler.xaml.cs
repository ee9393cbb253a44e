/*
 * Provides a WPF dialog that creates or edits the record placing an article in a warehouse storage
 * place, with its client, amount, broken flag and an optional linked process. One constructor
 * builds a new record from an article summary, and the other edits an existing record with the
 * storage place locked. Both first call Initialize, which loads the controls, the client list,
 * translations and command bindings. Save validates the form, moves serials when the linked
 * process changed, then copies the form values into the record. Save closes the window, Apply
 * keeps it open, and closing may prompt; the outcome is exposed through Saved and
 * WarehouseStoragePlaceArticle.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.ComponentModel;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für WarehouseStoragePlaceArticleHandler.xaml
    /// </summary>
    public partial class WarehouseStoragePlaceArticleHandler : Window
    {
        /// <summary>
        /// Supplies clients, processes, configuration, translations and the current user to every
        /// method here.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes true only after a successful Save from the save command, apply or the closing
        /// prompt. Once true, Window_Closing no longer asks about saving.
        /// </summary>
        private bool _saved = false;
        private WarehouseStoragePlaceArticle _warehouseStoragePlaceArticle;
        /// <summary>
        /// The currently chosen process, or null when there is none. The edit and remove commands
        /// are enabled only while it is set.
        /// </summary>
        private Process _linkedProcess;
        /// <summary>
        /// Stays null for new records and for records without a ProcessHashcode, so choosing a
        /// first process moves serials that have no process yet.
        /// </summary>
        private Process _oldProcess;
        private ControlTranslator _controlTranslator;

        #region properties

        public bool Saved
        {
            get { return _saved; }
        }

        public WarehouseStoragePlaceArticle WarehouseStoragePlaceArticle
        {
            get { return _warehouseStoragePlaceArticle; }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Instance fields that HandleCommandBindings binds to handlers and assigns to the buttons
        /// and key gestures.
        /// </summary>
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region constructors
        /// <summary>
        /// Builds a new record marked loaded, unchanged and not yet stored. Because IsStored is
        /// false, Save later also stamps CreatedByHashcode.
        /// </summary>
        public WarehouseStoragePlaceArticleHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            Initialize(dataCollection);
            _warehouseStoragePlaceArticle = new WarehouseStoragePlaceArticle();
            _warehouseStoragePlaceArticle.ArticleSummary = summary;
            _warehouseStoragePlaceArticle.IsLoaded = true;
            _warehouseStoragePlaceArticle.HasChanged = false;
            _warehouseStoragePlaceArticle.IsStored = false;

            // CanApply returns ApplyButton.IsEnabled, so disabling the button here also blocks the
            // Ctrl+S gesture bound to CommandApply.
            ApplyButton.IsEnabled = false;
            // The storage place is preselected only when the summary names a default place;
            // otherwise the combo box stays empty until the user picks one.
            if (summary != null && summary.DefaultWarehouseStoragePlace != null)
                ArticleHandlerWarehouseStoragePlaceUserControl.ComboBoxWarehouseStoragePlace.SelectedItem = summary.DefaultWarehouseStoragePlace;
            // The record was just created, so the client and amount shown are its initial values.
            ComboBoxClient.SelectedItem = _warehouseStoragePlaceArticle.Client;
            NumericUpDownAmount.FloatValue = (float)_warehouseStoragePlaceArticle.Amount;
            // EnableFloat follows the article summary. Without a summary, decimals stay disabled.
            NumericUpDownAmount.EnableFloat = summary != null && summary.CanUseDecimalQuantities();
        }

        /// <summary>
        /// Edits an existing record, which is marked stored and changed, and requires a non-null
        /// ArticleSummary, which is dereferenced below. The place control is initialized again with
        /// the article's own type, replacing the SELLING type set in Initialize, and its place
        /// selection is locked.
        /// </summary>
        public WarehouseStoragePlaceArticleHandler(DataCollection dataCollection, WarehouseStoragePlaceArticle warehouseStoragePlaceArticle)
        {
            Initialize(dataCollection);
            _warehouseStoragePlaceArticle = warehouseStoragePlaceArticle;
            _warehouseStoragePlaceArticle.IsLoaded = true;
            _warehouseStoragePlaceArticle.HasChanged = true;
            _warehouseStoragePlaceArticle.IsStored = true;
            ArticleHandlerWarehouseStoragePlaceUserControl.Initialize(this, _dataCollection, warehouseStoragePlaceArticle.ArticleSummary.ArticleType, true);
            ArticleHandlerWarehouseStoragePlaceUserControl.ComboBoxWarehouseStoragePlace.IsEnabled = false;
            ArticleHandlerWarehouseStoragePlaceUserControl.ButtonNewWarehouseStoragePlace.IsEnabled = false;
            ArticleHandlerWarehouseStoragePlaceUserControl.IsBrokenGrid.Visibility = Visibility.Visible;

            // The place is selected only if it is among the combo box items. If it is not, the
            // combo box stays empty, and FormIsValid reports an invalid storage place on save.
            if (warehouseStoragePlaceArticle.WarehouseStoragePlace != null && ArticleHandlerWarehouseStoragePlaceUserControl.ComboBoxWarehouseStoragePlace.ItemsSource.OfType<WarehouseStoragePlace>().Contains(warehouseStoragePlaceArticle.WarehouseStoragePlace))
                ArticleHandlerWarehouseStoragePlaceUserControl.ComboBoxWarehouseStoragePlace.SelectedItem = warehouseStoragePlaceArticle.WarehouseStoragePlace;
            ArticleHandlerWarehouseStoragePlaceUserControl.CheckBoxIsBroken.IsChecked = warehouseStoragePlaceArticle.IsBroken;
            
            ComboBoxClient.SelectedItem = _warehouseStoragePlaceArticle.Client;
            NumericUpDownAmount.FloatValue = (float)warehouseStoragePlaceArticle.Amount;
            NumericUpDownAmount.EnableFloat = warehouseStoragePlaceArticle.ArticleSummary.CanUseDecimalQuantities();

            // The process is looked up by hashcode. If the lookup returns null, _linkedProcess
            // stays null and the text box stays empty.
            if (_warehouseStoragePlaceArticle.ProcessHashcode != null)
            {
                _linkedProcess = _dataCollection.GetProcess(_warehouseStoragePlaceArticle.ProcessHashcode);
                // This keeps the process linked at the last save (initially at opening) as a baseline.
                // ChangeProcessForSerials compares it with _linkedProcess to decide whether
                // serials must move.
                _oldProcess = _dataCollection.GetProcess(_warehouseStoragePlaceArticle.ProcessHashcode);
                if (_linkedProcess != null)
                    TextBoxProcess.Text = _linkedProcess.ToString();
            }
        }

        /// <summary>
        /// Save and Cancel have no CanExecute handler, so they are always executable. The gestures
        /// are Ctrl+S for apply, Ctrl+Enter for save and Escape for cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding binding = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CanSelectProcess);
            CommandBindings.Add(binding);
            ButtonChooseProcess.Command = CommandSelectProcess;

            binding = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            CommandBindings.Add(binding);
            ButtonEditProcess.Command = CommandEditProcess;

            binding = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
            CommandBindings.Add(binding);
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            binding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(binding);
            ButtonSave.Command = CommandSave;

            binding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(binding);
            ButtonCancel.Command = CommandCancel;

            binding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(binding);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Selecting a process needs the PROCESS READ right. The button's IsEnabled is set
            // directly as well.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
            ButtonChooseProcess.IsEnabled = e.CanExecute;
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs both a linked process and the PROCESS EDIT right.
            e.CanExecute = _linkedProcess != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            ButtonEditProcess.IsEnabled = e.CanExecute;
        }

        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Removing needs only a linked process; no user right is checked.
            e.CanExecute = _linkedProcess != null;
            ButtonRemoveProcess.IsEnabled = e.CanExecute;
        }

        /// <summary>
        /// InitializeComponent must run first so the named controls exist before they are
        /// configured. Culture is initialized before the translator translates the controls, and
        /// the bindings are added last.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            // Starts with the SELLING article type; the edit constructor initializes the control
            // again with the record's own type.
            ArticleHandlerWarehouseStoragePlaceUserControl.Initialize(this, _dataCollection, ArticleType.GetType("SELLING", false), true);
            ArticleHandlerWarehouseStoragePlaceUserControl.IsBrokenGrid.Visibility = Visibility.Visible;

            ComboBoxClient.ItemsSource = dataCollection.Clients;
            ComboBoxClient.Items.Refresh();

            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();

            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            // Each string is a translation key passed to the control translator, not the text that
            // is displayed.
            _controlTranslator.TranslateWindow(this, "TitleWarehouseStoragePlace");
            _controlTranslator.TranslateLabel(LabelClient, "FormClient");
            _controlTranslator.TranslateLabel(LabelAmount, "FormAmount");
            _controlTranslator.TranslateLabel(LabelProcess, "FormProcess");
            
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #endregion

        /// <summary>
        /// Collects every error instead of stopping at the first one. For example, with no storage
        /// place and an amount of -1, the message has two translated lines and the method returns
        /// false.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool retval = true;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            if (ArticleHandlerWarehouseStoragePlaceUserControl.ComboBoxWarehouseStoragePlace.SelectedItem == null)
            {
                retval = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWarehouseStoragePlace"));
            }

            // The negative check reads NumValue, while Save and ChangeProcessForSerials read
            // FloatValue.
            if (NumericUpDownAmount.NumValue < 0)
            {
                retval = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidAmount"));
            }

            errorMessage = stringBuilder.ToString();

            return retval;
        }

        #region button - handler

        /// <summary>
        /// Closes only when Save succeeds. A validation failure leaves the window open with the
        /// popup that Save has shown, and an exception is logged without closing.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns false after showing the validation errors, leaving the record untouched. On
        /// success it writes the form values into the in-memory record.
        /// </summary>
        private bool Save()
        {
            bool retval = false;

            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                // Runs before the storage place is copied from the combo box, so serials are
                // matched against the place the record held before this save.
                ChangeProcessForSerials();
                _warehouseStoragePlaceArticle.WarehouseStoragePlace = ArticleHandlerWarehouseStoragePlaceUserControl.ComboBoxWarehouseStoragePlace.SelectedItem;
                _warehouseStoragePlaceArticle.Client = (Client)ComboBoxClient.SelectedItem;
                // The float from the control is cast to decimal. When decimals are disabled,
                // EnableFloat is false on the control.
                _warehouseStoragePlaceArticle.Amount = (decimal)NumericUpDownAmount.FloatValue;
                _warehouseStoragePlaceArticle.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _warehouseStoragePlaceArticle.IsBroken = ArticleHandlerWarehouseStoragePlaceUserControl.CheckBoxIsBroken.IsChecked.Value;
                // The creator is stamped only on records not yet stored, which are the ones from
                // the summary constructor.
                if (!_warehouseStoragePlaceArticle.IsStored)
                    _warehouseStoragePlaceArticle.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                retval = true;
            }
            else
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);

            return retval;
        }

        /// <summary>
        /// Moves serials from the baseline process to the new one. For example, with an amount of 3
        /// and five serials on the record's place still linked to _oldProcess, the first three in
        /// list order get _linkedProcess. Each one is marked changed and passed to
        /// StoringProcessor.HandleStorable. An amount of 2.7 becomes 3 through Convert.ToInt32,
        /// which rounds to the nearest integer.
        /// </summary>
        private void ChangeProcessForSerials()
        {
            if (_warehouseStoragePlaceArticle.ArticleSummary != null && _warehouseStoragePlaceArticle.ArticleSummary.Serials != null)
            {
                // When the process is unchanged, including when both are null, no serial is
                // touched.
                if (_oldProcess != _linkedProcess)
                {
                    // The matching serials are materialized into a list before Take counts off the
                    // amount, so the loop works on a snapshot while each serial's Process is
                    // reassigned.
                    foreach (Serial serial in _warehouseStoragePlaceArticle.ArticleSummary.Serials
                                                                .Where(s => s.WarehouseStoragePlace == _warehouseStoragePlaceArticle.WarehouseStoragePlace && s.Process == _oldProcess)
                                                                .ToList()
                                                                .Take(Convert.ToInt32(NumericUpDownAmount.FloatValue)).ToList())
                    {
                        serial.Process = _linkedProcess;
                        serial.HasChanged = true;
                        StoringProcessor.HandleStorable(serial);
                    }
                    // Resetting the baseline keeps a second Apply from moving more serials for the
                    // same change.
                    _oldProcess = _linkedProcess;
                }
            }
        }

        /// <summary>
        /// Closing still raises Window_Closing, which may ask whether to save.
        /// </summary>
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
        /// Saves without closing. After a successful apply, _saved stays true, so a later close
        /// does not prompt even if the form was edited again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region process
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only processes that are not letter processes, have the Confirmation variation
                // and are not archived can be selected.
                Func<Process, bool> predicate = p =>
                {
                    return p.ProcessType != ProcessType.LetterProcess && p.ProcessVariation == ProcessVariation.Confirmation && !p.IsArchived;
                };

                // A chosen process is written to the record's Process and ProcessHashcode at once.
                // Moving the serials waits for the next Save.
                _linkedProcess = ProcessHandlerManager.Instance.SelectProcess(this, _dataCollection, predicate);
                if (_linkedProcess != null)
                {
                    TextBoxProcess.Text = _linkedProcess.ToString();
                    WarehouseStoragePlaceArticle.Process = _linkedProcess;
                    WarehouseStoragePlaceArticle.ProcessHashcode = _linkedProcess.Hashcode;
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
                if (_linkedProcess != null)
                {
                    // The three flags are passed to OpenProcess exactly as written.
                    ProcessHandlerManager.Instance.OpenProcess(this, _dataCollection, _linkedProcess, true, false, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After confirmation, the link is cleared on both the window and the record. _oldProcess
        /// is kept, so the next save moves the matching serials to a null process.
        /// </summary>
        private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessLink")) == MessageBoxResult.OK)
                {
                    _linkedProcess = null;
                    WarehouseStoragePlaceArticle.ProcessHashcode = null;
                    WarehouseStoragePlaceArticle.Process = null;
                    TextBoxProcess.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region windows relevant  

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen still showing and brings this window to the front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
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
                // Gives focus back to the owning window, if one is set.
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Prompts only when the save button is enabled, the user's ShowSaveQuestionOnClosing
        /// setting is on, and nothing has been saved yet. The user setting is read from
        /// DataCollection.CurrentInstance, not _dataCollection.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult res = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves, and a failed validation cancels the close so the user can correct
                    // the form. No closes without saving, and Cancel keeps the window open.
                    if (res == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (res == MessageBoxResult.Cancel)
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
