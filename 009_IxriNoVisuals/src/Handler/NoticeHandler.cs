/*
 * A WPF dialog that creates a new notice or edits an existing one, and lets the user pick, add or
 * rename its category. Both constructors run Initialize, which builds the controls, translates
 * them, wires the commands and key gestures, and fills the category list. Save checks the form,
 * then copies its fields into the held notice and stamps times and the current user. The Save
 * button closes the window after a successful save, while Apply keeps it open. Callers read Saved
 * and Notice after the window closes. In forced mode the window refuses to close until a save
 * succeeds.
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
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaktionslogik für NoticeHandler.xaml
	/// </summary>
	public partial class NoticeHandler : Window
	{
        #region Data

        /// <summary>
        /// Supplies the current user, the configuration with its translations, and the notice
        /// category list used throughout the dialog.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Set to true only by a successful Save through the Save button or Apply. Window_Closing
        /// reads it in forced mode, and callers read it through Saved.
        /// </summary>
        private bool _saved;
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// When true, Window_Closing cancels every close attempt until _saved is true.
        /// </summary>
        public bool ForcedMode { get; set; }

        /// <summary>
        /// Set only by the edit constructor, before Initialize runs. It hides the Save button and
        /// denies every category command.
        /// </summary>
        private bool _readOnly;

        private EditMode _editMode;
        public EditMode EditMode
        {
            get { return _editMode; }
        }

        private Notice _notice;
        public Notice Notice
        {
            get { return _notice; }
        }

        private OwnerType _ownerType;

        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Bound to their handlers and key gestures in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Bound to the category editor's buttons in InitializeSimpleRessourceNoticeCategory.
        /// </summary>
        public RoutedCommand CommandNewCategory = new RoutedCommand();
        public RoutedCommand CommandEditCategory = new RoutedCommand();
        public RoutedCommand CommandSaveCategory = new RoutedCommand();
        public RoutedCommand CommandDeleteCategory = new RoutedCommand();

        #endregion Data

        #region Init

        public NoticeHandler(DataCollection dataCollection, OwnerType ownerType)
        {
            Initialize(dataCollection);

            _editMode = EditMode.New;
            _ownerType = ownerType;

            // The fresh notice starts as loaded, unchanged and not stored, and its owner type
            // comes from the caller.
            _notice = new Notice();
            _notice.OwnerType = _ownerType;
            _notice.IsLoaded = true;
            _notice.HasChanged = false;
            _notice.IsStored = false;

            // CanApply mirrors this flag, so Ctrl+S and Apply stay inactive for a new notice
            // unless EnableReadOnlyForm(false) enables them again.
            ApplyButton.IsEnabled = false;
        }

        public NoticeHandler(DataCollection dataCollection, Notice Notice, bool readOnly = false)
        {
            // RO 
            _readOnly = readOnly;
           
            Initialize(dataCollection);

            _editMode = EditMode.Edit;

            _notice = Notice;
            _notice.IsLoaded = true;
            // Unlike a new notice, an edited notice is marked as changed from the start.
            _notice.HasChanged = true;

            TextBoxSubject.Text = _notice.Subject;
            // Initialize has already filled the combo box, so this selection replaces the default
            // empty first entry.
            SimpleRessourceCategory.ComboBox.SelectedItem = _notice.NoticeCategory;
            TextBoxNotice.Text = _notice.Text;
            DatePicker.SelectedDate = _notice.Date;
        }

        /// <summary>
        /// Disabling Cancel does not block Escape, because the cancel binding has no CanExecute
        /// check. That close is then refused by Window_Closing.
        /// </summary>
        public void EnableForcedMode()
        {
            ForcedMode = true;
            ButtonCancel.IsEnabled = false;
        }

        /// <summary>
        /// Maps Ctrl+S to Apply, Ctrl+Enter to Save and Escape to Cancel, on top of the button
        /// commands.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding _commandSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(_commandSave);
            ButtonSave.Command = CommandSave;

            CommandBinding _commandCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(_commandCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding _commandApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(_commandApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply's command availability follows the button's enabled state, so anything that
            // disables the button also disables its key gesture.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must run first, because every later step uses the named controls
            // it creates.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
           
            TranslateControls();
            if (_readOnly)
            {
                ButtonSave.Visibility = Visibility.Hidden;
            }
            else
            {
                ButtonSave.Visibility = Visibility.Visible;
            }

            HandleCommandBindings();
            InitializeSimpleRessourceNoticeCategory();
        }

        /// <summary>
        /// This flag is separate from _readOnly. It does not change the Save button's visibility or
        /// the permission checks for category commands.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        
        /// <summary>
        /// The info banner appears only when the form is read-only and a non-empty message is
        /// given; otherwise it is hidden. Passing false re-enables Save and Apply.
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
            {
                GridInfoNotice.Visibility = Visibility.Hidden;
            }

            TextBoxNotice.IsReadOnly = isReadOnly;

            DatePicker.IsEnabled = !isReadOnly;
            TextBoxSubject.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion Init

        #region Methods

        /// <summary>
        /// Looks up each control's text by its translation key.
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleNoticeHandler");
            _controlTranslator.TranslateLabel(LabelSubject, "FormSubject");
            _controlTranslator.TranslateLabel(LabelDate, "FormDate");
            _controlTranslator.TranslateLabel(LabelNotice, "FormNotice");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Replaces the held notice with a clone owned by the current user and marked unchanged and
        /// unstored. A null original leaves the notice as it was. The form fields are not
        /// refreshed, so the next Save overwrites the clone's subject, category, text and date with
        /// whatever the form holds.
        /// </summary>
        public void Copy(Notice original)
        {
            Notice clone = null;
            if (original != null)
            {
                clone = new Notice();

                original.Clone(ref clone, true);

                clone.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                clone.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                clone.IsLoaded = true;
                clone.HasChanged = false;
                clone.IsStored = false;

                _notice = clone;
            }
        }

        /// <summary>
        /// Checks only that the subject is not empty. Each failure adds one translated line to
        /// errorMessage; for example, an empty subject returns false with a single line of text.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool result = true;
            StringBuilder sb = new StringBuilder();

            if (String.IsNullOrEmpty(TextBoxSubject.Text))
            {
                result = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSubject"));
            }

            errorMessage = sb.ToString();
            return result;
        }
       
        /// <summary>
        /// The window closes only after a successful save. A failed validation or a logged
        /// exception leaves it open.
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
        /// When validation fails, Save shows a popup and returns false without touching the notice.
        /// </summary>
        private bool Save()
        {
            bool result = false;
            string errorString = String.Empty;
            
            if (FormIsValid(ref errorString))
            {
                _notice.Subject = TextBoxSubject.Text;
                _notice.NoticeCategory = SimpleRessourceCategory.SelectedStorable as NoticeCategory;
                _notice.Text = TextBoxNotice.Text;
                _notice.Date = DatePicker.SelectedDate;
                
                // Changed is stamped on every save. _editMode never changes after construction, so
                // while the mode is New, every save also stamps Created and the creator again.
                _notice.Changed = DateTime.Now;
                if (_editMode == EditMode.New)
                {
                    _notice.Created = DateTime.Now;
                    _notice.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                _notice.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                result = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorString, false);
            }

            return result;
        }

        /// <summary>
        /// Saves like the Save button but keeps the window open, so the user can keep editing after
        /// _saved is set.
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

		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			// Close still passes through Window_Closing, so in forced mode an unsaved dialog stays
			// open.
			try
			{
				Close();
			}
			catch (Exception ex)
			{
                ex.Log();
			}
		}

        #region TaskControllState

        /// <summary>
        /// Each category permission needs a writable dialog and the matching right in the current
        /// user's combined rights bitmask.
        /// </summary>
        private void CanCreateNoticeCategory(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_readOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.NoticeCategory, "CREATE");
        }

        private void CanEditNoticeCategory(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_readOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.NoticeCategory, "EDIT");
        }

        private void CanSaveNoticeCategory(object sender, CanExecuteRoutedEventArgs e)
        {
            // Saving a category needs the create right while the category editor is in New mode,
            // and the edit right otherwise.
            if (SimpleRessourceCategory.EditMode == EditMode.New)
            {
                CanCreateNoticeCategory(sender, e);
            }
            else
            {
                CanEditNoticeCategory(sender, e);
            }
        }

        private void CanDeleteNoticeCategory(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_readOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.NoticeCategory, "DELETE");
        }

        #endregion TaskControllState

        #region SimpleRessource

        /// <summary>
        /// The new, edit and delete handlers belong to the category editor control itself. Only
        /// saving is handled here, because it must update the shared category list and store the
        /// category.
        /// </summary>
        private void InitializeSimpleRessourceNoticeCategory()
        {
            //New
            CommandBinding commandNewClient = new CommandBinding(CommandNewCategory, SimpleRessourceCategory.ButtonNew_Click, CanCreateNoticeCategory);
            CommandBindings.Add(commandNewClient);
            SimpleRessourceCategory.ButtonNew.Command = CommandNewCategory;

            //Edit
            CommandBinding commandEditClient = new CommandBinding(CommandEditCategory, SimpleRessourceCategory.ButtonEdit_Click, CanEditNoticeCategory);
            CommandBindings.Add(commandEditClient);
            SimpleRessourceCategory.ButtonEdit.Command = CommandEditCategory;

            //Save
            CommandBinding commandSaveClient = new CommandBinding(CommandSaveCategory, ButtonSaveCategory_Click, CanSaveNoticeCategory);
            CommandBindings.Add(commandSaveClient);
            SimpleRessourceCategory.ButtonSave.Command = CommandSaveCategory;

            //Delete
            CommandBinding commandDeleteClient = new CommandBinding(CommandDeleteCategory, SimpleRessourceCategory.ButtonDelete_Click, CanDeleteNoticeCategory);
            CommandBindings.Add(commandDeleteClient);
            SimpleRessourceCategory.ButtonDelete.Command = CommandDeleteCategory;

            SimpleRessourceCategory.Label.Content = _dataCollection.GetTranslation("FormCategory");
            SetComboBoxCategoryItemsSourceWithEmptyEntry(true);
        }

        /// <summary>
        /// Sorts the categories by name and puts a blank NoticeCategory first; for example,
        /// categories B and A give the list [blank, A, B]. Passing true selects the blank entry.
        /// </summary>
        private void SetComboBoxCategoryItemsSourceWithEmptyEntry(bool selectEmpty)
        {
            var nc = _dataCollection.NoticeCategories.OrderBy(k => k.Name).ToList();
            nc.Insert(0, new NoticeCategory());
            SimpleRessourceCategory.ComboBox.ItemsSource = nc;
            if (selectEmpty)
            {
                SimpleRessourceCategory.ComboBox.SelectedIndex = 0;
            }
        }

        private void ButtonSaveCategory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // In New mode, the new instance is added to the list before the rebuild, so
                // selecting that same object afterwards finds it in the rebuilt list.
                if (SimpleRessourceCategory.EditMode == EditMode.New)
                {
                    //New
                    NoticeCategory category = new NoticeCategory();
                    category.IsLoaded = true;
                    category.Name = SimpleRessourceCategory.TextBox.Text;
                    _dataCollection.NoticeCategories.Add(category);
                    StoringProcessor.HandleStorable(category);
                    SetComboBoxCategoryItemsSourceWithEmptyEntry(false);
                    SimpleRessourceCategory.ComboBox.SelectedItem = category;
                }
                else
                {
                    // Update
                    SimpleRessourceCategory.SelectedStorable.HasChanged = true;
                    SimpleRessourceCategory.SelectedStorable.Name = SimpleRessourceCategory.TextBox.Text;
                    StoringProcessor.HandleStorable(SimpleRessourceCategory.SelectedStorable);

                    // The hashcode is read before the rebuild, because rebuilding with the blank
                    // entry selected changes the selection. The category is then looked up and
                    // selected again by that hashcode.
                    string hashcode = SimpleRessourceCategory.SelectedStorable.Hashcode;
                    SetComboBoxCategoryItemsSourceWithEmptyEntry(true);
                    SimpleRessourceCategory.ComboBox.SelectedItem = _dataCollection.GetNoticeCategory(hashcode);
                }
                // Runs only when no exception occurred, so a failed store leaves the editor in its
                // current mode.
                SimpleRessourceCategory.RessourceChooseMode();
            }
            catch (Exception ex)
            {
                ex.Log(Notice);
            }
        }

        #endregion SimpleRessource

        #endregion Methods

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any splash screen and brings this dialog to the front once it has loaded.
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
                // Gives focus back to the owning window, if there is one, after the dialog closes.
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
            // Refuses every close in forced mode until a save succeeds, and tells the user with a
            // translated message.
            if (ForcedMode && !_saved)
            {
                e.Cancel = true;
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessNotice"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
            }
        }

        #endregion Events
    }
}
