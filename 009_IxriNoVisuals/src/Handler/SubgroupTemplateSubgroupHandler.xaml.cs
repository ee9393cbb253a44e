/*
 * Dialog window that edits one SubGroupTemplateSubGroup: the constructor builds an indented list
 * of possible parent groups, AugmentForm copies a storable into the controls, and Save copies the
 * control values back onto that same object. Save, Apply and Cancel run through routed commands
 * with keyboard shortcuts; Save closes the window on success, while Apply keeps it open. Closing
 * an unsaved, editable form can ask whether to save first. EnableReadOnlyForm switches off editing
 * of the name and parent and disables saving. The constructor must run before AugmentForm, because
 * AugmentForm looks up the parent in the list built there.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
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
    public partial class SubgroupTemplateSubgroupHandler : Window, IStorableHandlerUserControl<SubGroupTemplateSubGroup>
    {
        DataCollection _dataCollection;
        /// <summary>
        /// Set to true once Save succeeds through the Save button, Apply or the closing dialog;
        /// Window_Closing then skips its save question.
        /// </summary>
        bool _saved;
        EditMode _editMode;
        /// <summary>
        /// Pairs of display text and group that feed the parent combo box; a tuple's position in
        /// this list is the combo box index used by AugmentForm.
        /// </summary>
        List<Tuple<string, SubGroupTemplateSubGroup>> tuples;
        ControlTranslator _controlTranslator;
        public bool IsReadOnly { get; private set; }
        public bool Saved { get { return _saved; } }
        public EditMode EditMode { get { return _editMode; } }
        /// <summary>
        /// Starts as a new instance so Save can write into it even if AugmentForm is never called.
        /// </summary>
        public SubGroupTemplateSubGroup CurrentStorable { get; private set; } = new SubGroupTemplateSubGroup();

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public SubgroupTemplateSubgroupHandler(
            DataCollection dataCollection,
            List<SubGroupTemplateSubGroup> allGroups)
        {
            // Must run first: it calls InitializeComponent, which creates ComboBoxParentSubGroup
            // that is filled at the end of the constructor.
            Initialize(dataCollection);
            // Order numbers are tidied by PositionController before the groups are sorted by Order
            // below.
            PositionController.CleanUpSubGroupOrderNumbers(allGroups.Cast<SubGroupBase>().ToList());
            tuples = new List<Tuple<string, SubGroupTemplateSubGroup>>();
            // Leading entry with empty text and a null group stands for "no parent"; Save turns it
            // into a null parent and a null parent hashcode.
            tuples.Add(new Tuple<string, SubGroupTemplateSubGroup>("", null));
            foreach (var group in allGroups.OrderBy(g => g.Order))
            {
                // Depth is the number of path objects PositionController returns for this group
                // within all groups.
                var depth = PositionController.GetPositionSubGroupPathObjects(group, allGroups.Cast<SubGroupBase>().ToList()).Count();

                // Two non-breaking spaces per level below the first: depth 1 gets no padding, and
                // depth 3 runs the loop for i = 1 and 2, giving four spaces before the name.
                StringBuilder leftPadding = new StringBuilder();
                for (int i = 1; i < depth; i++)
                {
                    leftPadding.Append((char)(160)); //unicode - non-breakable space
                    leftPadding.Append((char)(160)); //unicode - non-breakable space
                }

                var displayString = string.Format("{0}{1}", leftPadding.ToString(), group.Name);

                tuples.Add(new Tuple<string, SubGroupTemplateSubGroup>(displayString, group));
            }
            ComboBoxParentSubGroup.ItemsSource = tuples;
        }

        public void AugmentForm(SubGroupTemplateSubGroup subGroupTemplateSubGroup)
        {
            this.CurrentStorable = subGroupTemplateSubGroup;

            // Finds the tuple whose group equals the current parent; a null parent matches the
            // leading empty entry, so index 0. If the parent is not in the list, FirstOrDefault
            // yields null, IndexOf returns -1 and nothing is selected.
            ComboBoxParentSubGroup.SelectedIndex = this.tuples.IndexOf(this.tuples.FirstOrDefault(t => t.Item2 == this.CurrentStorable.ParentPositionSubGroup));
            TextBoxName.Text = this.CurrentStorable.Name;
            TextBoxShortDescription.Text = this.CurrentStorable.ShortDescription;
            CheckBoxHideInTimeTracking.IsChecked = this.CurrentStorable.HideInTimeTracking;
            CheckBoxHideInEmploymentOverview.IsChecked = this.CurrentStorable.HideInEmploymentOverview;
            CheckBoxIsHidden.IsChecked = this.CurrentStorable.IsHidden;
            CheckBoxSummarizeInDeploymentCustomerExport.IsChecked = this.CurrentStorable.SummarizeInDeploymentCustomerExport;

        }

        /// <summary>
        /// Die Standarddialoge überschreiben und abfangen
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save is gated by CanSave, so read-only mode blocks both the button and its shortcut;
            // Cancel has no CanExecute handler and is always available.
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingAbort = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingAbort);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly;
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Follows ApplyButton.IsEnabled, which EnableReadOnlyForm sets to the opposite of the
            // read-only flag.
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Sprachunterstützung 
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            // Has to come before translation and command bindings, which use the named controls it
            // creates.
            InitializeComponent();

            // Sprache und Kultur aktivieren

            this._dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            this._controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();
            HandleCommandBindings();
        }


        private void TranslateControls()
        {
            // The window title uses the same translation key as the position subgroup handler.
            _controlTranslator.TranslateWindow(this, "TitlePositionSubGroupHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelParentSubGroup, "FormParentSubGroup");

            _controlTranslator.TranslateLabel(LabelShortDescription, "FormDescription");

            _controlTranslator.TranslateLabel(LabelIsHidden, "FormSubGroupHideOnPrintout");
            _controlTranslator.TranslateLabel(LabelHideInTimeTracking, "FormSubGroupHideInTimeTracking");
            _controlTranslator.TranslateLabel(LabelHideInEmploymentOverview, "FormSubGroupHideInEmploymentOverview");
            _controlTranslator.TranslateLabel(LabelSummarizeInDeploymentCustomerExport, "FormSubGroupSummarizeInDeploymentCustomerExport");

            _controlTranslator.TranslateCheckBoxToolTip(CheckBoxHideInTimeTracking, "ToolTipHideInTimeTracking");
            _controlTranslator.TranslateCheckBoxToolTip(CheckBoxSummarizeInDeploymentCustomerExport, "ToolTipSummarizeInDeploymentCustomerExport");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");

        }

        /// <summary>
        /// explicite Rückgabe der Eingaben in der Form und Durchführung vordefinierter Plausibilitäten
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            // The only check is a non-empty name; a name made only of spaces passes. Messages are
            // collected line by line, so further checks can add their own text.
            bool isValid = true;
            StringBuilder messages = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                messages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = messages.ToString();
            return isValid;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes only on success; if validation fails, Save has already shown the error
                // popup and the window stays open.
                if (this.Save())
                {
                    this._saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged together with the storable being edited, and the window
                // stays open.
                ex.Log(CurrentStorable);
            }
        }

        public bool Validate()
        {
            string errorMessage = string.Empty;
            // Runs the same check as Save but discards the message and shows no popup.
            return this.FormIsValid(ref errorMessage);
        }

        public bool Save()
        {
            bool result = false;
            string errorMessage = string.Empty;
            if (this.FormIsValid(ref errorMessage))
            {

                // Form values are written into CurrentStorable itself; the method changes only
                // that object and returns whether the form was valid.
                CurrentStorable.Name = TextBoxName.Text;
                var currentStorableParent = ComboBoxParentSubGroup.SelectedItem as Tuple<string, SubGroupTemplateSubGroup>;
                // Hashcode and reference are set together; the leading empty tuple, or no
                // selection, gives null for both through the null-conditional operators.
                CurrentStorable.ParentPositionSubGroupHashcode = currentStorableParent?.Item2?.Hashcode;
                CurrentStorable.ParentPositionSubGroup = currentStorableParent?.Item2;
                CurrentStorable.ShortDescription = TextBoxShortDescription.Text;
                CurrentStorable.HideInTimeTracking = CheckBoxHideInTimeTracking.IsChecked.Value;
                CurrentStorable.HideInEmploymentOverview = CheckBoxHideInEmploymentOverview.IsChecked.Value;
                CurrentStorable.IsHidden = CheckBoxIsHidden.IsChecked.Value;
                CurrentStorable.SummarizeInDeploymentCustomerExport = CheckBoxSummarizeInDeploymentCustomerExport.IsChecked.Value;

                // Insert records the creator; Change marks the object as changed only if it is
                // already stored. The last modifier is set in every case.
                if (_editMode == EditMode.Insert)
                    CurrentStorable.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                else if (_editMode == EditMode.Change && CurrentStorable.IsStored)
                    CurrentStorable.HasChanged = true;

                CurrentStorable.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;

                result = true;
            }
            else
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);

            return result;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which may still ask whether to save.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
           
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply saves but leaves the window open; setting _saved keeps a later close from
                // asking again.
                if (this.Save())
                    _saved = true;
                  
                    }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
          
            }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped before activation so the dialog comes to the front.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
         
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the owning window, if there is one.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question is asked only when saving is enabled (not read-only), the current
                // user's setting asks for it, and nothing has been saved yet. Yes with a valid
                // form saves and closes; Yes with an invalid form shows the errors and cancels the
                // close; Cancel keeps the window open; No closes without saving.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && (!Saved))
                {
                    var result = PopupControls.YesNoCancelDialogue(
                        this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                            _saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }

        }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }


        #region Readonly-Form   

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // The flag is read by CanSave, so the Save command is blocked even when it is
            // triggered by the keyboard.
            IsReadOnly = isReadOnly;

            // The notice panel appears only when the form is read-only and a message is given;
            // otherwise it is hidden.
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
            ComboBoxParentSubGroup.IsReadOnly = this.IsReadOnly;
            // A disabled Save button also stops Window_Closing from asking whether to save.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion
    }
}
