/*
 * A WPF dialog that creates or edits a SubGroupTemplate, which is a name plus a working list of
 * SubGroupTemplateSubGroup items shown in a tree user control. The constructor starts a new
 * template for the current user. AugmentForm loads an existing template instead, and
 * SetPositionSubGroups fills the list from position sub-groups and remaps their parent links. Tree
 * buttons and key gestures are bound to routed commands whose CanExecute handlers check the
 * read-only flag, the selection count and the "PROCESS"/"EDITPOSITIONSUBGROUPS" user right. Save
 * validates the name, writes a copy of the list into the template, registers it in the data
 * collection and hands it to StoringProcessor; the Save button, Apply and a confirmed close all go
 * through it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class SubGroupTemplateHandler : Window, IStorableHandlerUserControl<SubGroupTemplate>
    {
        //FIELDS
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true after a successful Save from the Save button, Apply or the closing question;
        /// Window_Closing reads it through Saved to skip asking again.
        /// </summary>
        private bool _saved;

        /// <summary>
        /// Obtained in Initialize and used only by TranslateControls.
        /// </summary>
        private ControlTranslator _controlTranslator;

        //PUBLIC PROPERTIES
        public SubGroupTemplate CurrentStorable { get; set; }
        /// <summary>
        /// Working list that every tree command edits. It is empty for a new template, replaced by
        /// AugmentForm, and cleared in place by SetPositionSubGroups.
        /// </summary>
        public List<SubGroupTemplateSubGroup> SubGroupTemplateSubGroups { get; set; } = new List<SubGroupTemplateSubGroup>();
        /// <summary>
        /// Set only through EnableReadOnlyForm; while true, the add, edit, delete and move
        /// CanExecute handlers all return false.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        public bool Saved => _saved;

        //COMMANDS

        #region Commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// These commands drive the tree user control's buttons; HandleCommandBindings connects
        /// them.
        /// </summary>
        public RoutedCommand CommandAddSubGroupFromTree = new RoutedCommand();
        public RoutedCommand CommandEditSubGroup = new RoutedCommand();
        public RoutedCommand CommandDeleteSubGroup = new RoutedCommand();
        public RoutedCommand CommandMoveSubGroupUp = new RoutedCommand();
        public RoutedCommand CommandMoveSubGroupDown = new RoutedCommand();

        #endregion Commands

        //Constructor
        public SubGroupTemplateHandler(DataCollection dataCollection)
        {
            // Initialize has to run first, because it creates the named controls through
            // InitializeComponent and sets _dataCollection, which the next lines read.
            Initialize(dataCollection);

            CurrentStorable = new SubGroupTemplate();
            CurrentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            CurrentStorable.IsLoaded = true;
            // A new template starts as unchanged and not stored; Save marks it changed later.
            CurrentStorable.HasChanged = false;
            CurrentStorable.IsStored = false;
            // CanApply mirrors this flag, so Apply and Ctrl+S stay blocked for a new template
            // until AugmentForm or EnableReadOnlyForm(false) enables the button.
            ApplyButton.IsEnabled = false;

            // ToList hands the tree its own list instance, so the tree is always re-fed after the
            // working list changes.
            SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
        }

        /// <summary>
        /// Loads an existing template into the form after construction and enables Apply, which
        /// stays disabled for a brand-new template.
        /// </summary>
        public void AugmentForm(SubGroupTemplate template)
        {

            ApplyButton.IsEnabled = true;

            CurrentStorable = template;

            TextBoxName.Text = CurrentStorable.Name;
            // The list is copied from the template, so adding and deleting only reach the
            // template's sub-groups when saving.
            SubGroupTemplateSubGroups = CurrentStorable.SubGroups.ToList();

            SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
        }

        /// <summary>
        /// Replaces the working list with new template items built from position sub-groups. Two
        /// passes are needed because a parent may appear after its child in the input.
        /// </summary>
        public void SetPositionSubGroups(IEnumerable<PositionSubGroup> groups)
        {
            SubGroupTemplateSubGroups.Clear();

            // Maps each source group's Hashcode to the Hashcode of the item built from it; if a
            // source hashcode repeats, the indexer keeps the last mapping.
            Dictionary<string, string> hashcodeDictionary = new Dictionary<string, string>();

            foreach (var group in groups)
            {
                // The parent hashcode copied here still points at a source group; the second pass
                // translates it. The source Hashcode itself is not copied.
                SubGroupTemplateSubGroup newSubGroup = new SubGroupTemplateSubGroup
                {
                    Name = group.Name,
                    ParentPositionSubGroupHashcode = group.ParentPositionSubGroupHashcode,
                    Order = group.Order,
                };

                hashcodeDictionary[group.Hashcode] = newSubGroup.Hashcode;
                SubGroupTemplateSubGroups.Add(newSubGroup);
            }

            // Example: source A (hashcode a1) becomes A' with hashcode x, and its child B has
            // parent a1. B' then gets parent hashcode x and parent object A'. A parent hashcode
            // missing from the map becomes null, which turns the item into a root.
            foreach (SubGroupTemplateSubGroup group in SubGroupTemplateSubGroups.ToList())
            {
                if (!string.IsNullOrEmpty(group.ParentPositionSubGroupHashcode))
                {
                    group.ParentPositionSubGroupHashcode = hashcodeDictionary.GetValueOrDefault(group.ParentPositionSubGroupHashcode, null);
                }

                // The object reference is resolved by hashcode within the new list; when no item
                // carries that hashcode, the parent becomes null.
                group.ParentPositionSubGroup = 
                    SubGroupTemplateSubGroups.FirstOrDefault(gr => gr.Hashcode == group.ParentPositionSubGroupHashcode);
            }

            SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
        }

        //Handle Command Bindings
        public void HandleCommandBindings()
        {
            // Save and Cancel have no CanExecute handler, so WPF treats both commands as always
            // executable.
            CommandBinding commandBinding01 = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBinding01);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBinding02 = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBinding02);
            ButtonCancel.Command = CommandCancel;

            // Apply's availability comes from CanApply, which reads the Apply button's own
            // IsEnabled value.
            CommandBinding commandBinding03 = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBinding03);
            ApplyButton.Command = CommandApply;

            CommandBinding commandBinding04 = new CommandBinding(CommandAddSubGroupFromTree, CommandAddSubGroupFromTree_Executed, CanAddSubGroup);
            CommandBindings.Add(commandBinding04);
            SubGroupTreeViewUserControl.ButtonNew.Command = CommandAddSubGroupFromTree;

            CommandBinding commandBinding05 = new CommandBinding(CommandEditSubGroup, CommandEditSubGroup_Executed, CanEditSubGroup);
            CommandBindings.Add(commandBinding05);
            SubGroupTreeViewUserControl.ButtonEdit.Command = CommandEditSubGroup;

            CommandBinding commandBinding06 = new CommandBinding(CommandDeleteSubGroup, CommandDeleteSubGroup_Executed, CanDeleteSubGroup);
            CommandBindings.Add(commandBinding06);
            SubGroupTreeViewUserControl.ButtonDelete.Command = CommandDeleteSubGroup;

            // Move up and move down reuse CanEditSubGroup, so they also need exactly one selected
            // item and the edit right.
            CommandBinding commandBinding07 = new CommandBinding(CommandMoveSubGroupUp, CommandMoveSubGroupUp_Executed, CanEditSubGroup);
            CommandBindings.Add(commandBinding07);
            SubGroupTreeViewUserControl.ButtonMoveUp.Command = CommandMoveSubGroupUp;
            // The move buttons of the tree control are made visible explicitly for this dialog.
            SubGroupTreeViewUserControl.ButtonMoveUp.Visibility = Visibility.Visible;

            CommandBinding commandBinding08 = new CommandBinding(CommandMoveSubGroupDown, CommandMoveSubGroupDown_Executed, CanEditSubGroup);
            CommandBindings.Add(commandBinding08);
            SubGroupTreeViewUserControl.ButtonMoveDown.Command = CommandMoveSubGroupDown;
            SubGroupTreeViewUserControl.ButtonMoveDown.Visibility = Visibility.Visible;

            //Keygestures
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, ModifierKeys.Control, CommandApply);
            // Ctrl+S applies without closing, Ctrl+Return saves and closes, and Escape goes
            // through Cancel, so the closing question can still appear.
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Adding needs no selection, only write access and the user right.
        /// </summary>
        private void CanAddSubGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                !IsReadOnly &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");
        }

        /// <summary>
        /// With zero or several items selected, edit and move are unavailable.
        /// </summary>
        private void CanEditSubGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                !IsReadOnly &&
                SubGroupTreeViewUserControl.SelectedGroups.Count == 1 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");
        }

        /// <summary>
        /// Uses the same checks as edit. The rule that at least one item must remain is enforced in
        /// the execute handler, so the delete button stays enabled when only one item is left.
        /// </summary>
        private void CanDeleteSubGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            SubGroupBase subGroupTemplateSubGroup = SubGroupTreeViewUserControl.SelectedGroups.FirstOrDefault();

            e.CanExecute =
                !IsReadOnly &&
                SubGroupTreeViewUserControl.SelectedGroups.Count == 1 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITIONSUBGROUPS");
        }

        //Initialize
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            // Culture and translator are set up before TranslateControls runs.
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            // The tree is told which item type it holds before it receives any list.
            SubGroupTreeViewUserControl.Initialize<SubGroupTemplateSubGroup>(dataCollection);

            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Switches the form between editable and read-only. The notice is shown only for read-only
        /// mode with a non-empty message and is hidden in every other case.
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
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = isReadOnly;

            // Leaving read-only mode also enables Apply, even for a new template.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Always returns true; Save relies on FormIsValid instead.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        #region Helper

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleSubGroupTemplateHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Collects one translated message line per failed check. At present the only check is a
        /// name that is null or empty, so a name made only of spaces passes.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool reVal = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                reVal = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = errorMessageBuilder.ToString();

            return reVal;
        }
        #endregion Helper

        #region Commands Executes

        /// <summary>
        /// Opens the item dialog modally and gives it the working list. ShowDialog blocks until
        /// that dialog closes, and its Saved flag decides whether the new item is added.
        /// </summary>
        private void CommandAddSubGroupFromTree_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SubgroupTemplateSubgroupHandler handler = new SubgroupTemplateSubgroupHandler(_dataCollection, SubGroupTemplateSubGroups);
                handler.Owner = this;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // int.MaxValue means no existing item has a higher Order; this handler does
                    // not renumber.
                    handler.CurrentStorable.Order = int.MaxValue;
                    SubGroupTemplateSubGroups.Add(handler.CurrentStorable);

                    SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the dialog stays open and usable.
                ex.Log();
            }
        }

        private void CommandEditSubGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With nothing selected, or with a selection of another type, the as-cast yields
                // null and nothing happens.
                SubGroupTemplateSubGroup currentItem = SubGroupTreeViewUserControl.SelectedGroups.FirstOrDefault() as SubGroupTemplateSubGroup;

                if (currentItem != null)
                {
                    SubgroupTemplateSubgroupHandler handler = new SubgroupTemplateSubgroupHandler(_dataCollection, SubGroupTemplateSubGroups);
                    handler.AugmentForm(currentItem);
                    handler.Owner = this;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        // The edited item is not added again. The tree is rebuilt from the working
                        // list, and the handler's CurrentStorable is selected again.
                        SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
                        SubGroupTreeViewUserControl.SelectSubGroups(new List<SubGroupBase>() { handler.CurrentStorable });
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteSubGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SubGroupTemplateSubGroup currentItem = SubGroupTreeViewUserControl.SelectedGroups.FirstOrDefault() as SubGroupTemplateSubGroup;

                //At least one sub group have to be present
                if (currentItem != null && SubGroupTemplateSubGroups.Count > 1)
                {
                    // Nothing is deleted unless the user answers Yes; MessageBoxResult.None is
                    // passed as the last argument.
                    if (PopupControls.YesNoDialogue(
                        this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionDeleteSubGroup"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionDeleteSubGroupHeadline"),
                        MessageBoxResult.None) == MessageBoxResult.Yes
                        )
                    {
                        // Only the selected item is removed; its children move up to its parent.
                        foreach (SubGroupTemplateSubGroup child in SubGroupTemplateSubGroups.Where(gr => gr.ParentPositionSubGroupHashcode == currentItem.Hashcode).ToList())
                        {
                            // Example: with A as the parent of B and B as the parent of C,
                            // deleting B makes C a child of A. A deleted root's children become
                            // roots.
                            child.ParentPositionSubGroupHashcode = currentItem.ParentPositionSubGroupHashcode;
                            child.ParentPositionSubGroup = currentItem.ParentPositionSubGroup;
                        }
                        SubGroupTemplateSubGroups.Remove(currentItem);
                        SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandMoveSubGroupUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SubGroupTemplateSubGroup currentItem = SubGroupTreeViewUserControl.SelectedGroups.FirstOrDefault() as SubGroupTemplateSubGroup;

                // The controller gets a new list that holds the same item objects.
                // CleanUpSubGroupOrderNumbers then runs over all items, not just the siblings.
                PositionController.MoveSubGroupUp(SubGroupTemplateSubGroups.OfType<SubGroupTemplateSubGroup>().ToList(), currentItem);
                PositionController.CleanUpSubGroupOrderNumbers(SubGroupTemplateSubGroups.Cast<SubGroupBase>().ToList());

                // The selection is read before AugmentForm rebuilds the tree and is then restored,
                // so the moved item stays selected.
                SubGroupBase selectedSubGroup = SubGroupTreeViewUserControl.SelectedGroups.FirstOrDefault();
                SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
                SubGroupTreeViewUserControl.SelectSubGroups(new List<SubGroupBase>() { selectedSubGroup });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandMoveSubGroupDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SubGroupTemplateSubGroup currentItem = SubGroupTreeViewUserControl.SelectedGroups.FirstOrDefault() as SubGroupTemplateSubGroup;

                // Same steps as moving up. The list here is built with Cast rather than OfType,
                // which yields the same items for this typed list.
                PositionController.MoveSubGroupDown(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList(), currentItem);
                PositionController.CleanUpSubGroupOrderNumbers(SubGroupTemplateSubGroups.Cast<SubGroupBase>().ToList());

                SubGroupBase selectedSubGroup = SubGroupTreeViewUserControl.SelectedGroups.FirstOrDefault();
                SubGroupTreeViewUserControl.AugmentForm(SubGroupTemplateSubGroups.Cast<SubGroupTemplateSubGroup>().ToList());
                SubGroupTreeViewUserControl.SelectSubGroups(new List<SubGroupBase>() { selectedSubGroup });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Commands Executes

        #region Button Events

        /// <summary>
        /// The dialog closes only when Save succeeds; on a validation failure, Save has already
        /// shown the popup and the window stays open.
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
        /// Returns false and shows the collected validation errors when the form is invalid.
        /// Otherwise it takes the name from the text box and marks the template changed and last
        /// modified by the current user, even if nothing was edited. Save does not set _saved
        /// itself; each caller does that.
        /// </summary>
        public bool Save()
        {
            bool reVal = false;
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                CurrentStorable.Name = TextBoxName.Text;

                CurrentStorable.HasChanged = true;
                CurrentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // Hands over a copy of the list, so later edits in this dialog only reach the
                // template when saved again.
                CurrentStorable.SubGroups = SubGroupTemplateSubGroups.ToList();

                // The template is registered in the shared collection before StoringProcessor
                // handles it.
                _dataCollection.SubGroupTemplates.AddUnique(CurrentStorable);

                StoringProcessor.HandleStorable(CurrentStorable);

                reVal = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return reVal;
        }

        /// <summary>
        /// Close raises Window_Closing, so cancelling can still bring up the save question when
        /// there are unsaved changes.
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
        /// Saves without closing. Once this succeeds, Saved stays true, so Window_Closing no longer
        /// asks, even after later edits.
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

        #endregion Button Events

        #region Window Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once the window has loaded, and the window then
                // takes focus.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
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
                // Returns focus to the owning window, if one was set, once this dialog is gone.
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
        /// Asks only when Save is enabled, the user's ShowSaveQuestionOnClosing preference is on
        /// and nothing has been saved yet. That preference is read from
        /// DataCollection.CurrentInstance, not from _dataCollection.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult userInputResult = PopupControls.YesNoCancelDialogue(
                        this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (userInputResult == MessageBoxResult.Yes)
                    {
                        // A failed Save cancels the close, so invalid input is not silently
                        // discarded.
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (userInputResult == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open. No closes it without saving, because
                        // e.Cancel stays false.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }


        }

        #endregion Window Events
    }
}
