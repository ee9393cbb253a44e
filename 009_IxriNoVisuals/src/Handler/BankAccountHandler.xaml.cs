/*
 * Shows a WPF window that creates a new bank account or edits an existing one held in a shared
 * data collection. The two constructors pick Create mode, with a fresh empty account and Apply
 * disabled, or Edit mode, which fills the form from the selected account. Both run Initialize to
 * build, translate and wire the window. Save, Apply and the closing prompt each check the form
 * with IsValid, then Save() copies the form into BankAccount, queues it for storage and writes a
 * history entry. Copy is a separate path that clones an account and stores it as new without using
 * the form.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaktionslogik für BankAccountHandler.xaml
	/// </summary>
	public partial class BankAccountHandler : Window
	{
		/// <summary>
		/// Store that new accounts are added to and queued on; it also supplies the current user
		/// and translations.
		/// </summary>
		private DataWarehouse.DataCollection _dataCollection;
		/// <summary>
		/// Set once by a constructor; it decides whether saving adds the account to BankAccounts or
		/// only flags it as changed, and whether the form is filled from the account.
		/// </summary>
		private EditMode _editMode;
		/// <summary>
		/// In Edit mode this is the caller's own instance, so saving writes the form values
		/// straight into it; Copy replaces it with the clone.
		/// </summary>
		public BankAccount BankAccount { get; private set; }
		private ControlTranslator _controlTranslator;
		/// <summary>
		/// Set after a successful save from Save, Apply or the closing prompt and never reset, so
		/// later edits are caught only by FormDiffersFromAccount.
		/// </summary>
		private bool _saved;
		public bool Saved
		{
			get { return _saved; }
		}
		public RoutedCommand CommandSave = new RoutedCommand();
		public RoutedCommand CommandCancel = new RoutedCommand();
		public RoutedCommand CommandApply = new RoutedCommand();
		/// <summary>
		/// Initialize must run first because its InitializeComponent call creates ApplyButton; with
		/// Apply disabled, CanApply also blocks the Ctrl+S gesture.
		/// </summary>
		public BankAccountHandler(DataWarehouse.DataCollection dataCollection)
		{
			Initialize(dataCollection);
			BankAccount = new BankAccount();
			_editMode = EditMode.Create;
			ApplyButton.IsEnabled = false;
		}
		/// <summary>
		/// _editMode is set before rendering because RenderPropertiesContainerControl fills the
		/// form only in Edit mode.
		/// </summary>
		public BankAccountHandler(DataWarehouse.DataCollection dataCollection, BankAccount selected)
		{
			Initialize(dataCollection);
			BankAccount = selected;
			_editMode = EditMode.Edit;
			RenderPropertiesContainerControl(selected);
		}
		/// <summary>
		/// Ctrl+S applies, Ctrl+Return saves and closes, and Escape cancels. Only the Apply binding
		/// has a CanExecute handler.
		/// </summary>
		public void HandleCommandBindings()
		{
			CommandBinding saveBinding = new CommandBinding(CommandSave, ButtonSave_Click);
			this.CommandBindings.Add(saveBinding);
			ButtonSave.Command = CommandSave;
			CommandBinding cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
			this.CommandBindings.Add(cancelBinding);
			ButtonCancel.Command = CommandCancel;
			CommandBinding applyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
			this.CommandBindings.Add(applyBinding);
			ApplyButton.Command = CommandApply;
			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}
		/// <summary>
		/// Apply availability follows the button's IsEnabled, which the Create constructor and
		/// EnableReadOnlyForm set.
		/// </summary>
		private void CanApply(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ApplyButton.IsEnabled;
		}
		/// <summary>
		/// Controls must exist before translation and command wiring touch them.
		/// </summary>
		private void Initialize(DataWarehouse.DataCollection dataCollection)
		{
			InitializeComponent();
			_dataCollection = dataCollection;
			_controlTranslator = ControlTranslator.Instance(dataCollection);
			TranslateControls();
			HandleCommandBindings();
		}
		public bool IsReadOnly { get; private set; }
		/// <summary>
		/// Enables or disables the form for read-only access.
		/// </summary>
		/// <param name="isReadOnly">Whether the form should be in read-only mode</param>
		public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
		{
			IsReadOnly = isReadOnly;
			if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
			{
				LabelInfoNotice.Content = readOnlyMessage;
				GridInfoNotice.Visibility = Visibility.Visible;
			}
			else
			{
				GridInfoNotice.Visibility = Visibility.Collapsed;
			}
			// Disable all editable controls
			TextBoxName.IsReadOnly = isReadOnly;
			CheckBoxIsCash.IsEnabled = !isReadOnly;
			TextBoxAccountingAccountNumber.IsReadOnly = isReadOnly;
			// Disable save buttons
			ButtonSave.IsEnabled = !isReadOnly;
			ApplyButton.IsEnabled = !isReadOnly;
		}
		/// <summary>
		/// Each text comes from a translation code looked up through the ControlTranslator.
		/// </summary>
		private void TranslateControls()
		{
			#region buttons
			Title = _controlTranslator.TranslateCode("BankAccountEditor");
			// Labels
			_controlTranslator.TranslateLabel(LabelName, "FormName");
			_controlTranslator.TranslateLabel(LabelIsCash, "FormIsCash");
			_controlTranslator.TranslateLabel(LabelAccountingAccountNumber, "FormAccountingAccountNumber");
			// Buttons
			_controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
			_controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
			_controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
			#endregion
		}
		/// <summary>
		/// Replaces selected account with a hard copy.
		/// </summary>
		/// <param name="original">The selected Account</param>
		public BankAccount Copy(BankAccount original)
		{
			BankAccount copiedAccount = null;
			if (original != null)
			{
				copiedAccount = new BankAccount();
				original.Clone(ref copiedAccount);
				BankAccount = copiedAccount;
				copiedAccount.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
				copiedAccount.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
				Save(copiedAccount);
				HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.BankAccount, original, copiedAccount);
			}
			return copiedAccount;
		}
		/// <summary>
		/// In Create mode the fields keep their XAML defaults.
		/// </summary>
		private void RenderPropertiesContainerControl(BankAccount account)
		{
			if (account != null && _editMode == EditMode.Edit)
			{
				TextBoxName.Text = account.Name;
				CheckBoxIsCash.IsChecked = account.IsCash;
				TextBoxAccountingAccountNumber.Text = account.AccountingAccountNumber;
			}
		}
		/// <summary>
		/// Every failing rule is collected, not just the first, with one translated line per
		/// failure. For example, an empty name plus a checked IsCash with an empty number gives two
		/// lines and false. errorMessage is always overwritten and is empty when the form is valid.
		/// </summary>
		private bool IsValid(ref string errorMessage)
		{
			bool isValid = true;
			StringBuilder builder = new StringBuilder();
			if (string.IsNullOrEmpty(TextBoxName.Text))
			{
				builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
				isValid = false;
			}
			if (CheckBoxIsCash.IsChecked.GetValueOrDefault() && string.IsNullOrEmpty(TextBoxAccountingAccountNumber.Text))
			{
				builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorNoAccountingAccountNumber"));
				isValid = false;
			}
			errorMessage = builder.ToString();
			return isValid;
		}
		private void Save()
		{
			// accountToSave refers to the same object as BankAccount, so the form values land in
			// BankAccount before it is stored.
			BankAccount accountToSave = BankAccount;
			AugmentAccountByForm(ref accountToSave);
			if (_editMode == EditMode.Create)
			{
				Save(BankAccount);
				HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.BankAccount, BankAccount);
			}
			else if (_editMode == EditMode.Edit)
			{
				Save(BankAccount, true);
				HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.BankAccount, BankAccount);
			}
		}
		/// <summary>
		/// New accounts join the collection and are marked not stored; updates are only flagged as
		/// changed. Both are marked loaded and enqueued, once per call.
		/// </summary>
		private void Save(BankAccount accountToSave, bool isUpdated = false)
		{
			if (isUpdated)
			{
				accountToSave.HasChanged = true;
			}
			else
			{
				accountToSave.IsStored = false;
				_dataCollection.BankAccounts.Add(accountToSave);
			}
			accountToSave.IsLoaded = true;
			_dataCollection.Storables.Enqueue(accountToSave);
		}
		/// <summary>
		/// The creator is stamped only in Create mode, the modifier on every save. An indeterminate
		/// checkbox counts as false.
		/// </summary>
		private void AugmentAccountByForm(ref BankAccount accountToAugment)
		{
			accountToAugment.Name = TextBoxName.Text;
			accountToAugment.IsCash = CheckBoxIsCash.IsChecked.GetValueOrDefault();
			accountToAugment.AccountingAccountNumber = TextBoxAccountingAccountNumber.Text;
			if (_editMode == EditMode.Create)
			{
				accountToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
			}
			accountToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
		}
		/// <summary>
		/// Right after a save the form and account match, so this turns true only after edits made
		/// since then.
		/// </summary>
		private bool FormDiffersFromAccount()
		{
			return TextBoxName.Text != BankAccount.Name
				|| CheckBoxIsCash.IsChecked.GetValueOrDefault() != BankAccount.IsCash
				|| TextBoxAccountingAccountNumber.Text != BankAccount.AccountingAccountNumber;
		}
		/// <summary>
		/// The window closes only when validation passes; otherwise it stays open behind the error
		/// popup. Exceptions are logged and swallowed.
		/// </summary>
		private void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				string errorMessage = null;
				if (IsValid(ref errorMessage))
				{
					Save();
					_saved = true;
					Close();
				}
				else
				{
					PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}
		/// <summary>
		/// Closing raises Window_Closing, which may still offer to save.
		/// </summary>
		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}
		/// <summary>
		/// Same as Save but keeps the window open; setting _saved lets a later close skip the
		/// prompt unless the form changes again.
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
			catch (Exception exception)
			{
				exception.Log();
			}
		}
		/// <summary>
		/// Keeps a single cash account. If another account in the collection is already cash, an
		/// error shows and the box is unchecked. The reference check b != BankAccount lets the
		/// edited account keep its own cash flag. Unchecking locks and clears the number, which
		/// IsValid requires only for cash accounts.
		/// </summary>
		private void CheckBoxIsCash_CheckedChanged(object sender, RoutedEventArgs e)
		{
			try
			{
				if (CheckBoxIsCash.IsChecked.GetValueOrDefault())
				{
					if (_dataCollection.BankAccounts.Any(b => b.IsCash && b != BankAccount))
					{
						PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.GetTranslation("ErrorMultipleIsCash"));
						CheckBoxIsCash.IsChecked = false;
					}
					else
					{
						TextBoxAccountingAccountNumber.IsReadOnly = false;
					}
				}
				else
				{
					TextBoxAccountingAccountNumber.IsReadOnly = true;
					TextBoxAccountingAccountNumber.Text = "";
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}
		/// <summary>
		/// The splash screen is stopped once this window has loaded, and Activate brings the window
		/// to the front.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.StopSplashScreen();
				Activate();
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}
		/// <summary>
		/// Focus returns to the owner window if one is set.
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
			catch (Exception exception)
			{
				exception.Log();
			}
		}
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// The prompt appears only when the form is editable, the user has enabled the
				// closing question, and the form holds values that have not been saved yet.
				if (ButtonSave.IsEnabled && DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && (!Saved || FormDiffersFromAccount()))
				{
					// The setting is read from DataCollection.CurrentInstance's user, not from
					// _dataCollection. In Create mode nothing is saved yet, so an untouched form
					// still prompts. Yes with valid input saves and closes. Yes with invalid input
					// shows the errors and cancels closing. No closes without saving, and Cancel
					// keeps the window open.
					var response = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
						_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
						_dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
					if (response == MessageBoxResult.Yes)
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
					else if (response == MessageBoxResult.Cancel)
					{
						e.Cancel = true;
					}
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}
	}
}
