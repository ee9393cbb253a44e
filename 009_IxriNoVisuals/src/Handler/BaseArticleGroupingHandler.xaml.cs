/*
 * A WPF dialog that creates or edits one article grouping: an article group, availability group or
 * web shop group. Both constructors call Initialize first, which loads the XAML, translates the
 * labels, fills the type and parent combo boxes and wires the commands and key gestures. Each
 * constructor then sets create or edit mode and fills the form. Save, Apply and the closing
 * handler all run IsValid and then Save, which copies the form into _currentGroup, records a
 * history entry and hands the group to StoringProcessor. The caller reads the outcome through
 * Saved and BaseArticleGroup after the window closes.
 */
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text;


namespace IxriNo.Visuals.Handler
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.Remoting;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using System.Windows.Controls;

    /// <summary>
    /// Interaktionslogik für BaseArticleGroupingHandler.xaml
    /// </summary>
    public partial class BaseArticleGroupingHandler : Window
    {
        #region Commands
        /// <summary>
        /// Each window has its own command instances, and HandleCommandBindings binds them to the
        /// buttons and key gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        #endregion

        #region Private Fields

        private DataCollection _dataCollection;
        private BaseArticleGroup _currentGroup;
        /// <summary>
        /// Create or Edit mode, which controls the branches in Save, AugmentItemByForm and
        /// EnableReadOnlyForm.
        /// </summary>
        public EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Holds the result of the most recent Save call, and Window_Closing uses it through Saved
        /// to skip the save prompt.
        /// </summary>
        private bool _saved;
       
        #endregion

        #region Public Properties
        public bool Saved
        {
            get { return _saved; }
        }
        public BaseArticleGroup BaseArticleGroup
        {
            get { return _currentGroup; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Create mode: ownerType picks the concrete group class, and a value other than the three
        /// handled leaves _currentGroup null.
        /// </summary>
        public BaseArticleGroupingHandler(Window owner, DataCollection dataCollection, OwnerType ownerType,  List<BaseArticleGroup> allGroups, bool allowChangeType = false)
        {
            Initialize(owner, dataCollection, allGroups, allowChangeType);

            if (ownerType == OwnerType.ArticleGroup)
            {
                _currentGroup = new ArticleGroup();
            }
            else if (ownerType == OwnerType.AvailabilityGroup)
            {
                _currentGroup = new AvailabilityGroup();
            }
            else if (ownerType == OwnerType.WebShopGroup)
            {
                _currentGroup = new WebShopGroup();
            }

            _editMode = EditMode.Create;
            // In create mode Apply starts disabled, and because CanApply mirrors this flag, Ctrl+S
            // is disabled too.
            ApplyButton.IsEnabled = false;
            ComboBoxArticleType.SelectedItem = ArticleType.Rental;
            // The group argument is null, so this call fills nothing and the form starts empty
            // except for the Rental default.
            RenderPropertiesContainerControl(null);

        }

        /// <summary>
        /// Edit mode: the passed group is edited in place, so Save changes the caller's instance.
        /// </summary>
        public BaseArticleGroupingHandler(Window owner, DataCollection dataCollection, BaseArticleGroup selectedBaseArticleGroup, List<BaseArticleGroup> allGroups, bool allowChangeType)
        {
            Initialize(owner, dataCollection, allGroups, allowChangeType);

            _currentGroup = selectedBaseArticleGroup;
            _editMode = EditMode.Edit;

            // This preselects the parent's article type, or null if there is no parent, but
            // RenderPropertiesContainerControl then replaces it with the group's own type.
            ComboBoxArticleType.SelectedItem = _currentGroup?.Parent?.ArticleType;
            RenderPropertiesContainerControl(selectedBaseArticleGroup);
        }

        #endregion

        #region CommandBindings

        /// <summary>
        /// Called once from Initialize. Calling it again would add duplicate bindings and gestures.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            // Cancel
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Apply
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            // CanApply makes the command's CanExecute follow the Apply button's IsEnabled, so
            // EnableReadOnlyForm and create mode also control the shortcut.
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Keygestures
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion

        #region CommandCanExecutes

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void CanCreateCostCenter(object sender, CanExecuteRoutedEventArgs e)
        {
            // Asks UserRightsController whether the current user's combined rights bitmask grants
            // CREATE on the cost center container.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE");
        }

        #endregion


        #region CommandExecuteds

        #endregion

        #region Private Methods
        /// <summary>
        /// Inits the logics and ui related fields
        /// </summary>
        private void Initialize(Window owner, DataCollection dataCollection, List<BaseArticleGroup> allGroups, bool allowChangeType)
        {
            // The generated controls must exist before any of the steps below touch them.
            InitializeComponent();
            _dataCollection = dataCollection;
            // The translator must be set before TranslateControls uses it.
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            Owner = owner;
            TranslateControls();

            ComboBoxArticleType.ItemsSource = ArticleType.GetTypes(false);
            if (!allowChangeType)
            {
                ComboBoxArticleType.IsEnabled = false;
            }
            // Fills the parent box with ComboBoxItems. RenderPropertiesContainerControl and
            // GetParentHashcodeFromForm expect each item's DataContext to be a group hashcode
            // string.
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(ComboBoxParent, allGroups, true, true);
            
            // Runs last, after the buttons exist and the combo boxes are filled.
            HandleCommandBindings();
        }
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Switches the form between read-only and editable. A notice is shown only when the form
        /// is read-only and a non-empty message is given, and hidden in every other case. Passing
        /// false re-enables Apply, except in create mode.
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

            // Fields
            TextBoxName.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            // Apply stays disabled in create mode even when the form is made editable.
            ApplyButton.IsEnabled = !isReadOnly && _editMode != EditMode.Create;

            // Dropdowns
            ComboBoxParent.IsEnabled = !isReadOnly;
        }

        private void AddItemsForComboBox(ComboBox comboBox, System.Collections.IList items, bool insertEmptyItem = false)
        {
            // The list is cleared first, so the method replaces earlier contents. An optional
            // empty string becomes the first entry, ahead of the items in their given order.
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
            // The title uses the same translation key for every group kind.
            Title = _controlTranslator.TranslateCode("AvailabilityGroupEditor");
            _controlTranslator.TranslateLabel(LabelParent, "FormParent");
            _controlTranslator.TranslateLabel(LabelArticleType, "FormArticleType");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Renders the propertiescontainer content and fills its properties and combobox selects
        /// </summary>
        private void RenderPropertiesContainerControl(BaseArticleGroup group)
        {
            // Does nothing unless a group is passed in edit mode.
            if (group != null && _editMode == EditMode.Edit)
            {
                // Set parent
                if (!string.IsNullOrEmpty(group.ParentHashcode))
                {
                    // A linear scan selects the first item whose hashcode equals ParentHashcode.
                    // If no item matches, the parent box stays unselected.
                    for (int i = 0; i < ComboBoxParent.Items.Count; i ++ )
                    {
                        ComboBoxItem item = (ComboBoxItem)ComboBoxParent.Items[i];
                        if (string.Compare((string)item.DataContext, group.ParentHashcode) == 0)
                        {
                            ComboBoxParent.SelectedItem = item;
                            break;
                        }
                    }
                }

                // Gathers the groups that must not be chosen as parent: the group itself and all
                // its descendants, which would form a cycle. It also adds availability groups
                // whose article type differs from this group's.
                List<BaseArticleGroup> childrenGroups = BaseArticleGroupController.GetAllChildrenOfGroup(group);
                childrenGroups.Add(group);
                foreach (BaseArticleGroup childGroup in _dataCollection.AvailabilityGroups)
                {
                    // Only groups from _dataCollection.AvailabilityGroups are checked here, and a
                    // null type on either side skips the comparison. For example, with this
                    // group's type value 1 and an availability group of value 2, the availability
                    // group is disabled.
                    if (childGroup.ArticleType != null && group.ArticleType != null && childGroup.ArticleType.NumericValue != group.ArticleType.NumericValue)
                    {
                        if (!childrenGroups.Contains(childGroup))
                        {
                            childrenGroups.Add(childGroup);
                        }
                    }
                }

                // Disables, rather than removes, each item whose hashcode matches a collected
                // group, so it still shows but cannot be selected.
                for (int j = 0; j < childrenGroups.Count; j++)
                {
                    for (int i = 0; i < ComboBoxParent.Items.Count; i++)
                    {
                        ComboBoxItem item = (ComboBoxItem)ComboBoxParent.Items[i];
                        if (string.Compare((string)item.DataContext, childrenGroups[j].Hashcode) == 0)
                        {
                            item.IsEnabled = false;
                        }
                    }
                }


                // Overrides the type the constructor selected from the parent.
                ComboBoxArticleType.SelectedItem = group.ArticleType;
                TextBoxName.Text = group.Name;
            }
        }

        private string GetParentHashcodeFromForm()
        {
            // Empty string means no parent is selected, and it is stored as the group's
            // ParentHashcode.
            string result = string.Empty;

            if (ComboBoxParent.SelectedItem != null)
            {
                result = (string)((ComboBoxItem)ComboBoxParent.SelectedItem).DataContext;
            }

            return result;
        }

        /// <summary>
        /// The form is valid if all mandatory fields are filled
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            // Collects every failure instead of stopping at the first one. For example, no type
            // and an empty name give two translated lines in errorMessage and return false.
            bool result = true;

            StringBuilder messageBuilder = new StringBuilder();
            if (ComboBoxArticleType.SelectedItem == null)
            {
                messageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidArticleType"));
                result = false;
            }
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                messageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                result = false;
            }

            errorMessage = messageBuilder.ToString();

            return result;
        }

        private bool Save()
        {
            // The form values are copied in before the mode branch, so both modes store what the
            // user entered.
            AugmentItemByForm(ref _currentGroup);
            if (_editMode == EditMode.Create)
            {
                // Contains the data to identify wether the database should create a new entry on store operation or not
                _currentGroup.IsStored = false;
                // Registers the new group in the data collection. A Save while still in create
                // mode runs this branch and the created-history entry again.
                _dataCollection.AddUnique(_currentGroup);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, _currentGroup.HistoryParticipatorType, _currentGroup);

            }
            else if (_editMode == EditMode.Edit)
            {
                // Marks the existing group as modified and logs an edit history entry.
                _currentGroup.HasChanged = true;
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, _currentGroup.HistoryParticipatorType, _currentGroup);
            }
            _currentGroup.IsLoaded = true;
            // Hands the group to the storing layer after all flags are set.
            StoringProcessor.HandleStorable(_currentGroup);

            // Always returns true, and any failure surfaces as an exception that the calling
            // handler logs.
            return true;
        }

        private void AugmentItemByForm(ref BaseArticleGroup groupToAugment)
        {
            groupToAugment.ParentHashcode = GetParentHashcodeFromForm();
            groupToAugment.ArticleType = (ArticleType)ComboBoxArticleType.SelectedItem;
            groupToAugment.Name = TextBoxName.Text;
            if (_editMode == EditMode.Create)
            {
               // The creator is only set in create mode. The last modifier is updated on every
               // save.
               groupToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            groupToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion

        #region EventHandling

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if(IsValid(ref errorMessage))
                {
                    // _saved is set before Close, so Window_Closing sees Saved as true and does
                    // not ask again.
                    _saved = Save();
                    if(_saved)
                    {
                        this.Close();
                    }
                }
                else
                {
                    // On invalid input the window stays open and the collected messages are shown.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                }
            }
            catch(Exception F)
            {
                // Exceptions, including those from Save, are logged and the window stays open.
                F.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch(Exception F)
            {
                F.Log();
            }
        }

        /// <summary>
        /// Saves without closing. Apply is disabled in create mode, so this normally runs on an
        /// existing group.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    _saved = Save();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                }
            }
            catch (Exception F)
            {
                F.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes any splash screen still shown, then brings this window to the front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch(Exception F)
            {
                F.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    // Gives focus back to the owner window after this one closes.
                    Owner.Activate();
                }
            }
            catch(Exception F)
            {
                F.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when the form is editable, the current user's setting is
                // on and nothing has been saved yet. Answering No closes without saving.
                if (ButtonSave.IsEnabled)
                {
                    // This reads the setting through the static DataCollection.CurrentInstance,
                    // not _dataCollection.
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                    {
                        if (!Saved)
                        {
                            MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                string errorMessage = null;
                                if (IsValid(ref errorMessage))
                                {
                                    // Cancels the close before saving, so if Save throws, the
                                    // catch logs the error and the window stays open. A successful
                                    // save then allows the close.
                                    e.Cancel = true;
                                    _saved = Save();
                                    e.Cancel = !_saved;
                                }
                                else
                                {
                                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                                    e.Cancel = true;
                                }
                            }
                            else if (messageBoxResult == MessageBoxResult.Cancel)
                            {
                                // Cancel keeps the window open with its unsaved changes.
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception F)
            {
                F.Log();
            }
        }
        #endregion

    }
}
