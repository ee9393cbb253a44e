/*
 * Drives a WPF dialog that creates a new Account or edits an existing one in a DataCollection. The
 * constructor picks the mode: creation starts from a blank Account, while edit fills the controls
 * from the selected account. Save, Apply (Ctrl+S) and the "save before closing?" answer Yes all
 * run IsValid and then Save(). Save() copies the form into _current, adds the account to Accounts
 * or flags it as changed, queues it on Storables and records history. Saved tells the caller
 * whether anything was stored, and Copy duplicates an account without using the form.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für AccountHandler.xaml
    /// </summary>
    public partial class AccountHandler : Window
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// The account the form works on. In edit mode it is the caller's own instance, so saving
        /// changes that object directly; Copy replaces it with the duplicate.
        /// </summary>
        private Account _current;
        public Account CurrentAccount
        {
            get { return _current; }
        }

        /// <summary>
        /// Save reads this to choose between adding to Accounts (Creation) and flagging HasChanged
        /// (Edit). RenderPropertiesContainerControl fills the controls only in Edit.
        /// </summary>
        private EditMode _editMode;

        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Set by every successful save, including Apply, which leaves the window open.
        /// Window_Closing skips the save question once it is true.
        /// </summary>
        private bool _saved;

        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// When true, the tax label is bold and IsValid rejects an empty tax choice. Only the
        /// creation constructor passes it on; the edit constructor leaves it false.
        /// </summary>
        private bool _taxIsMandatory;

        public AccountHandler(DataCollection dataCollection, bool taxIsMandatory = false)
        {
            Initialize(dataCollection, taxIsMandatory);

            _current = new Account();
            _editMode = EditMode.Creation;
            // _editMode stays Creation after a save, so a second Apply would add the same account
            // to Accounts again. With the button disabled, CanApply also blocks Ctrl+S until
            // EnableReadOnlyForm(false) enables it.
            this.ApplyButton.IsEnabled = false;
        }
        public AccountHandler(DataCollection dataCollection, Account selected)
        {
            Initialize(dataCollection);

            _current = selected;
            _editMode = EditMode.Edit;

            // _editMode must be set before this call, because rendering does nothing unless the
            // mode is Edit.
            RenderPropertiesContainerControl(selected);
        }

        /// <summary>
        /// Public fields, so the bindings, the buttons and the key gestures below all refer to the
        /// same command instances.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Called once from Initialize. The Save and Cancel bindings have no CanExecute handler, so
        /// those commands always run; Apply is gated by CanApply.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Command Bindings for Sending the Form
            CommandBinding _commandBindingSend = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(_commandBindingSend);
            this.ButtonSave.Command = CommandSave;

            // Command Binding for canceling the form
            CommandBinding _commandBindingCancel = new CommandBinding(this.CommandCancel, this.ButtonCancel_Click);
            this.CommandBindings.Add(_commandBindingCancel);
            ButtonCancel.Command = this.CommandCancel;

            // Command Binding for applying the form
            CommandBinding commandBindingApply = new CommandBinding(this.CommandApply, this.CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(commandBindingApply);
            this.ApplyButton.Command = this.CommandApply;


            // Adding Keys for navigation inside the form
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors the Apply button's enabled state, so the keyboard shortcut is blocked in exactly
        /// the cases where the button is.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// The notice grid is shown only when the form is read-only and a non-empty message is
        /// given; in every other case it is hidden, which clears any earlier notice.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                this.GridInfoNotice.Visibility = Visibility.Collapsed;

            this.TextBoxName.IsReadOnly = isReadOnly;
            this.TextBoxNumber.IsReadOnly = isReadOnly;
            this.ComboBoxTax.IsReadOnly = isReadOnly;
            this.ComboBoxTurnoverGroup.IsReadOnly = isReadOnly;
            // IsReadOnly on a ComboBox only affects its editable text, so the combo boxes are also
            // disabled to stop picking a different item from the dropdown.
            this.ComboBoxTax.IsEnabled = !isReadOnly;
            this.ComboBoxTurnoverGroup.IsEnabled = !isReadOnly;

            // Disabling Save also suppresses the close-time save question, because Window_Closing
            // first checks ButtonSave.IsEnabled.
            this.ButtonSave.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Standard Initialize Method for this Window
        /// </summary>
        /// <param name="dataCollection"></param>
        private void Initialize(DataCollection dataCollection, bool taxIsMandatory = false)
        {
            // Must run first, since every following step touches controls declared in the XAML.
            InitializeComponent();

            this._dataCollection = dataCollection;
            this._controlTranslator = ControlTranslator.Instance(dataCollection);

            this._taxIsMandatory = taxIsMandatory;

            if (taxIsMandatory)
                this.LabelTax.FontWeight = FontWeights.Bold;

            // Both lists are sorted by their display text (ToString) and copied into the combo's
            // Items. Items added to the collections later do not appear.
            AddItemsForComboBox(ComboBoxTax, dataCollection.TaxCollection.OrderBy(t => t.ToString()).ToList());
            AddItemsForComboBox(ComboBoxTurnoverGroup, dataCollection.TurnoverGroups.OrderBy(t => t.ToString()).ToList());

            // The date starts empty. In edit mode the constructor later overwrites it with the
            // account's last booking date.
            DateTimePickerLastBookingDate.SetDateTime(null);

            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Translates Control to current language
        /// </summary>
        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("AccountEditor");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelNumber, "FormNumber");
            _controlTranslator.TranslateLabel(LabelLastBookingDate, "FormLastBookingDate");

            DateTimePickerLastBookingDate.TranslateControls(_dataCollection);

            _controlTranslator.TranslateLabel(LabelTax, "FormTax");
            _controlTranslator.TranslateLabel(LabelTurnoverGroup, "FormTurnoverGroup");

            this._controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Returns null for a null original; otherwise it clones the original into a new Account
        /// and stores it as a new entry. The name gets the translated "Copy" word, then a counter
        /// from 2 upward until no other account has the same name and number. Example: if "Cash
        /// (Copy)" already exists with the same number, the result is "Cash (Copy) (2)"; if that
        /// exists too, it becomes "Cash (Copy) (3)".
        /// </summary>
        public Account Copy(Account original)
        {
            Account result = null;

            if (original != null)
            {
                result = new Account();
                original.Clone(ref result);

                this._current = result;

                int i = 2;

                string newName = original.Name + " (" + _dataCollection.GetTranslation("Copy") + ")";

                // The duplicate is not yet in Accounts, so only existing accounts can clash.
                // Unlike IsValid, this comparison is case-sensitive.
                while (_dataCollection.Accounts.Where(a => a.Name == newName && a.Number == this._current.Number && a != original).Any())
                {
                    newName = string.Format("{0} ({1}) ({2})", original.Name, _dataCollection.GetTranslation("Copy"), i);
                    i++;
                }

                result.Name = newName;
                result.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                result.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // Stored with isUpdated false, so the duplicate is added to Accounts, marked as
                // not stored and queued like a newly created account.
                this.Save(result, false);
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Account, original, result);
            }
            return result;
        }

        #region Rendering
        /// <summary>
        /// SelectedItem shows a tax or turnover group only if it equals one of the items loaded in
        /// Initialize; otherwise the combo stays empty.
        /// </summary>
        private void RenderPropertiesContainerControl(Account account)
        {
            if (account != null && this._editMode == EditMode.Edit)
            {
                this.TextBoxName.Text = account.Name;
                this.TextBoxNumber.Text = account.Number;
                this.DateTimePickerLastBookingDate.SetDateTime(account.LastBookingDate);
                this.ComboBoxTax.SelectedItem = account.Tax;
                this.ComboBoxTurnoverGroup.SelectedItem = account.TurnoverGroup;
            }
        }
        #endregion

        /// <summary>
        /// Validating the form and generating an error message
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool IsValid(ref string errorMessage)
        {
            bool result = true;

            StringBuilder errorMessages = new StringBuilder();

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                errorMessages.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                result = false;
            }

            if (string.IsNullOrEmpty(this.TextBoxNumber.Text))
            {
                errorMessages.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidNumber"));
                result = false;
            }

            if (_taxIsMandatory)
            {
                Tax tax = this.ComboBoxTax.SelectedItem as Tax;

                if (tax == null)
                {
                    errorMessages.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTax"));
                    result = false;
                }
            }

            if (_dataCollection.Accounts.Where(a => a.Name.ToLower() == TextBoxName.Text.ToLower() && a.Number.ToLower() == TextBoxNumber.Text.ToLower() && a != _current).Any())
            {
                errorMessages.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorAccountExisting"));
                result = false;
            }

            errorMessage = errorMessages.ToString();

            return result;
        }

        private void ComboBoxTax_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tax is written to the account in AugmentAccountByForm, so the account changes only
            // when the form is saved.
        }

        /// <summary>
        /// Clearing first means a repeated call replaces the items rather than appending to them.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IList items)
        {
            comboBox.Items.Clear();

            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        /// <summary>
        /// Creating and saving the account accordingly to the edit mode
        /// </summary>
        private void Save()
        {
            // Form values are written into _current before it is stored, so validation must
            // already have passed; every caller runs IsValid first.
            AugmentAccountByForm(ref _current);

            if (this._editMode == EditMode.Creation)
            {
                this.Save(_current, false);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Account, _current);
            }
            else if (this._editMode == EditMode.Edit)
            {
                this.Save(_current, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Account, _current);
            }
        }

        /// <summary>
        /// New accounts join Accounts with IsStored false, and updated ones get HasChanged. Both
        /// are marked loaded and queued on Storables.
        /// </summary>
        private void Save(Account accountToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                accountToSave.HasChanged = true;
            }
            else
            {
                accountToSave.IsStored = false;
                this._dataCollection.Accounts.Add(accountToSave);
            }

            accountToSave.IsLoaded = true;
            this._dataCollection.Storables.Enqueue(accountToSave);
        }

        private void AugmentAccountByForm(ref Account accountToAugment)
        {
            accountToAugment.Name = TextBoxName.Text;
            accountToAugment.Number = TextBoxNumber.Text;
            accountToAugment.LastBookingDate = DateTimePickerLastBookingDate.GetDateTime();

            // The creator is recorded only on creation, so edits keep the original creator while
            // updating the last modifier.
            if (_editMode == EditMode.Creation)
            {
                accountToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            accountToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // The "as" casts give null when nothing is selected, which clears any turnover group
            // or tax the account had.
            accountToAugment.TurnoverGroup = ComboBoxTurnoverGroup.SelectedItem as TurnoverGroup;
            accountToAugment.Tax = ComboBoxTax.SelectedItem as Tax;
        }

        #region Button logic

        /// <summary>
        /// Is looking if the user entry is valid and saving it 
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Invalid input shows the collected errors and keeps the window open. On success,
            // _saved is set before Close so Window_Closing does not ask again. Exceptions are
            // logged and the window stays open.
            try
            {
                string errorMessage = null;

                if (this.IsValid(ref errorMessage))
                {
                    this.Save();

                    this._saved = true;
                    this.Close();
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
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same flow as ButtonSave_Click but without closing. In edit mode, repeated applies update
        /// the same instance and add one edited-history entry each time.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (this.IsValid(ref errorMessage))
                {
                    this.Save();

                    this._saved = true;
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
        #endregion

        #region Window Logic
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen that is still showing and brings this dialog to the
                // front.
                SplashScreenFactory.StopSplashScreen(true);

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
                // Gives focus back to the owning window, if there is one, once the dialog is gone.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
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
                // The question is asked only while Save is enabled, the current user wants the
                // prompt and nothing has been saved yet. Yes validates and saves, No closes
                // without saving, and Cancel keeps the window open.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (this.IsValid(ref errorMessage))
                        {
                            this.Save();

                            this._saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            // An invalid form cancels the close, so the user can fix the errors
                            // instead of losing them.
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
        #endregion
    }
}
