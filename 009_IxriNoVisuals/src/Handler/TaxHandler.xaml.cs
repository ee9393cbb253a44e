/*
 * A WPF dialog that either creates a new tax or edits one passed in. Both constructors first run
 * Initialize, which loads the controls, culture, translations, input validation, the language box
 * and the command bindings. The create constructor then sets up a fresh Tax, and the edit
 * constructor fills the text boxes from the given tax. Save, Apply and the closing prompt all go
 * through Save, which validates with FormIsValid, writes the box texts into the tax, enqueues it
 * in Storables and records a history entry. Each successful Save sets _saved, which callers read
 * through Saved after the window closes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaction logic for TaxHandler.xaml
	/// </summary>
	public partial class TaxHandler : Window
	{
		#region Local Variables

		/// <summary>
		/// Shared data source taken from the constructor; supplies the current user, translations,
		/// TaxCollection and the Storables queue.
		/// </summary>
		IxriNo.DataWarehouse.DataCollection _dataCollection;

		/// <summary>
		/// Set to true after any successful Save and never reset; Window_Closing checks it to skip
		/// the save question.
		/// </summary>
		bool _saved;
		/// <summary>
		/// Gets if the edited or created member was saved.
		/// </summary>
		public Boolean Saved
		{
			get { return _saved; }
		}

		/// <summary>
		/// Fixed by whichever constructor ran; Save uses it to decide on CreatedBy, adding to
		/// TaxCollection and which history entry to write.
		/// </summary>
		EditMode _editMode;
		/// <summary>
		/// Gets the edit mode.
		/// </summary>
		public EditMode EditMode
		{
			get { return _editMode; }
		}

		/// <summary>
		/// The tax the form writes into. In Modify mode it is the caller's instance, so Save
		/// changes that object in place; Copy replaces it with the duplicate.
		/// </summary>
		Tax _tax;
		/// <summary>
		/// Gets the edited or created member.
		/// </summary>
		public Tax Tax
		{
			get { return _tax; }
		}

		Visuals.Controller.ControlTranslator _controlTranslator;

		/// <summary>
		/// Gets whether the form is read-only (no editing allowed)
		/// </summary>
		public bool IsReadOnly { get; private set; }

		#endregion

		#region Commands

		/// <summary>
		/// Public so the buttons and the key gestures in HandleCommandBindings share one command
		/// each.
		/// </summary>
		public RoutedCommand CommandSave = new RoutedCommand();
		public RoutedCommand CommandCancel = new RoutedCommand();
		public RoutedCommand CommandApply = new RoutedCommand();

		#endregion

		#region Constructors

		public TaxHandler(IxriNo.DataWarehouse.DataCollection dataCollection)
		{
			this.Initialize(dataCollection);

			// Apply starts disabled for a new tax, so CanApply reports false and Ctrl+S does
			// nothing until EnableReadOnlyForm(false) turns it on.
			this._editMode = EditMode.Create;
			this._tax = new Tax();
			this._tax.IsLoaded = true;
			this._tax.HasChanged = false;
			this._tax.IsStored = false;
			this.ApplyButton.IsEnabled = false;
			// Starting with "0" lets the percentage check in FormIsValid pass if the user never
			// touches the field.
			this.TextBoxValue.Text = "0";
			Visuals.Controller.ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);
			
		}

		/// <summary>
		/// The passed tax is flagged as stored and changed before any edit happens.
		/// </summary>
		public TaxHandler(IxriNo.DataWarehouse.DataCollection dataCollection, Tax tax)
		{
			this.Initialize(dataCollection);

			this._editMode = EditMode.Modify;
			this._tax = tax;
			this._tax.IsLoaded = true;
			this._tax.HasChanged = true;
			this._tax.IsStored = true;

			// Name and description show the text for the current UI language;
			// ComboBoxLanguage_SelectionChanged refreshes them from the tax when the language
			// changes.
			this.TextBoxName.Text = this._tax.NameTranslated;
			this.TextBoxTaxKey.Text = this._tax.TaxKey;
			this.TextBoxValue.Text = this._tax.Value.ToString();
			this.TextBoxInternalValue.Text = this._tax.InternalValue.ToString();
			this.TextBoxDescription.Text = this._tax.DescriptionTranslated;
		}		

		#endregion

		/// <summary>
		/// Binds the commands and key gestures
		/// </summary>
		public void HandleCommandBindings()
		{
			// Save and Cancel reuse the click handlers, so the buttons and the key gestures run
			// the same code.
			System.Windows.Input.CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
			this.CommandBindings.Add(commandBindingSave);
			ButtonSave.Command = CommandSave;

			System.Windows.Input.CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
			this.CommandBindings.Add(commandBindingCancel);
			ButtonCancel.Command = CommandCancel;

			// Apply also gets CanApply, so its availability follows ApplyButton.IsEnabled.
			System.Windows.Input.CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
			this.CommandBindings.Add(commandBindingApply);
			ApplyButton.Command = CommandApply;

			// Ctrl+S saves without closing, Ctrl+Enter saves and closes, and Escape closes with
			// the usual save question.
			Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
			Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		private void CanApply(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ApplyButton.IsEnabled;
		}

		/// <summary>
		/// Initialices the GUI
		/// </summary>
		/// <param name="dataCollection"></param>
		private void Initialize(DataWarehouse.DataCollection dataCollection)
		{
			// Must run first because every later step touches named controls from the XAML.
			InitializeComponent();

			this._dataCollection = dataCollection;


			Visuals.Controller.CultureControls.InitializeCulture(dataCollection);
			this._controlTranslator = Visuals.Controller.ControlTranslator.Instance(dataCollection);

			TranslateControls();

			// Value must be a positive decimal; the internal value may also be left empty.
			IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationPositiveDecimal(this.TextBoxValue);
			IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationNullablePositiveDecimal(this.TextBoxInternalValue);

			Visuals.Controller.ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);

			// Bound last, after all the controls it attaches to exist.
			HandleCommandBindings();

		}

		/// <summary>
		/// Sets the global UI language and then reloads name and description from the tax, which
		/// replaces any text typed into those boxes and not yet saved. Exceptions are logged, not
		/// rethrown.
		/// </summary>
		private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (ComboBoxLanguage.SelectedItem != null)
				{
					IxriNo.DataWarehouse.Controller.TranslationController.CurrentUILanguage = (IxriNo.DataWarehouse.Models.Translation.TranslationCollection)ComboBoxLanguage.SelectedItem;
					if (_tax != null)
					{
						Dispatcher.Invoke(() =>
						{
							TextBoxName.Text =  _tax.NameTranslated;
							TextBoxDescription.Text = _tax.DescriptionTranslated;
						});
                    }
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Enables or disables the readonly flagged form
		/// </summary>
		/// <param name="isReadOnly">True if the form shall be readonly no editing allowed</param>
		public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
		{
			// The notice is shown only when read-only and given a non-empty message; in every
			// other case it is hidden.
			this.IsReadOnly = isReadOnly;
			if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
			{
				LabelInfoNotice.Content = readOnlyMessage;
				GridInfoNotice.Visibility = Visibility.Visible;
			}
			else
			{
				GridInfoNotice.Visibility = Visibility.Collapsed;
			}

			TextBoxName.IsReadOnly = isReadOnly;
			TextBoxTaxKey.IsReadOnly = isReadOnly;
			TextBoxInternalValue.IsReadOnly = isReadOnly;
			TextBoxValue.IsReadOnly = isReadOnly;
			TextBoxDescription.IsReadOnly = isReadOnly;
			ComboBoxLanguage.IsEnabled = !isReadOnly;
			// Disabling Save also stops Window_Closing from asking the save question, because that
			// check starts with ButtonSave.IsEnabled.
			ButtonSave.IsEnabled = !isReadOnly;
			ApplyButton.IsEnabled = !isReadOnly;
		}
		#region Translation

		private void TranslateControls()
		{
			// Each string is a translation key the translator resolves for the current language.
			this._controlTranslator.TranslateWindow(this, "TitleTaxHandler");
			this._controlTranslator.TranslateLabel(this.LabelInternalName, "FormName");
			this._controlTranslator.TranslateLabel(this.LabelTaxKey, "FormTaxKey");
			this._controlTranslator.TranslateLabel(this.LabelPercentage, "FormPercentage");
			this._controlTranslator.TranslateLabel(this.LabelInternalValue, "FormInternalPercentage");
			this._controlTranslator.TranslateLabel(this.LabelDescription, "FormDescription");
			this._controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
			this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
			this._controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
		}
		#endregion
		#region Actions

		/// <summary>
		/// Clones the original into a new tax and credits the current user as both creator and
		/// modifier. The clone is flagged as not stored, then added to TaxCollection and the
		/// Storables queue at once, made the form's tax, and logged as a duplicated history entry.
		/// A null original returns null and changes nothing. _editMode is not changed.
		/// </summary>
		public DataWarehouse.Models.Storable.Tax Copy(Tax original)
		{
			Tax newStorable = null;
			if (original != null)
			{
				newStorable = new Tax();

				original.Copy(ref newStorable, false);

				newStorable.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
				newStorable.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;
				newStorable.IsLoaded = true;
				newStorable.HasChanged = false;
				newStorable.IsStored = false;

				this._dataCollection.TaxCollection.Add(newStorable);
				this._dataCollection.Storables.Enqueue(newStorable);
				this._tax = newStorable;

				IxriNo.DataWarehouse.Controller.HistoryHandlerController.CreateHistoryDuplicated(this._dataCollection, DataWarehouse.Models.Enum.HistoryParticipatorType.Tax, original, newStorable);
			}

			return newStorable;
		}

		/// <summary>
		/// Handles all necessary data checks to see if the form contains valid data
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		private bool FormIsValid(ref string errorMessage)
		{
			// Checks every field instead of stopping at the first failure, so one popup lists all
			// errors, each on its own line.
			Boolean formIsValid = true;
			StringBuilder errors = new StringBuilder();

			// Name
			if (String.IsNullOrEmpty(this.TextBoxName.Text))
			{
				formIsValid = false;
				errors.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
			}

			// TaxKey
			if (String.IsNullOrEmpty(this.TextBoxTaxKey.Text))
			{
				formIsValid = false;
				errors.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTaxKey"));
			}

			// Percentage
			decimal value = default(decimal);
			// Examples: "" and "abc" fail parsing, "-1" fails the value < 0 test, and "0" passes.
			// Names made only of spaces pass the checks above, because only empty text is
			// rejected.
			if (String.IsNullOrEmpty(this.TextBoxValue.Text) ||
				!Decimal.TryParse(this.TextBoxValue.Text, out value) ||
				value < 0)
			{
				formIsValid = false;
				errors.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPercentage"));
			}

			// Assigned even when valid, as an empty string.
			errorMessage = errors.ToString();

			return formIsValid;
		}
		#endregion

		#region Events

		private void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The window closes only on success; on failure Save has already shown the
				// validation popup and the window stays open.
				if (this.Save())
				{
					this._saved = true;
					this.Close();
				}

			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Verifies the input and saves the data into the Tax object
		/// </summary>
		/// <returns>if savings was successful </returns>
		private bool Save()
		{
			Boolean success = false;

			String errorMessage = String.Empty;
			
			if (this.FormIsValid(ref errorMessage))
			{
				this._tax.NameTranslated = this.TextBoxName.Text;
				this._tax.TaxKey = this.TextBoxTaxKey.Text;
				this._tax.Value = this.TextBoxValue.Text.ToDecimal();
				this._tax.DescriptionTranslated = this.TextBoxDescription.Text;
				// A blank internal value box leaves the tax's previous InternalValue unchanged
				// instead of clearing it.
				if (!string.IsNullOrWhiteSpace(TextBoxInternalValue.Text))
				{
					this._tax.InternalValue = TextBoxInternalValue.Text.ToDecimal();
				}


				// The creator is set only for new taxes; the modifier below is updated in both
				// modes.
				if (this._editMode == EditMode.Create)
				{
					this._tax.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
				}

				this._tax.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;

				if (this._editMode == EditMode.Create) 
				{
					// In Modify mode the collection is not touched, only the queue below.
					this._dataCollection.TaxCollection.Add(this._tax);
				}

				// Enqueued in both modes on every successful call.
				this._dataCollection.Storables.Enqueue(this._tax);

				if (this._editMode == EditMode.Create)
				{
					IxriNo.DataWarehouse.Controller.HistoryHandlerController.CreateHistoryCreated(this._dataCollection, DataWarehouse.Models.Enum.HistoryParticipatorType.Tax, this._tax);
				}
				else
				{
					IxriNo.DataWarehouse.Controller.HistoryHandlerController.CreateHistoryEdited(this._dataCollection, DataWarehouse.Models.Enum.HistoryParticipatorType.Tax, this._tax);
				}

				success = true;
			}
			else
			{
				Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
			}

			return success;
		}

		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Closing raises Window_Closing, which may still ask whether to save.
				this.Close();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Same as Save but keeps the window open; errors are logged.
		/// </summary>
		private void CommandApply_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				if (this.Save())
				{
					this._saved = true;
				}

			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Hides the splash screen and brings this dialog to the front once it has loaded.
				Visuals.Resources.SplashScreenFactory.StopSplashScreen();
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
				// Gives focus back to the owning window, if there is one.
				if ((Owner != null))
				{
					Owner.Activate();
				}

			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Asks only when saving is enabled (the form is not read-only), the current user's
				// setting asks for it, and nothing has been saved yet.
				if (this.ButtonSave.IsEnabled && IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
				{
					MessageBoxResult choice = Visuals.Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

					if (choice == MessageBoxResult.Yes)
					{
						// Yes saves the tax; if validation fails the close is cancelled so the
						// user can correct the input. No closes without saving.
						if (this.Save())
						{
							this._saved = true;
						}
						else
						{
							e.Cancel = true;
						}
					}
					else if (choice == MessageBoxResult.Cancel)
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
