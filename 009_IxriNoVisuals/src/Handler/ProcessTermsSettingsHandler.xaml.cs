/*
 * A WPF dialog for creating or editing a process terms export settings object: owner type, target
 * process type and variation, and a source and target owner. Both constructors run Initialize,
 * which builds the form, translates it, fills the combo boxes and binds the commands. The edit
 * constructor then fills the owner lists and preselects the stored values while a flag mutes the
 * owner type selection handler. Save, Apply and a Yes in the closing prompt each run IsValid, then
 * AugmentByForm copies the selections into the object and Save hands it to StoringProcessor. The
 * Saved property tells the caller whether anything was stored, and it also stops the closing
 * prompt.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler {
    public partial class ProcessTermsSettingsHandler : Window {
        /// <summary>
        /// HandleCommandBindings binds these commands to the buttons and to key gestures: Ctrl+S
        /// runs Apply, Ctrl+Enter runs Save and Escape runs Cancel.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();


        private DataCollection _dataCollection;
        /// <summary>
        /// In edit mode this is the caller's own instance, so Save and Apply write the form values
        /// straight into that object.
        /// </summary>
        public ProcessTermsExportSettings ProcessTermsExportSettings { get; private set; }

        /// <summary>
        /// Save reads this to choose between adding a new object to the collection (Create) and
        /// flagging an existing one as changed (Edit). AugmentByForm reads it to decide whether to
        /// set CreatedByHashcode.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Set after a successful Save or Apply and never reset in this class. Window_Closing
        /// checks it to skip the save question.
        /// </summary>
        public bool Saved { get; private set; }

        public ProcessTermsSettingsHandler(DataCollection dataCollection) {
            Initialize(dataCollection);

            ProcessTermsExportSettings = new ProcessTermsExportSettings();
            _editMode = EditMode.Create;
            // CanApply reads this flag, so Ctrl+S is blocked for a new object as well. In this
            // class only EnableReadOnlyForm(false) turns it back on.
            ApplyButton.IsEnabled = false;
            // InitializeOwnerTypes puts only Payment in the list, so the else branch runs and
            // Payment, at index 0, is selected.
            if(ComboBoxOwnerType.Items.Contains(OwnerType.Undefined)) {
                ComboBoxOwnerType.SelectedItem = OwnerType.Undefined;
            } else {
                ComboBoxOwnerType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// RenderUIForOwnerType must run before RenderPropertiesContainerControl. The stored source
        /// and target owners are selected only if they are already among the combo items, and those
        /// lists stay empty until the owner lists are filled.
        /// </summary>
        public ProcessTermsSettingsHandler(DataCollection dataCollection, ProcessTermsExportSettings selected) {
            Initialize(dataCollection);

            ProcessTermsExportSettings = selected;
            _editMode = EditMode.Edit;

            RenderUIForOwnerType(selected.OwnerType);
            RenderPropertiesContainerControl(selected);
        }

        /// <summary>
        /// Routes both the button clicks and the key gestures to the same handlers. Only Apply gets
        /// a CanExecute check.
        /// </summary>
        public void HandleCommandBindings() {
            CommandBinding commandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBinding2 = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBinding2);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBinding1 = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBinding1);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Ties the Apply command to the button's enabled state, so the shortcut follows the
        /// button.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// The notice is shown only when the form is read-only and a non-empty message is given; in
        /// every other case it is collapsed. Cancel stays usable. A disabled Save button also stops
        /// Window_Closing from asking the save question.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null) {
            this.IsReadOnly = isReadOnly;
            if(isReadOnly && !string.IsNullOrEmpty(readOnlyMessage)) {
                this.LabelInfoNotice.Text = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            } else {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            ComboBoxOwnerType.IsEnabled = !isReadOnly;
            ComboBoxProcessType.IsEnabled = !isReadOnly;
            ComboBoxProcessVariation.IsEnabled = !isReadOnly;
            ComboBoxSourceOwner.IsEnabled = !isReadOnly;
            ComboBoxTargetOwner.IsEnabled = !isReadOnly;

            this.ButtonSave.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// InitializeComponent has to come first because every later step touches named controls.
        /// The process type list holds only the types the current user is allowed to use.
        /// </summary>
        private void Initialize(DataCollection dataCollection) {
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            InitializeOwnerTypes();
            ComboBoxProcessType.ItemsSource = dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes(true, null);
            InitializeProcessVariations();
            HandleCommandBindings();
        }

        /// <summary>
        /// Payment is the only owner type offered, which matches the only branch in
        /// RenderUIForOwnerType that fills the owner lists.
        /// </summary>
        private void InitializeOwnerTypes() {
            var list = new List<OwnerType> { OwnerType.Payment };
            ComboBoxOwnerType.ItemsSource = list;
            ComboBoxOwnerType.DisplayMemberPath = "DisplayName";
        }

        /// <summary>
        /// Undefined is placed first, ahead of the values from GetObjects.
        /// </summary>
        private void InitializeProcessVariations() {
            var list = new List<ProcessVariation> { ProcessVariation.Undefined };
            list.AddRange(StaticTranslatableEnumCollection<ProcessVariation>.GetObjects(null));
            ComboBoxProcessVariation.ItemsSource = list;
        }

        private void TranslateControls() {
            this.Title = _controlTranslator.TranslateCode("FileProcessTermsExportEditor");
            _controlTranslator.TranslateLabel(this.LabelOwnerType, "FormOwnerType");
            _controlTranslator.TranslateLabel(this.LabelProcessType, "FormExportSettingsProcessType");
            _controlTranslator.TranslateLabel(this.LabelProcessVariation, "FormExportSettingsProcessVariation");
            _controlTranslator.TranslateLabel(this.LabelSourceOwner, "FormSourceOwner");
            _controlTranslator.TranslateLabel(this.LabelTargetOwner, "FormTargetOwner");

            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Changes made while _lockSelectionChangedHandler is set are ignored. Exceptions are
        /// logged instead of being passed on to WPF.
        /// </summary>
        private void ComboBoxOwnerType_SelectionChanged_1(object sender, SelectionChangedEventArgs e) {
            try {
                if(_lockSelectionChangedHandler) {
                    return;
                }
                RenderUIForOwnerType((OwnerType)ComboBoxOwnerType.SelectedItem);
            } catch(Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// True only while RenderPropertiesContainerControl is running. This stops a programmatic
        /// owner type selection from rebuilding the owner lists and losing the owners just
        /// restored.
        /// </summary>
        private bool _lockSelectionChangedHandler;
        /// <summary>
        /// Both lists are cleared first, so any owner type other than Payment leaves them empty.
        /// Each list gets its own query sorted by Name, which drops any earlier selection.
        /// </summary>
        private void RenderUIForOwnerType(OwnerType ownerType) {
            ComboBoxSourceOwner.ItemsSource = null;
            ComboBoxTargetOwner.ItemsSource = null;
            if(ownerType == OwnerType.Payment) {
                ComboBoxSourceOwner.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name);
                ComboBoxTargetOwner.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name);
            }
        }

        /// <summary>
        /// A stored value is selected only when it is non-null and present in the combo's items;
        /// otherwise the combo keeps its current state. If a step throws, the lock stays set
        /// because it is not reset in a finally block.
        /// </summary>
        private void RenderPropertiesContainerControl(ProcessTermsExportSettings processTermsExportSettings) {
            _lockSelectionChangedHandler = true;
            if(processTermsExportSettings.OwnerType != null && ComboBoxOwnerType.Items.Contains(processTermsExportSettings.OwnerType)) {
                this.ComboBoxOwnerType.SelectedItem = processTermsExportSettings.OwnerType;
            }

            if(processTermsExportSettings.TargetProcessType != null && ComboBoxProcessType.Items.Contains(processTermsExportSettings.TargetProcessType)) {
                this.ComboBoxProcessType.SelectedItem = processTermsExportSettings.TargetProcessType;
            }

            if(processTermsExportSettings.TargetProcessVariation != null && ComboBoxProcessVariation.Items.Contains(processTermsExportSettings.TargetProcessVariation)) {
                this.ComboBoxProcessVariation.SelectedItem = processTermsExportSettings.TargetProcessVariation;
            }

            if(processTermsExportSettings.SourceOwner != null && ComboBoxSourceOwner.Items.Contains(processTermsExportSettings.SourceOwner)) {
                ComboBoxSourceOwner.SelectedItem = processTermsExportSettings.SourceOwner;
            }

            if(processTermsExportSettings.TargetOwner != null && ComboBoxTargetOwner.Items.Contains(processTermsExportSettings.TargetOwner)) {
                ComboBoxTargetOwner.SelectedItem = processTermsExportSettings.TargetOwner;
            }
            _lockSelectionChangedHandler = false;
        }

        /// <summary>
        /// Collects every failing check instead of stopping at the first one. For example, with no
        /// source and no target owner chosen, three messages are added: invalid source, invalid
        /// target, and "must be different", because null == null. The comparison is reference
        /// equality on the selected items. Process type and variation are not checked.
        /// </summary>
        private bool IsValid(ref string errorMessage) {
            var isValid = true;
            StringBuilder validationMessage = new StringBuilder();

            if(ComboBoxOwnerType.SelectedItem == null) {
                validationMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidOwnerType"));
                isValid = false;
            }
            if(ComboBoxSourceOwner.SelectedItem == null) {
                validationMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSourceOwner"));
                isValid = false;
            }
            if(ComboBoxTargetOwner.SelectedItem == null) {
                validationMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTargetOwner"));
                isValid = false;
            }
            if(ComboBoxSourceOwner.SelectedItem == ComboBoxTargetOwner.SelectedItem) {
                validationMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSourceAndOwnerMustBeDifferent"));
                isValid = false;
            }
            errorMessage = validationMessage.ToString();
            return isValid;
        }

        /// <summary>
        /// The form values must be copied into the object before it is stored, otherwise the object
        /// is stored unchanged.
        /// </summary>
        private void Save() {
            AugmentByForm(ProcessTermsExportSettings);
            Save(ProcessTermsExportSettings, this._editMode == EditMode.Edit);
        }

        /// <summary>
        /// A new object is marked not stored and added to the collection. An updated one is only
        /// flagged as changed, because it is already in the collection. Each call creates its own
        /// SynchronizingLogDataAccessObject for the storing step.
        /// </summary>
        private void Save(ProcessTermsExportSettings processTermsExportSettings, bool isUpdated = false) {
            processTermsExportSettings.IsLoaded = true;
            if(isUpdated) {
                processTermsExportSettings.HasChanged = true;
            } else {
                processTermsExportSettings.IsStored = false;
                this._dataCollection.ProcessTermsExportSettings.Add(processTermsExportSettings);
            }
            StoringProcessor.HandleStorable(this._dataCollection, new SynchronizingLogDataAccessObject(this._dataCollection), processTermsExportSettings);
        }

        /// <summary>
        /// A null selection leaves the object's existing value untouched, so an empty combo never
        /// erases a stored value. The creator is recorded only in create mode, while the last
        /// modifier is updated on every save.
        /// </summary>
        private void AugmentByForm(ProcessTermsExportSettings processTermsExportSettings) {
            if(ComboBoxOwnerType.SelectedItem != null) {
                processTermsExportSettings.OwnerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
            }
            if(ComboBoxProcessType.SelectedItem != null) {
                processTermsExportSettings.TargetProcessType = (ProcessType)ComboBoxProcessType.SelectedItem; ;
            }
            if(ComboBoxProcessVariation.SelectedItem != null) {
                processTermsExportSettings.TargetProcessVariation = (ProcessVariation)ComboBoxProcessVariation.SelectedItem;
            }
            if(ComboBoxSourceOwner.SelectedItem != null) {
                processTermsExportSettings.SourceOwner = ComboBoxSourceOwner.SelectedItem;
            }
            if(ComboBoxTargetOwner.SelectedItem != null) {
                processTermsExportSettings.TargetOwner = ComboBoxTargetOwner.SelectedItem;
            }
            if(_editMode == EditMode.Create) {
                processTermsExportSettings.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            processTermsExportSettings.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        /// <summary>
        /// Saved is set before Close so that Window_Closing, which Close triggers, does not ask the
        /// save question again.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e) {
            try {
                string errorMessage = null;
                if(IsValid(ref errorMessage)) {
                    Save();
                    Saved = true;
                    Close();

                } else {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            } catch(Exception ex) {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e) {
            try {
                Close();
            } catch(Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Stores the object like Save does but keeps the window open. The edit mode is not changed
        /// here.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e) {
            try {
                string errorMessage = null;
                if(IsValid(ref errorMessage)) {
                    Save();
                    Saved = true;

                } else {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            } catch(Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            } catch(Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if one was set.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            try {
                if(this.Owner != null) {
                    this.Owner.Activate();
                }
            } catch(Exception ex) {
                ex.Log();
            }
        }

        /// <summary>
        /// The question is asked only when Save is enabled (the form is not read-only), the user
        /// setting asks for it, and nothing has been saved yet. Yes saves when valid; when invalid
        /// it shows the errors and keeps the window open. No closes without saving. Cancel keeps
        /// the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                // The user setting is read from DataCollection.CurrentInstance rather than from
                // _dataCollection.
                if(ButtonSave.IsEnabled &&
                  DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved) {
                    MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(
                        this, _dataCollection.Configuration,
                       _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                       _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if(messageBoxResult == MessageBoxResult.Yes) {
                        string errorMessage = null;
                        if(IsValid(ref errorMessage)) {
                            try {
                                Save();
                            } catch {
                                // Closing is cancelled so the unsaved changes are kept.
                                e.Cancel = true;
                                // The outer catch logs the rethrown exception. Because e.Cancel is
                                // already true, the window stays open.
                                throw;
                            }
                            Saved = true;

                        } else {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            e.Cancel = true;
                        }
                    } else if(messageBoxResult == MessageBoxResult.Cancel) {
                        e.Cancel = true;
                    }
                }
            } catch(Exception ex) {
                ex.Log();
            }
        }
    }
}
