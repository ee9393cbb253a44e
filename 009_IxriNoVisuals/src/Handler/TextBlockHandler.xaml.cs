/*
 * A WPF dialog that creates or edits one TextBlock: its group, name, subject, process assignments,
 * client and rich text. All three constructors call Initialize first, which loads the XAML, fills
 * the combo boxes, hides controls according to saveGlobal, translates the captions and binds
 * commands and key gestures. Save, FormIsValid and Copy all work on the shared _textBlock field.
 * Save is reached from the Save button (which then closes), from Apply (which stays open) and from
 * the closing prompt. Each path sets _saved on success, and the caller reads it through Saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using TextBlock = IxriNo.DataWarehouse.Models.Storable.TextBlock;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for TextBlockHandler.xaml
    /// </summary>
    public partial class TextBlockHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true only after Save has succeeded. Window_Closing reads it through Saved to skip
        /// the save prompt.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Decides whether Save stamps CreatedByHashcode, whether it adds the block to TextBlocks,
        /// and which history entry it writes.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// The object Save writes the control values into. In edit mode it is the caller's own
        /// instance, and Copy can replace it.
        /// </summary>
        private TextBlock _textBlock;
        private ControlTranslator _controlTranslator;
        public bool Saved { get { return _saved; } }
        /// <summary>
        /// Passed to ExportablePropertyInfoHandler.AugmentForm. It stays null unless the caller
        /// sets it.
        /// </summary>
        public IExportable Exportable { get; set; }


        public EditMode EditMode
        {
            get { return _editMode; }  
        }


        public TextBlock TextBlock
        {
            get { return _textBlock; }
        }

        /// <summary>
        /// Overwritten by Initialize. When false, the metadata controls are hidden and FormIsValid
        /// skips the name and type checks. Save then only fills _textBlock, without adding it to
        /// the collection, enqueueing it or writing history.
        /// </summary>
        private bool _saveGlobal = true;

        /// <summary>
        /// Constructor for a new, empty block. Initialize must run before any control is touched
        /// because it calls InitializeComponent.
        /// </summary>
        public TextBlockHandler(DataCollection dataCollection, bool saveGlobal = true, bool showProcessTypeVariationAssignment = true)

        {
            Initialize(dataCollection, null, saveGlobal, showProcessTypeVariationAssignment);
            _editMode = EditMode.New;
            _textBlock = new TextBlock();
            // A fresh block counts as loaded, unchanged and not yet stored.
            _textBlock.IsLoaded = true;
            _textBlock.HasChanged = false;
            _textBlock.IsStored = false;
            // CanApply mirrors this flag, so Apply and Ctrl+S stay unavailable for a new block
            // unless EnableReadOnlyForm(false) re-enables the button.
            ApplyButton.IsEnabled = false;
            ControlTranslator.ResetAndDisableLanguage(this.ComboBoxLanguage);
        }

        /// <summary>
        /// Same as the empty constructor, except that predefinedText reaches the rich text control
        /// through Initialize.
        /// </summary>
        public TextBlockHandler(DataCollection dataCollection, string predefinedText, bool saveGlobal = true, bool showProcessTypeVariationAssignment = true)

        {
            Initialize(dataCollection,predefinedText, saveGlobal, showProcessTypeVariationAssignment);
            _editMode = EditMode.New;
            _textBlock = new TextBlock();
            _textBlock.IsLoaded = true;
            _textBlock.HasChanged = false;
            _textBlock.IsStored = false;
            ApplyButton.IsEnabled = false;
            ControlTranslator.ResetAndDisableLanguage(this.ComboBoxLanguage);
        }



        /// <summary>
        /// Edit constructor. It keeps the given instance rather than a copy, so Save changes that
        /// object in place.
        /// </summary>
        public TextBlockHandler(DataCollection dataCollection, TextBlock textBlock, bool saveGlobal = true, bool showProcessTypeVariationAssignment = true)
        {
            Initialize(dataCollection, null, saveGlobal, showProcessTypeVariationAssignment);
            _editMode = EditMode.Edit;
            _textBlock = textBlock;
            _textBlock.IsLoaded = true;
            _textBlock.HasChanged = true;
            _textBlock.IsStored = true;
            // Each selection is applied only if the value is among the combo's items. If it is
            // not, the combo keeps its Initialize state: for example, no process type is selected
            // when the user lacks that type's right, and Save then writes null back for it.
            if (ComboboxTextBlockGroup.Items.Contains(_textBlock.TextBlockGroup))
            {
                ComboboxTextBlockGroup.SelectedItem = _textBlock.TextBlockGroup;
            }

            TextBoxName.Text = _textBlock.Name;
            TextBoxSubject.Text = _textBlock.SubjectTranslated;
            if (ComboboxProcessTextBlockType.Items.Contains(_textBlock.ProcessTextBlockType))
            {
                ComboboxProcessTextBlockType.SelectedItem = _textBlock.ProcessTextBlockType;
            }

            // If ExportPdfType is not in the list, the Standard default set in Initialize remains
            // selected.
            if (ComboboxProcessExportType.Items.Contains(_textBlock.ExportPdfType))
            {
                ComboboxProcessExportType.SelectedItem = _textBlock.ExportPdfType;
            }


            if (ComboboxProcessType.Items.Contains(_textBlock.ProcessType))
            {
                ComboboxProcessType.SelectedItem = _textBlock.ProcessType;
            }

            if (ComboboxProcessVariation.Items.Contains(_textBlock.ProcessVariation))
            {
                ComboboxProcessVariation.SelectedItem = _textBlock.ProcessVariation;
            }

           if (ComboBoxClient.Items.Contains(_textBlock.Client))
            {
                ComboBoxClient.SelectedItem = _textBlock.Client;
            }

            // With no formatted text, the editor keeps whatever Initialize loaded into it.
            if(textBlock.TextFormattedTranslated != null)
            {
                this.RtfTextBlockUserControl.SetRtfText(textBlock.TextFormattedTranslated);
            }
            // In edit mode, taking over text from another block through the chooser is not
            // offered.
            TextBlockSelectButton.IsEnabled = false;

            
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Shows the notice only when read-only and a non-empty message is given; otherwise the
        /// notice is collapsed. Because CanSave reads IsReadOnly and CanApply reads
        /// ApplyButton.IsEnabled, this call also controls the Save and Apply commands and their key
        /// gestures.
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
            TextBoxSubject.IsReadOnly = isReadOnly;
            RtfTextBlockUserControl.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Enables the new-group command only if the user's combined rights bit mask grants CREATE
        /// on TEXTBLOCKGROUP in the current configuration.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCKGROUP", "CREATE");
        }

        /// <summary>
        /// Each command is bound to its handler and button in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewTextBlockGroup = new RoutedCommand();
        public RoutedCommand CommandExportablePropertyInfo= new RoutedCommand();


        /// <summary>
        /// Binding each button to a command lets its enabled state follow the CanExecute handler.
        /// The gestures are Ctrl+S for Apply, Ctrl+Return for Save and Escape for Cancel. Cancel
        /// and ExportablePropertyInfo have no CanExecute handler, so they are always available.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding binding = new CommandBinding(CommandSave, ButtonSave_Click, this.CanSave);
            this.CommandBindings.Add(binding);
            this.ButtonSave.Command = CommandSave;

            CommandBinding binding2 = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(binding2);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding binding3 = new CommandBinding(CommandApply, this.CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(binding3);
            this.ApplyButton.Command = CommandApply;

            CommandBinding binding4 = new CommandBinding(CommandNewTextBlockGroup, this.ButtonNewTextBlockGroup_Click, this.CanCreate);
            this.CommandBindings.Add(binding4);
            this.ButtonNewGroup.Command = CommandNewTextBlockGroup;

            CommandBinding binding5 = new CommandBinding(CommandExportablePropertyInfo, this.ExportablePropertyInfoButton_Click);
            this.CommandBindings.Add(binding5);
            this.ExportablePropertyInfoButton.Command = CommandExportablePropertyInfo;



            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        /// <summary>
        /// Order matters here. The combos are filled before the constructors try to select values
        /// in them, and culture is set before the controls are translated. ExportPdfType starts at
        /// Standard, and process types are limited to those the current user is allowed.
        /// </summary>
        private void Initialize(DataCollection dataCollection, string predefinedText,  bool saveGlobal, bool showProcessTypeVariationAssignment)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _saveGlobal = saveGlobal;
            FillComboBoxTextBlockGroup(dataCollection);
            ComboboxProcessTextBlockType.ItemsSource = ProcessTextBlockType.GetTypes(dataCollection.Configuration);
            ComboboxProcessExportType.ItemsSource = StaticTranslatableEnumCollection<ExportPdfType>.GetObjects();
            ComboboxProcessExportType.SelectedItem = ExportPdfType.Standard;
            ComboboxProcessType.ItemsSource = dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes(true);
            InitializeProcessVariations();
            this.RtfTextBlockUserControl.Initialize(dataCollection, true, predefinedText);
            // A saveGlobal of false collapses this grid further down, whatever this flag says.
            if (showProcessTypeVariationAssignment)
            {
                GridDefaultForProcess.Visibility = Visibility.Visible;
            }
            else
            {
                GridDefaultForProcess.Visibility = Visibility.Collapsed;
            }

            // A local text (saveGlobal false) shows only the editor, the process fields and the
            // chooser grid. A global text hides the chooser grid instead.
            if (!saveGlobal)
            {
               
                this.LabelTextBlockGroup.Visibility = Visibility.Collapsed;
                this.ComboboxTextBlockGroup.Visibility = Visibility.Collapsed;
                this.ButtonNewGroup.Visibility = Visibility.Collapsed;
                this.LabelName.Visibility = Visibility.Collapsed;
                this.TextBoxName.Visibility = Visibility.Collapsed;
                this.LabelSubject.Visibility = Visibility.Collapsed;
                this.TextBoxSubject.Visibility = Visibility.Collapsed;
                this.GridDefaultForProcess.Visibility = Visibility.Collapsed;
            }
            else
            {
                GridChooseTextBlock.Visibility = Visibility.Collapsed;
            }

            CultureControls.InitializeCulture(dataCollection);
            this._controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
            InitializeComboBoxClient();

        }

        /// <summary>
        /// Clearing ItemsSource first makes the combo rebind even when the same Clients instance is
        /// assigned again.
        /// </summary>
        private void InitializeComboBoxClient()
        {
            ComboBoxClient.ItemsSource = null;
            ComboBoxClient.ItemsSource = this._dataCollection.Clients;
        }

        /// <summary>
        /// Changes the global UI language and then reloads the subject and the rich text from
        /// _textBlock in that language. Any unsaved edits in those two fields are replaced.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
                if (_textBlock != null)
                {
                    // Dispatcher.Invoke runs the update synchronously on the window's UI thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.TextBoxSubject.Text = this._textBlock.SubjectTranslated;
                        this.RtfTextBlockUserControl.SetRtfText(this._textBlock.TextFormattedTranslated);

                    });
                }
                
            }
        }

        /// <summary>
        /// Undefined comes first so the combo can express "no variation". FormIsValid treats the
        /// value UNDEFINED as unset.
        /// </summary>
        private void InitializeProcessVariations()
        {
            List<ProcessVariation> processVariations = new List<ProcessVariation>();
            processVariations.Add(ProcessVariation.Undefined);
            processVariations.AddRange(StaticTranslatableEnumCollection<ProcessVariation>.GetObjects());
            ComboboxProcessVariation.ItemsSource = processVariations;
        }

        /// <summary>
        /// Sets a name-sorted snapshot of the groups as the source. Groups added later appear only
        /// after this is called again, as ButtonNewTextBlockGroup_Click does.
        /// </summary>
        private void FillComboBoxTextBlockGroup(DataCollection dataCollection)
        {
            ComboboxTextBlockGroup.ItemsSource =
                dataCollection.TextBlockGroups.ToList().OrderBy(t => t.Name);
            ComboboxTextBlockGroup.Items.Refresh();
        }

        /// <summary>
        /// Each caption, tooltip and button text is looked up by a translation code through the
        /// shared ControlTranslator.
        /// </summary>
        private void TranslateControls()
        {
            this._controlTranslator.TranslateWindow(this, "TitleTextBlockHandler");
            this._controlTranslator.TranslateLabel(LabelTextBlockGroup, "FormTextBlockGroup");
            this._controlTranslator.TranslateLabel(LabelName, "FormName");
            this._controlTranslator.TranslateLabel(LabelSubject, "FormSubject");
            this._controlTranslator.TranslateTextBlock(TextBlockHeadlineDefaultProcess, "FormHeadlineDefaultForProcess");
            this._controlTranslator.TranslateLabel(LabelProcessTextBlockType, "FormProcessTextBlockType");
            this._controlTranslator.TranslateLabel(LabelProcessExportType, "FormProcessExportType");
            this._controlTranslator.TranslateLabel(LabelProcessType, "FormTextBlockProcessType");
            this._controlTranslator.TranslateLabel(LabelProcessVariation, "FormTextBlockProcessVariation");
            this._controlTranslator.TranslateLabel(LabelClient, "FormClient");
            ComboboxProcessTextBlockType.ToolTip = _controlTranslator.TranslateCode("ToolTipTextBlockProcessTextBlockType");
            ComboboxProcessType.ToolTip = _controlTranslator.TranslateCode("ToolTipTextBlockProcessType");
            ComboboxProcessVariation.ToolTip =  _controlTranslator.TranslateCode("ToolTipTextBlockProcessProcessVariation");
            this._controlTranslator.TranslateLabel(LabelDescription, "FormText");
            ExportablePropertyInfoButton.ToolTip = this._controlTranslator.TranslateCode("ToolTipExportablePropertyInfoButton");
            TextBlockSelectButton.Text = this._controlTranslator.TranslateCode("ButtonSelect");
            TextBlockSelectButton.ToolTip = this._controlTranslator.TranslateCode("ToolTipTextBlockSelectButton");
            this._controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(ApplyButton, "ButtonApply");

        }


        /// <summary>
        /// Clones original into a new, unstored block with the current user as creator and
        /// modifier. The copy is added to TextBlocks, queued for storage and recorded as duplicated
        /// in history right away, without Save. It becomes _textBlock, so a later Save writes to
        /// the copy. A null original returns null and leaves _textBlock unchanged. Neither the
        /// controls nor _editMode are updated.
        /// </summary>
        public TextBlock Copy(TextBlock original)
        {
            TextBlock copy = null;
            if (original != null)
            {
                copy = new TextBlock();
                original.Clone(ref copy);
                copy.IsLoaded = true;
                copy.HasChanged = false;
                copy.IsStored = false;
                copy.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                copy.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                this._dataCollection.TextBlocks.Add(copy);
                this._dataCollection.Storables.Enqueue(copy);
                _textBlock = copy;
                HistoryHandlerController.CreateHistoryDuplicated(this._dataCollection, HistoryParticipatorType.TextBlock, original, copy);
            }

            return copy;

        }

        /// <summary>
        /// Collects one translated message per failed rule into errorMessage and returns false if
        /// any rule failed. For a global text, a name is required. So is a ProcessTextBlockType
        /// whenever a process type or variation is chosen: type UNDEFINED with process type set
        /// fails, while all three UNDEFINED passes. The editor text is checked in every mode.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool rVal = true;
            StringBuilder sb = new StringBuilder();
            if (this._saveGlobal && (string.IsNullOrEmpty(TextBoxName.Text)))
            {
                rVal = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            // An empty selection counts the same as the UNDEFINED value.
            bool typeIsUndefined=(ComboboxProcessTextBlockType.SelectedItem == null ||
                                  ((ProcessTextBlockType) ComboboxProcessTextBlockType.SelectedItem).Value ==
                                  "UNDEFINED");

            bool processTypeIsUndefined = (ComboboxProcessType.SelectedItem == null ||
                                  ((ProcessType)ComboboxProcessType.SelectedItem).Value ==
                                  "UNDEFINED");

            bool processVariationIsUndefined = (ComboboxProcessVariation.SelectedItem == null ||
                                  ((ProcessVariation)ComboboxProcessVariation.SelectedItem).Value ==
                                  "UNDEFINED");

            if (this._saveGlobal)
            {
                if (typeIsUndefined)
                {
                    if (!processTypeIsUndefined || !processVariationIsUndefined)
                    {
                        rVal = false;
                        sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidProcessTextBlockType"));
                    }
                   
                }
            }

            // Only a null RichTextBoxText fails this check.
            if (RtfTextBlockUserControl.RichTextBoxText == null)
            {
                rVal = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidText"));
            }

            errorMessage = sb.ToString();
            return rVal;
        }

       
        /// <summary>
        /// Opens the chooser modally. After a confirmed choice, only the editor content is replaced
        /// by the chosen block's formatted text; the name, subject and assignments stay as they
        /// are.
        /// </summary>
        private void TextBlockButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockChooseHandler textBlockChooseHandler = new TextBlockChooseHandler(_dataCollection);
                textBlockChooseHandler.Owner = this;
                textBlockChooseHandler.ShowDialog();
                if (textBlockChooseHandler.Saved)
                {
                    if(textBlockChooseHandler.Current.TextFormattedTranslated != null)
                    {
                        this.RtfTextBlockUserControl.SetRtfText(textBlockChooseHandler.Current.TextFormattedTranslated);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ExportablePropertyInfoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets the static translation collection before the info window is built. That
                // window is shown modeless, so this dialog stays usable.
                Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;
                ExportablePropertyInfoHandler exportablePropertyInfoHandler = new ExportablePropertyInfoHandler(_dataCollection);
                exportablePropertyInfoHandler.AugmentForm(OwnerType.Process, this.Exportable);
                exportablePropertyInfoHandler.Owner = this;
                exportablePropertyInfoHandler.Show();

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Hides the chooser grid, the same grid Initialize already hides for global texts.
        /// </summary>
        public void CollapseSaveAsButtons()
        {
            GridChooseTextBlock.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// The window closes only if Save succeeds. On invalid input, Save has already shown the
        /// error popup and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    this.Close();
                }
                
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Validates the form first. On failure it shows the errors and changes nothing. On success
        /// it copies every control value into _textBlock, where `as` turns an empty or foreign
        /// selection into null.
        /// </summary>
        private bool Save()
        {
            bool rVal = false;

            var errorMessage = String.Empty;
            if (FormIsValid(ref errorMessage))
            {
                _textBlock.TextBlockGroup = (TextBlockGroup) ComboboxTextBlockGroup.SelectedItem;
                _textBlock.Name = this.TextBoxName.Text;
                _textBlock.SubjectTranslated = this.TextBoxSubject.Text;
                _textBlock.ProcessTextBlockType =
                    ComboboxProcessTextBlockType.SelectedItem as ProcessTextBlockType;
                _textBlock.ExportPdfType =
                    ComboboxProcessExportType.SelectedItem as ExportPdfType;
                _textBlock.ProcessType =
                    ComboboxProcessType.SelectedItem as ProcessType;
                _textBlock.ProcessVariation =
                    ComboboxProcessVariation.SelectedItem as ProcessVariation;
                _textBlock.Client =
                    ComboBoxClient.SelectedItem as Client;
                // The plain text loses everything from its last CRLF onward. "Hello\r\nWorld\r\n"
                // becomes "Hello\r\nWorld", and "A\r\nB" becomes "A".
                string htmlAsText = RtfTextBlockUserControl.RtfTextRange.Text;
                if (htmlAsText.Contains("\r\n"))
                {
                    htmlAsText = htmlAsText.Substring(0, htmlAsText.LastIndexOf("\r\n"));
                }
               
                _textBlock.TextTranslated = htmlAsText;
                // The formatted RTF is stored alongside the plain text.
                _textBlock.TextFormattedTranslated = RtfTextBlockUserControl.GetRtfText();

                // Only new blocks get a creator; every save updates the last modifier.
                if (_editMode == EditMode.New)
                {
                    _textBlock.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }

                _textBlock.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;


                // Only global texts enter the shared collections. A new block is added to
                // TextBlocks, every save queues the block for storage, and history records either
                // creation or an edit depending on _editMode.
                if (this._saveGlobal)
                {
                    if (_editMode == EditMode.New)
                    {
                        _dataCollection.TextBlocks.Add(_textBlock);

                    }

                    _dataCollection.Storables.Enqueue(_textBlock);

                    if (_editMode == EditMode.New)
                    {
                        HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.TextBlock, _textBlock);
                    }
                    else
                    {
                        HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.TextBlock, _textBlock);
                    }
                }

                rVal = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return rVal;
        }

        /// <summary>
        /// Closing still raises Window_Closing, so the save prompt may appear.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Saves without closing. On success _saved becomes true, so the closing prompt no longer
        /// appears afterwards.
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

        /// <summary>
        /// Opens the group dialog modally. After a successful save, the list is rebuilt and the new
        /// group is selected if it is present.
        /// </summary>
        private void ButtonNewTextBlockGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockGroupHandler textBlockGroupHandler = new TextBlockGroupHandler(_dataCollection);
                textBlockGroupHandler.Owner = this;
                textBlockGroupHandler.ShowDialog();
                if (textBlockGroupHandler.Saved)
                {
                    this.FillComboBoxTextBlockGroup(_dataCollection);
                    if (ComboboxTextBlockGroup.Items.Contains(textBlockGroupHandler.CurrentTextBlockGroup))
                    {
                        ComboboxTextBlockGroup.SelectedItem = textBlockGroupHandler.CurrentTextBlockGroup;
                    }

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
                // The splash screen is stopped and the dialog is brought to the front once it has
                // loaded.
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
                // Gives focus back to the owner window, if there is one.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only if Save is enabled (not read-only), the user's setting
                // asks for it, and nothing has been saved yet. Yes saves and cancels the close if
                // validation fails. Cancel keeps the window open. No closes without saving.
                if (this.ButtonSave.IsEnabled &&DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result =
                        PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            this._saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        
                    }
                    else if (result == MessageBoxResult.Cancel)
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

        private void ComboboxProcessTextBlockType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem is typed object, so == compares references against the EmailText
                // instance. Only e-mail texts show the subject and export type fields.
                SubjectGrid.Visibility = ComboboxProcessTextBlockType.SelectedItem == ProcessTextBlockType.EmailText
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                LabelProcessExportType.Visibility = ComboboxProcessTextBlockType.SelectedItem == ProcessTextBlockType.EmailText
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                ComboboxProcessExportType.Visibility = ComboboxProcessTextBlockType.SelectedItem == ProcessTextBlockType.EmailText
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                // Non-e-mail texts are reset to the Standard export type, so Save never stores a
                // hidden, non-default export type.
                if (ComboboxProcessTextBlockType.SelectedItem != ProcessTextBlockType.EmailText)
                {
                    ComboboxProcessExportType.SelectedItem = ExportPdfType.Standard;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
    
    
}
