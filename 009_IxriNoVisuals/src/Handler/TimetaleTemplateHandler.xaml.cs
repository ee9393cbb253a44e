/*
 * Provides a window for creating or editing one timetable template: its name plus a grid of entry
 * templates. Both constructors run Initialize, which loads the XAML, translates the captions, sets
 * the grid columns, and binds six routed commands and three key gestures. The edit constructor
 * then fills the form from the given template, and the new constructor disables Apply. New and
 * Edit open an entry template dialog and add its saved result to a working list. Delete moves the
 * selected entries into a removed list. Save, Apply and the save-on-close question all validate
 * the name before storing. They copy the form into the template, write a created or edited history
 * record, and store the template and the removed entries.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for TimeTableTemplateHandler.xaml
    /// </summary>
    public partial class TimeTableTemplateHandler : Window
    {
        #region Fields

        /// <summary>
        /// Set to true only after a save succeeds through Save, Apply or the closing question. The
        /// owner reads it through Saved.
        /// </summary>
        private bool _saved;
        private DataCollection _dataCollection;
        /// <summary>
        /// The template being edited. It is passed by ref into AugmentTimeTableTemplateByForm when
        /// saving.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Storable.TimeTableTemplate _currentTimeTableTemplate;
        /// <summary>
        /// Chooses between the created and the edited history record, and gates loading the form in
        /// RenderPropertiesContainerControl.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;

        #endregion Fields

        #region Properties

        public bool Saved
        {
            get { return this._saved; }
        }

        public TimeTableTemplate TimeTableTemplate
        {
            get { return this._currentTimeTableTemplate; }
        }

        #endregion Properties

        #region Constructors

        public TimeTableTemplateHandler(DataCollection dataCollection)
        {
            this.Initialize(dataCollection);
            // A new template starts empty and cannot be applied. It can only be stored through
            // Save or the closing question.
            this._currentTimeTableTemplate = new TimeTableTemplate();
            this._editMode = EditMode.New;
            this.ApplyButton.IsEnabled = false;
        }

        public TimeTableTemplateHandler(DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.TimeTableTemplate selectedTimeTableTemplate)
        {
            this.Initialize(dataCollection);
            this._currentTimeTableTemplate = selectedTimeTableTemplate;
            // The mode must be set to Edit before rendering, because
            // RenderPropertiesContainerControl loads nothing in any other mode.
            this._editMode = EditMode.Edit;
            this.RenderPropertiesContainerControl(selectedTimeTableTemplate);
        }

        #endregion Constructors

        #region Methods

        #region General

        /// <summary>
        /// Each command gets a binding on this window and is then assigned to its button. The
        /// buttons' enabled state therefore follows the binding, and for Save and Apply it follows
        /// their CanExecute handlers.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cb1 = new CommandBinding(this.CommandDeleteTimetableEntryTemplate, this.ButtonDeleteTimetableentryTemplate_Click);
            this.CommandBindings.Add(cb1);
            this.ButtonDeleteTimetableEntryTemplate.Command = CommandDeleteTimetableEntryTemplate;
            CommandBinding cb2 = new CommandBinding(this.CommandEditTimetableEntryTemplate, this.ButtonEditTimetableentryTemplate_Click);
            this.CommandBindings.Add(cb2);
            this.ButtonEditTimetableEntryTemplate.Command = CommandEditTimetableEntryTemplate;
            CommandBinding cb3 = new CommandBinding(this.CommandNewTimetableEntryTemplate, this.ButtonNewTimetableentryTemplate_Click);
            this.CommandBindings.Add(cb3);
            this.ButtonNewTimetableEntryTemplate.Command = CommandNewTimetableEntryTemplate;
            CommandBinding cb12 = new CommandBinding(this.CommandSave, this.ButtonSave_Click, this.CanSave);
            this.CommandBindings.Add(cb12);
            this.ButtonSave.Command = CommandSave;
            CommandBinding cb13 = new CommandBinding(this.CommandCancel, this.ButtonCancel_Click);
            this.CommandBindings.Add(cb13);
            this.ButtonCancel.Command = CommandCancel;
            CommandBinding cb16 = new CommandBinding(this.CommandApply, this.CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(cb16);
            this.ApplyButton.Command = CommandApply;

            //Tastenkombinationen sichern
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            // Ctrl+S runs Apply, Ctrl+Enter runs Save and Escape runs Cancel. Because these go
            // through the same commands, the CanExecute checks also gate the keys.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }
        /// <summary>
        /// Apply is executable only while its button is enabled and the form is not read-only,
        /// which lets the constructor's IsEnabled setting gate the Ctrl+S gesture too.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ApplyButton.IsEnabled && !this.IsReadOnly;
        }
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabling Save in read-only mode also disables Ctrl+Enter.
            e.CanExecute = !this.IsReadOnly;
        }
        public RoutedCommand CommandDeleteTimetableEntryTemplate = new RoutedCommand();
        public RoutedCommand CommandEditTimetableEntryTemplate = new RoutedCommand();
        public RoutedCommand CommandNewTimetableEntryTemplate = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// Initalisiert alle dem Controllereigene Variablen
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must run first, because every later step touches controls
            // defined in XAML.
            this.InitializeComponent();
            this._dataCollection = dataCollection;
            this._controlTranslator = ControlTranslator.Instance(dataCollection);
            this.TranslateControls();
            this.InitializeDataGrid();
            this.HandleCommandBindings();
        }
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// The notice bar appears only when the form is read-only and a non-empty message is given.
        /// In every other case it is collapsed. Disabling ButtonSave here also suppresses the save
        /// question in Window_Closing, which checks that button.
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
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.TextBoxName.IsEnabled = !isReadOnly;
            this.ButtonSave.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Initialisiert die Datagrid - Columns
        /// </summary>
        private void InitializeDataGrid()
        {
            this.DataGridTimetableEntryTemplates.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGridTimetableEntryTemplates, this._dataCollection.Configuration.TimeTableEntryTemplateColumns, true);
        }
        /// <summary>
        /// Working list of entry templates shown in the grid and copied into the template on save.
        /// </summary>
        private List<TimetableEntryTemplate> _timetableEntryTemplates = new List<TimetableEntryTemplate>();
        /// <summary>
        /// Entries deleted in this dialog. They are flagged IsDeleted again and passed to the
        /// storing processor on each save.
        /// </summary>
        private List<TimetableEntryTemplate> _removedTimetableEntryTemplates = new List<TimetableEntryTemplate>();

        /// <summary>
        /// Rendert die Datagrids neu
        /// </summary>
        public void ReRenderDataGrid()
        {
            // Clearing the source first detaches the previous sequence before the new one is
            // bound. OrderBy is a deferred query over the working list, so the grid shows its
            // current contents sorted by SortingNumber. For example, entries numbered 5, 1 and 3
            // appear as 1, 3, 5.
            this.DataGridTimetableEntryTemplates.ItemsSource = null;
            this.DataGridTimetableEntryTemplates.ItemsSource = this._timetableEntryTemplates.OrderBy(t => t.SortingNumber);
            this.DataGridTimetableEntryTemplates.Items.Refresh();
        }

        /// <summary>
        /// Setzt die Titel der einzelnen Controls auf die entsprechenden Sprachparameter
        /// </summary>
        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TimeTableTemplate");
            _controlTranslator.TranslateLabel(this.LabelName, "FormName");
            _controlTranslator.TranslateLabel(this.LabelTimeTableEntries, "FormTimeTableEntryTemplates");
            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        #endregion General

        #region Load

        /// <summary>
        /// Rendert alle nötigen Controls auf eine derzeit nicht genutzten Fläche. Anhand des übergebenen Storables.
        /// </summary>
        private void RenderPropertiesContainerControl(IxriNo.DataWarehouse.Models.Storable.TimeTableTemplate timeTableTemplate)
        {
            // Does nothing for a null template or outside Edit mode, leaving the form blank.
            if (timeTableTemplate != null && this._editMode == EditMode.Edit)
            {
                this.TextBoxName.Text = timeTableTemplate.Name;
                this._timetableEntryTemplates = timeTableTemplate.TimetableEntryTemplates;
                this.ReRenderDataGrid();
            }
        }

        #endregion Load

        #region Save

        /// <summary>
        /// Only checks that the name is not empty. Each failure appends one translated line to the
        /// message, so an empty name yields false and a single-line error text.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool returnValue = true;
            StringBuilder validationBuilder = new StringBuilder();
            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                validationBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                returnValue = false;
            }

            errorMessage = validationBuilder.ToString();
            return returnValue;
        }

        private bool Save()
        {
            // Copies the form into the template before the history record is written, so the
            // record is created from the updated template.
            this.AugmentTimeTableTemplateByForm(ref this._currentTimeTableTemplate);

            if (this._editMode == EditMode.New)
            {
                HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.TimeTableTemplate, this._currentTimeTableTemplate);
            }
            else if (this._editMode == EditMode.Edit)
            {
                HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.TimeTableTemplate, this._currentTimeTableTemplate);
            }

            // Save returns true whenever it finishes. An exception thrown on the way reaches the
            // caller's catch block and is only logged, and then _saved stays false.
            this.Save(this._currentTimeTableTemplate);

            return true;
        }

        private void Save(IxriNo.DataWarehouse.Models.Storable.TimeTableTemplate timeTableTemplateToSave)
        {
            // The template is added to the collection and stored first. The removed entries are
            // then stored as a list in one call.
            _dataCollection.TimeTableTemplates.AddUnique(timeTableTemplateToSave);
            StoringProcessor.HandleStorable(timeTableTemplateToSave);
            StoringProcessor.HandleStorable(this._removedTimetableEntryTemplates); 
        }

        private void AugmentTimeTableTemplateByForm(ref IxriNo.DataWarehouse.Models.Storable.TimeTableTemplate timeTableTemplateToAugment)
        {
            timeTableTemplateToAugment.Name = this.TextBoxName.Text;
            timeTableTemplateToAugment.TimetableEntryTemplates = this._timetableEntryTemplates;
            // Removed entries are flagged deleted again here, so the stored list carries the flag
            // even if it was reset after the delete click.
            this._removedTimetableEntryTemplates.ForEach(t => t.IsDeleted = true);
        }

        #endregion Save

        #endregion Methods

        #region Button Events

        private void ButtonDeleteTimetableentryTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Requires a writable form and an OK from the delete confirmation. Any other
                // answer leaves the list untouched.
                if (!this.IsReadOnly && PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, "TimetableEntryTemplate") == MessageBoxResult.OK)
                {
                    // The selection is copied into a list before the loop changes the working
                    // list. Entries that are not in the working list are skipped.
                    foreach (TimetableEntryTemplate timetableEntryToDelete in this.DataGridTimetableEntryTemplates.SelectedItems.OfType<TimetableEntryTemplate>().ToList())
                    {
                        if (this._timetableEntryTemplates.Contains(timetableEntryToDelete))
                        {
                            timetableEntryToDelete.IsDeleted = true;
                            this._timetableEntryTemplates.Remove(timetableEntryToDelete);
                            this._removedTimetableEntryTemplates.Add(timetableEntryToDelete);
                            // Each deleted entry goes to the storing processor at once, in
                            // addition to the list stored later by Save.
                            StoringProcessor.HandleStorable(timetableEntryToDelete);
                        }
                    }

                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ButtonEditTimetableentryTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selected row, for example after a double-click on empty space, nothing
                // opens.
                if (this.DataGridTimetableEntryTemplates.SelectedItem != null)
                {
                    TimetableEntryTemplateHandler handler = new TimetableEntryTemplateHandler(this._dataCollection);
                    handler.Owner = this;
                    // Loads the selected entry into the dialog, replacing the empty entry its
                    // constructor prepared.
                    handler.AugmentForm((TimetableEntryTemplate)this.DataGridTimetableEntryTemplates.SelectedItem);
                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        // The edited entry is added back to the working list only if the dialog
                        // reports it as saved. The grid is then re-sorted, since the sorting
                        // number may have changed.
                        this._timetableEntryTemplates.AddUnique(handler.CurrentStorable);
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ButtonNewTimetableentryTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TimetableEntryTemplateHandler handler = new TimetableEntryTemplateHandler(this._dataCollection);
                handler.Owner = this;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    // A newly saved entry joins the working list and appears in sorted position. A
                    // cancelled dialog adds nothing.
                    this._timetableEntryTemplates.AddUnique(handler.CurrentStorable);
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Event Button Save Click
        /// Zweck: Übergabe der eingegeben Werte vom GUI am Storable
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                // A valid form is saved and marked saved before closing, so the closing handler
                // does not ask again. An invalid form stays open and shows the collected errors.
                if (this.IsValid(ref errorMessage))
                {
                    this.Save();
                    this._saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Event Button Cancel Click
        /// Zweck: Verwerfen der eingegebenen Werte
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing still runs Window_Closing, so a cancel can still lead to the save
                // question.
                this.Close();
            }
            catch (Exception ex) { ex.Log(); }
        }
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (this.IsValid(ref errorMessage))
                {
                    // Apply saves like Save but leaves the window open.
                    this.Save();
                    this._saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        #endregion Button Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen once the window has loaded, then brings this window to
                // the front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Gives focus back to the owning window, if there is one, after this dialog
                // closes.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only when the form is writable, the current user wants the question, and
                // nothing has been saved yet. Yes saves, but an invalid form cancels the close and
                // shows the errors. Cancel keeps the window open. No closes without saving.
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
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
                            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void DataGridTimetableEntryTemplates_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click reuses the edit handler, so it opens the selected entry for editing.
            this.ButtonEditTimetableentryTemplate_Click(sender, e);
        }
    }
}
