/*
 * Shows a WPF window that creates a new PersonUser or edits an existing one: it picks the user's
 * parent in the agent hierarchy and a user team, and offers in-place create, rename and delete of
 * teams. Both constructors call Initialize to build the controls, translations, parent list,
 * command bindings and team list, then set the edit mode and fill the form. Save and Apply copy
 * the form onto the user, record a history entry and enqueue the user on the data collection's
 * Storables; Save then closes the window. After closing, the caller reads Saved and PersonUser to
 * learn the outcome.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Brushes = System.Windows.Media.Brushes;

namespace CyraRex.Handler
{
    public partial class AgentHierarchyHandler : Window
    {
        // Local data
        private DataCollection _dataCollection;
        /// <summary>
        /// In New mode this is a fresh instance built by the constructor. In Edit mode it is the
        /// caller's own object, so Save changes that object in place.
        /// </summary>
        private PersonUser _currentPersonUser;
        /// <summary>
        /// Set once by the constructor. Save uses it to choose between adding the user to the
        /// collection and marking it changed; the form is filled only in Edit mode.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Holds the result of the last Save. Window_Closing reads it through Saved, so after a
        /// Save or Apply the close question is skipped.
        /// </summary>
        private bool _saved;
        public bool Saved { get => _saved; }
        public PersonUser PersonUser { get => _currentPersonUser; }

        /// <summary>
        /// Each window creates its own commands. HandleCommandBindings and
        /// InitializeSimpleRessourceNoticeCategory bind them with CanExecute handlers tied to
        /// IsReadOnly, so buttons and key gestures share the same enablement.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewCategory = new RoutedCommand();
        public RoutedCommand CommandEditCategory = new RoutedCommand();
        public RoutedCommand CommandSaveCategory = new RoutedCommand();
        public RoutedCommand CommandDeleteCategory = new RoutedCommand();
        #region Constructors
        public AgentHierarchyHandler(Window owner, DataCollection dataCollection)
        {
            Initialize(owner, dataCollection);

            _currentPersonUser = new PersonUser(dataCollection.Configuration, dataCollection.Client);
            _editMode = EditMode.New;

            // CanApply reports this flag, so the Apply command and its Ctrl+S gesture are also off
            // for a new user, until EnableReadOnlyForm(false) turns it back on.
            ApplyButton.IsEnabled = false;

            // With null, RenderPropertiesContainerControl changes nothing, so a new user starts
            // with an empty form: no parent selected and the blank team entry selected.
            RenderPropertiesContainerControl(null);
        }

        public AgentHierarchyHandler(Window owner, DataCollection dataCollection, PersonUser selectedPersonUser)
        {
            Initialize(owner, dataCollection);

            _currentPersonUser = selectedPersonUser;
            _editMode = EditMode.Edit;

            // Runs after Initialize has filled the parent list and team list, because it searches
            // and selects items in both.
            RenderPropertiesContainerControl(selectedPersonUser);
        }
        #endregion

        /// <summary>
        /// Key gestures go through the same commands as the buttons: Ctrl+S applies, Ctrl+Enter
        /// saves and closes, Escape cancels. Each therefore obeys the same CanExecute rule, and
        /// Save is refused while read-only.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #region Initialization
        /// <summary>
        /// InitializeComponent must run first, because every later step touches controls declared
        /// in XAML. The parent combo box is filled here, before either constructor calls
        /// RenderPropertiesContainerControl, which searches its items.
        /// </summary>
        private void Initialize(Window owner, DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            _controlTranslator = ControlTranslator.Instance(dataCollection);
            Owner = owner;
            TranslateControls();
            // Fills ComboBoxParent with ComboBoxItem entries. RenderPropertiesContainerControl and
            // GetParentHashcodeFromForm cast each entry's DataContext to a hashcode string.
            AgentsHierarchyController.AugmentHierachicalComboBoxByPersonUsers(ComboBoxParent, _dataCollection.PersonUser.ToList(), true);

            HandleCommandBindings();
            
            InitializeSimpleRessourceNoticeCategory();
        }

        public bool IsReadOnly
        {
            get; private set;
        }

        /// <summary>
        /// Enable/Disable Form if Read-Only mode is enabled
        /// </summary>
        /// <param name="isReadOnly"></param>
        /// <param name="readOnlyMessage"></param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // IsReadOnly feeds the CanExecute handlers of the save and team commands. The notice
            // grid is shown only when read-only and a non-empty message is given; otherwise it is
            // collapsed.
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

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            ComboBoxParent.IsEnabled = !isReadOnly;
        }

        private void AddItemsForComboBox(ComboBox comboBox, System.Collections.IList items, bool insertEmptyItem = false)
        {
            comboBox.Items.Clear();

            if (insertEmptyItem)
            {
                comboBox.Items.Add("");
            }

            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("AgentsHierarchy");

            _controlTranslator.TranslateLabel(LabelParent, "FormParentAgent");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            SimpleRessourceCategory.Label.Content = _dataCollection.GetTranslation("FormPersonuserTeam");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        /// <summary>
        /// Prefills the form in Edit mode. It selects the first parent item whose hashcode matches
        /// ParentHashcode, then disables the user and every descendant in the parent list so no
        /// choice can create a cycle. For example, when editing A, with child B and grandchild C,
        /// the items for A, B and C become disabled.
        /// </summary>
        private void RenderPropertiesContainerControl(PersonUser personUser)
        {
            if (personUser != null && _editMode == EditMode.Edit)
            {
                if (!String.IsNullOrEmpty(personUser.ParentHashcode))
                {
                    for (int i = 0; i < ComboBoxParent.Items.Count; i++)
                    {
                        ComboBoxItem comboBoxItem = (ComboBoxItem)ComboBoxParent.Items[i];
                        if (String.Compare((string)comboBoxItem.DataContext, personUser.ParentHashcode) == 0)
                        {
                            ComboBoxParent.SelectedItem = comboBoxItem;
                            break;
                        }
                    }
                }

                List<PersonUser> childPersonUsers =
                    PersonUser.GetAllChildrenOfPersonUser(personUser);
                // Adding the user itself stops it from being chosen as its own parent.
                childPersonUsers.Add(personUser);

                for (int i = 0; i < childPersonUsers.Count; i++)
                {
                    for (int j = 0; j < ComboBoxParent.Items.Count; j++)
                    {
                        ComboBoxItem comboBoxItem = (ComboBoxItem)ComboBoxParent.Items[j];
                        if (String.Compare((string)comboBoxItem.DataContext, childPersonUsers[i].Hashcode) == 0)
                        {
                            comboBoxItem.IsEnabled = false;
                        }
                    }
                }

                // The team list already exists from Initialize, so this selection replaces the
                // blank entry chosen there.
                SimpleRessourceCategory.ComboBox.SelectedItem = personUser.UserTeam;
	                
                LabelNameValue.Content = personUser.Username;
            }
        }

        /// <summary>
        /// Returns String.Empty rather than null when no parent is selected. AugmentItemByForm
        /// stores this value directly as ParentHashcode.
        /// </summary>
        private string GetParentHashcodeFromForm()
        {
            string parentHashcode = String.Empty;
            if (ComboBoxParent.SelectedItem != null)
            {
                parentHashcode = (string)((ComboBoxItem)ComboBoxParent.SelectedItem).DataContext;
            }

            return parentHashcode;
        }

        /// <summary>
        /// Notice Category Handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanCreateNoticeCategory(object sender, CanExecuteRoutedEventArgs e)
        {
            // All team commands share this read-only rule; the Save binding reuses the create
            // check.
            e.CanExecute = !IsReadOnly;
        }

        private void CanEditNoticeCategory(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanDeleteNoticeCategory(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        /// <summary>
        /// New, Edit and Delete go to the embedded control's own handlers. Save goes to
        /// ButtonSaveCategory_Click here, which adds to _dataCollection.UserTeams and stores the
        /// team.
        /// </summary>
        private void InitializeSimpleRessourceNoticeCategory()
        {
            CommandBinding commandBindingNewNoticeCategory = new CommandBinding(CommandNewCategory, SimpleRessourceCategory.ButtonNew_Click, CanCreateNoticeCategory);
            CommandBindings.Add(commandBindingNewNoticeCategory);
            SimpleRessourceCategory.ButtonNew.Command = CommandNewCategory;

            CommandBinding commandBindingEditNoticeCategory = new CommandBinding(CommandEditCategory, SimpleRessourceCategory.ButtonEdit_Click, CanEditNoticeCategory);
            CommandBindings.Add(commandBindingEditNoticeCategory);
            SimpleRessourceCategory.ButtonEdit.Command = CommandEditCategory;

            CommandBinding commandBindingSaveNoticeCategory = new CommandBinding(CommandSaveCategory, ButtonSaveCategory_Click, CanCreateNoticeCategory);
            CommandBindings.Add(commandBindingSaveNoticeCategory);
            SimpleRessourceCategory.ButtonSave.Command = CommandSaveCategory;

            CommandBinding commandBindingDeleteNoticeCategory = new CommandBinding(CommandDeleteCategory, SimpleRessourceCategory.ButtonDelete_Click, CanDeleteNoticeCategory);
            CommandBindings.Add(commandBindingDeleteNoticeCategory);
            SimpleRessourceCategory.ButtonDelete.Command = CommandDeleteCategory;

            SetComboBoxCategoryItemsSourceWithEmptyEntry(true);
        }

        /// <summary>
        /// Builds a new list on each call, so added or renamed teams appear. Index 0 holds a blank
        /// UserTeam as the no-team entry. For example, teams "Sales" and "Admin" give [blank,
        /// Admin, Sales].
        /// </summary>
        private void SetComboBoxCategoryItemsSourceWithEmptyEntry(bool selectEmpty)
        {
            List<UserTeam> sortedList = _dataCollection.UserTeams.OrderBy(nc => nc.Name).ToList();
            sortedList.Insert(0, new UserTeam());

            SimpleRessourceCategory.ComboBox.ItemsSource = sortedList;

            if (selectEmpty)
                SimpleRessourceCategory.ComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// In New mode it creates, stores and selects a team. Otherwise it renames the selected
        /// team and stores it. An exception is logged and skips RessourceChooseMode, so the control
        /// stays in its editing state.
        /// </summary>
        private void ButtonSaveCategory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SimpleRessourceCategory.EditMode == EditMode.New)
                {
                    //Create New NoticeCategory
                    UserTeam noticeCategory = new UserTeam();
                    noticeCategory.IsLoaded = true;
                    noticeCategory.Name = SimpleRessourceCategory.TextBox.Text;
                    _dataCollection.UserTeams.Add(noticeCategory);
                    StoringProcessor.HandleStorable(noticeCategory);

                    // false leaves the selection alone, because the new team is selected
                    // explicitly on the next line.
                    SetComboBoxCategoryItemsSourceWithEmptyEntry(false);

                    SimpleRessourceCategory.ComboBox.SelectedItem = noticeCategory;
                }
                else
                {
                    //Rename existing NoticeCategory
                    SimpleRessourceCategory.SelectedStorable.HasChanged = true;
                    SimpleRessourceCategory.SelectedStorable.Name = SimpleRessourceCategory.TextBox.Text;
                    StoringProcessor.HandleStorable(SimpleRessourceCategory.SelectedStorable);

                    // The hashcode is read before the list is rebuilt, because the rebuild resets
                    // the selection to the blank entry. The renamed team is then looked up again
                    // by hashcode and reselected.
                    string hashcodeChangedNoticeCategory = SimpleRessourceCategory.SelectedStorable.Hashcode;
                    SetComboBoxCategoryItemsSourceWithEmptyEntry(true);
                    SimpleRessourceCategory.ComboBox.SelectedItem = _dataCollection.GetNoticeCategory(hashcodeChangedNoticeCategory);
                }

                SimpleRessourceCategory.RessourceChooseMode();
            }
            catch (Exception ex) { ex.Log(); }
        }
        #region Storing
        /// <summary>
        /// Returns true whenever no exception is thrown; callers treat false as a failed save.
        /// Every call enqueues the user on Storables again, so each Apply queues it once more.
        /// </summary>
        private bool Save()
        {
            if (_editMode == EditMode.New)
            {
                AugmentItemByForm(ref _currentPersonUser);
                // A new user is marked as not stored, while an edited one is marked HasChanged;
                // both then go through the same queue.
                _currentPersonUser.IsStored = false;
                _dataCollection.PersonUser.Add(_currentPersonUser);

                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Agent, _currentPersonUser);
            }

            else if (_editMode == EditMode.Edit)
            {
                AugmentItemByForm(ref _currentPersonUser);
                _currentPersonUser.HasChanged = true;
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Agent, _currentPersonUser);
            }

            _currentPersonUser.IsLoaded = true;

            _dataCollection.Storables.Enqueue(_currentPersonUser);

            return true;
        }

        /// <summary>
        /// CreatedByHashcode is set only for new users, while LastModifiedByHashcode is updated on
        /// every save. The blank team entry is itself a UserTeam, so choosing it assigns that empty
        /// object rather than null.
        /// </summary>
        private void AugmentItemByForm(ref PersonUser personUserToAugment)
        {
            personUserToAugment.ParentHashcode = GetParentHashcodeFromForm();

            if (_editMode == EditMode.New)
            {
                personUserToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            personUserToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            personUserToAugment.UserTeam = SimpleRessourceCategory.SelectedStorable as UserTeam;
        }
        #endregion
        #region Eventhandling
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting _saved before Close lets Window_Closing see Saved as true and skip the
                // close question, so the user is not saved twice.
                _saved = Save();
                if (_saved)
                    Close();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Unlike Save, Apply keeps the window open, so further edits can follow and be applied or
        /// saved again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _saved = Save();
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Ends any splash screen still showing and brings this window to the front once it has
        /// loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true, null);
                Activate();
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Returns focus to the owner window passed to the constructor, if there is one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only when saving is allowed (ButtonSave enabled), the
                // current user's setting asks for it, and nothing has been saved yet. Yes saves
                // and cancels closing if the save fails, No closes without saving, and Cancel
                // keeps the window open.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        _saved = Save();
                        if (!_saved)
                            e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }

            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion
    }
}
