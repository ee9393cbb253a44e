/*
 * Edits one time tracking preset template in a dialog: its name, an automatic flag and a list of
 * presets. The constructor starts in create mode with a new template, and AugmentForm switches to
 * update mode and loads an existing one. Presets are edited in a local collection bound to the
 * grid, and removed ones are kept aside. Save copies the form into the template, stamps user
 * hashcodes, adds a new template to the data collection, marks removed presets deleted and hands
 * both to StoringProcessor. Save, Apply, the keyboard gestures and the closing prompt all go
 * through that one Save method.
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
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class TimeTrackingPresetTemplateHandler : Window
    {
        #region fields

        #region private

        /// <summary>
        /// Set once in Initialize; it supplies the configuration, translations, current user and
        /// template collection that Save and the prompts use.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes true after any successful save through Save, Apply or the closing prompt, and
        /// nothing shown here resets it; the closing prompt is skipped while it is true.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Create until the first successful save or a call to AugmentForm, then Update; Save uses
        /// it to decide whether to set the creator hashcode and add the template to the data
        /// collection.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// The template being edited; Save writes the form values into it, and callers read it
        /// through the TimeTrackingPresetTemplate property after the dialog closes.
        /// </summary>
        private TimeTrackingPresetTemplate _TimeTrackingPresetTemplate;
        private ControlTranslator _controlTranslator;
        #endregion

        #region public

        public bool Saved
        {
            get
            {
                return _saved;
            }
        }
        public EditMode EditMode
        {
            get
            {
                return _editMode;
            }
        }
        public TimeTrackingPresetTemplate TimeTrackingPresetTemplate
        {
            get
            {
                return _TimeTrackingPresetTemplate;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// The flags mark the new template as loaded, unchanged and not yet stored, so it joins the
        /// data collection only on the first successful Save.
        /// </summary>
        public TimeTrackingPresetTemplateHandler(DataCollection dataCollection)
        {
            this.Initialize(dataCollection);
            this._editMode = EditMode.Create;
            this._TimeTrackingPresetTemplate = new TimeTrackingPresetTemplate();
            this._TimeTrackingPresetTemplate.IsLoaded = true;
            this._TimeTrackingPresetTemplate.HasChanged = false;
            this._TimeTrackingPresetTemplate.IsStored = false;
        }

        /// <summary>
        /// Call after the constructor to edit an existing template. The passed object is edited in
        /// place, not copied, and is flagged as changed and already stored. Its presets are
        /// appended to the grid collection, so calling this twice would list them twice.
        /// </summary>
        public void AugmentForm(TimeTrackingPresetTemplate TimeTrackingPresetTemplate)
        {
            this._editMode = EditMode.Update;
            this._TimeTrackingPresetTemplate = TimeTrackingPresetTemplate;
            this._TimeTrackingPresetTemplate.IsLoaded = true;
            this._TimeTrackingPresetTemplate.HasChanged = true;
            this._TimeTrackingPresetTemplate.IsStored = true;
            this._timeTrackingPresetTemplatePresets.AddRange(TimeTrackingPresetTemplate.Presets);
            // Clearing ItemsSource before reassigning it forces the grid to rebind, and the sort
            // by Name is applied again to the loaded rows.
            DataGridPresets.ItemsSource = null;
            DataGridPresets.ItemsSource = _timeTrackingPresetTemplatePresets;
            DataGridFactory.SortDataGrid(DataGridPresets, "Name", System.ComponentModel.ListSortDirection.Ascending);
            TextBoxName.Text = _TimeTrackingPresetTemplate.Name;
            CheckBoxIsAutomatic.IsChecked = _TimeTrackingPresetTemplate.IsAutomatic;
        }

        #region private

        /// <summary>
        /// Working list shown in the grid; it is merged into the template's Presets only on Save,
        /// so presets added before cancelling never reach the template.
        /// </summary>
        private ObservableCollection<TimeTrackingPresetTemplatePreset> _timeTrackingPresetTemplatePresets = new ObservableCollection<TimeTrackingPresetTemplatePreset>();
        /// <summary>
        /// Presets taken out of the grid; Save flags them as deleted and passes them to
        /// StoringProcessor, so until then the removal exists only in this dialog.
        /// </summary>
        private List<TimeTrackingPresetTemplatePreset> _removedTimeTrackingPresetTemplatePresets = new List<TimeTrackingPresetTemplatePreset>();
        /// <summary>
        /// HandleCommandBindings binds each command to its handler and attaches it to a button, and
        /// three of them also to key gestures.
        /// </summary>
        public System.Windows.Input.RoutedCommand CommandSave = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandCancel = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandApply = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandAddPreset = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandDeletePreset = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandExportablePropertyInfo = new System.Windows.Input.RoutedCommand();

        /// <summary>
        /// Opens a modal SimpleTextHandler whose getter and setter lambdas read and write the new
        /// preset's Name directly, so the name is already set when the preset is added. The preset
        /// reaches the grid only when that dialog reports Saved; otherwise it is dropped.
        /// </summary>
        public void AddPreset()
        {
            var preset = new TimeTrackingPresetTemplatePreset();

            var command = new SimpleTextHandler(
                    _controlTranslator.TranslateCode("TimeTrackingPresetTemplatePreset"),
                    "Name",
                    () => { return preset.Name; },
                    (value) => { preset.Name = value; })
            { Owner = this };
            command.ShowDialog();

            if (command.Saved)
            {
                _timeTrackingPresetTemplatePresets.Add(preset);

                DataGridPresets.Items.Refresh();
            }
        }
        public void RemovePreset()
        {
            // SelectedItem is null when no row is selected, and the cast also gives null for any
            // other item type, so the method then does nothing.
            TimeTrackingPresetTemplatePreset preset = DataGridPresets.SelectedItem as TimeTrackingPresetTemplatePreset;

            if (preset != null)
            {
                _timeTrackingPresetTemplatePresets.Remove(preset);
                // Kept for Save, which marks these presets deleted; closing without saving leaves
                // storage untouched.
                _removedTimeTrackingPresetTemplatePresets.Add(preset);

                DataGridPresets.Items.Refresh();
            }
        }

        /// <summary>
        /// Called once from Initialize; binding the commands at window level lets both the buttons
        /// and the key gestures reach the same handlers.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, new System.Windows.Input.ExecutedRoutedEventHandler(ButtonSave_Click));
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, new System.Windows.Input.ExecutedRoutedEventHandler(ButtonCancel_Click));
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, new System.Windows.Input.ExecutedRoutedEventHandler(CommandApply_Executed));
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;
            CommandBinding commandBindingNewPreset = new CommandBinding(CommandAddPreset, new System.Windows.Input.ExecutedRoutedEventHandler(CommandAddPreset_Executed));
            this.CommandBindings.Add(commandBindingNewPreset);
            ButtonNew.Command = CommandAddPreset;
            CommandBinding commandBindingDeletePreset = new CommandBinding(CommandDeletePreset, new System.Windows.Input.ExecutedRoutedEventHandler(CommandDeletePreset_Executed));
            this.CommandBindings.Add(commandBindingDeletePreset);
            ButtonDelete.Command = CommandDeletePreset;
            CommandBinding commandBindingExportablePropertyInfo = new CommandBinding(CommandExportablePropertyInfo, new System.Windows.Input.ExecutedRoutedEventHandler(ExportablePropertyInfoButton_Click));
            this.CommandBindings.Add(commandBindingExportablePropertyInfo);
            ExportablePropertyInfoButton.Command = CommandExportablePropertyInfo;
            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape closes
            // through the cancel handler.
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, System.Windows.Input.ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);
        }

        private void CommandDeletePreset_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            RemovePreset();
        }

        /// <summary>
        /// Errors from the preset dialog are logged, not rethrown, so the editor stays open.
        /// </summary>
        private void CommandAddPreset_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                AddPreset();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// InitializeComponent must come first because every later step uses XAML controls. The
        /// grid is bound to the working list before its columns are rendered, and the translator is
        /// created before TranslateControls, which needs it, and before AddPreset can run.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();
            _dataCollection = dataCollection;
            DataGridPresets.ItemsSource = _timeTrackingPresetTemplatePresets;

            #region DataGrid-Columns
            DataGridControls.RenderDataGridColumns(DataGridPresets, _dataCollection.Configuration.TimeTrackingPresetTemplatePresetColumns, true, 0);
            #endregion DataGrid-Columns
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            DataGridFactory.SortDataGrid(DataGridPresets, "Name", System.ComponentModel.ListSortDirection.Ascending);
            this.TranslateControls();
            this.HandleCommandBindings();
        }

        /// <summary>
        /// Set only through EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Prepare a readonly form
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice shows only when the form is read-only and a non-empty message is given;
            // every other call hides it.
            if (isReadOnly == true && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            TextBoxName.IsReadOnly = isReadOnly;
            CheckBoxIsAutomatic.IsEnabled = !isReadOnly;
            // Disabling ButtonSave also turns off the save question in Window_Closing, which asks
            // only while ButtonSave is enabled.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion

        #region translation

        private void TranslateControls()
        {
            // Each control gets the text for its translation code from the shared translator.
            _controlTranslator.TranslateWindow(this,"TitleTimeTrackingPresetTemplateHandler");
            
            // Labels
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelIsAutomatic, "FormCreateAutomatic");          
 
            // Buttons
            _controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
            _controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");


        }

        #endregion translation

        #region event-handling

        /// <summary>
        /// Adds one translated line per failed check to a StringBuilder and returns the text
        /// through errorMessage. Only a null or empty name fails, so a valid form gives an empty
        /// message.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder stringBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text) == true)
            {
                isValid = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = stringBuilder.ToString();
            
            return isValid;
        }

        #region 'general'

        /// <summary>
        /// Closes only when Save succeeds; on a validation failure Save has already shown the error
        /// popup and the dialog stays open, and an exception is logged without closing.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save() == true)
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion 'general'

        /// <summary>
        /// When validation fails, the template is left untouched, the errors are shown in a popup
        /// and false is returned.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string errorMessage = string.Empty;

            if (this.FormIsValid(ref errorMessage) == true)
            {
                _TimeTrackingPresetTemplate.Name = TextBoxName.Text;
                _TimeTrackingPresetTemplate.IsAutomatic = CheckBoxIsAutomatic.IsChecked.Value;
                // After AugmentForm the grid list started from the template's own presets, so
                // those are passed to AddUniqueRange again together with any new ones.
                _TimeTrackingPresetTemplate.Presets.AddUniqueRange(_timeTrackingPresetTemplatePresets);

                // The creator is stamped only on the first save in create mode, while the last
                // modifier is stamped on every save.
                if (_editMode == EditMode.Create)
                {
                    _TimeTrackingPresetTemplate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                _TimeTrackingPresetTemplate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                if (_editMode == EditMode.Create)
                {
                    // Only in create mode does the template join the data collection's list; the
                    // switch to Update below keeps later saves from adding it again.
                    _dataCollection.TimeTrackingPresetTemplates.Add(_TimeTrackingPresetTemplate);
                }

                // Removed presets are flagged IsDeleted and handed to StoringProcessor before the
                // template itself.
                _removedTimeTrackingPresetTemplatePresets.ForEach(t => { t.IsDeleted = true; });
                StoringProcessor.HandleStorable(_removedTimeTrackingPresetTemplatePresets);
                StoringProcessor.HandleStorable(_TimeTrackingPresetTemplate);
                _editMode = EditMode.Update;

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
            }
            return saved;
        }

        /// <summary>
        /// Closes without saving here; any save question comes from the closing logic.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Saves without closing. A successful save switches the dialog to update mode, so a later
        /// save of a new template does not add it to the collection again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save() == true)
                {
                    _saved = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Ends the splash screen and brings this window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if one was set.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
                
        /// <summary>
        /// Asks about saving only while ButtonSave is enabled, the user from
        /// DataCollection.CurrentInstance wants the question, and nothing has been saved yet. Yes
        /// saves and keeps the window open if Save fails; No closes without saving; Cancel keeps
        /// the window open. An exception is logged and the close goes ahead.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.ButtonSave.IsEnabled == true)
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing == true && this.Saved == false )
                    {
                        System.Windows.MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        if (result == System.Windows.MessageBoxResult.Yes)
                        {
                            if (this.Save() == true)
                            {
                                _saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (result == System.Windows.MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }

        }

        
        /// <summary>
        /// Sets the static translation collection on Property before creating the info window, then
        /// opens that window non-modally for the Process owner type, with this dialog as its owner.
        /// </summary>
        private void ExportablePropertyInfoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IxriNo.DataWarehouse.Models.Storable.Property.CurrentTranslationCollection = this._dataCollection.Configuration.TranslationCollection;
                ExportablePropertyInfoHandler SelectionWindow = new ExportablePropertyInfoHandler(_dataCollection);
                SelectionWindow.AugmentForm(DataWarehouse.Models.Enum.OwnerType.Process);
                SelectionWindow.Owner = this;
                SelectionWindow.Show();
            }

            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion event-handling
    }
}
