/*
 * A modal WPF dialog that creates or edits a Position whose content is a rich-text block, either a
 * subtotal line or a text, down payment or project fee position. Both constructors run Initialize
 * first, which builds the controls, translations and command bindings, and then load a new or an
 * existing Position into the editor. The language, subtotal type and text block choices refill the
 * rich-text editor. Save, Apply and a Yes answer to the closing prompt all go through Save, which
 * copies the editor text and check boxes back into the shared _position. The caller then reads
 * Saved and Position once the window has closed.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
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
using TextBlock = IxriNo.DataWarehouse.Models.Storable.TextBlock;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessArticleSubtotalTextHandler.xaml
    /// </summary>
    public partial class ProcessArticleSubtotalTextHandler : Window
    {
        /// <summary>
        /// Attribute
        /// </summary>
        private bool _isInitialized, _saved;
        /// <summary>
        /// Set in Initialize; its Configuration and settings supply the translations, the subtotal
        /// types and the default checkbox state.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The position being edited; it is null until a constructor assigns it after Initialize
        /// has run.
        /// </summary>
        private Position _position;
        /// <summary>
        /// Used only to count event days when the Residual subtotal type is chosen.
        /// </summary>
        List<WorkingDay> _workingDays;
        /// <summary>
        /// New when the first constructor runs and Update when the second runs; Save reads it to
        /// decide which creator and base-language fields it fills.
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// Properties
        /// </summary>
        /// <returns></returns>
        public bool Saved
        {
            // True after any successful Save, whether from Save, Apply or the closing prompt, so a
            // caller that opened the dialog modally can tell whether Position holds accepted
            // input.
            get { return _saved; }
        }
        public Position Position
        {
            get { return _position; }
        }
        public RoutedCommand CommandSave = new();
        public RoutedCommand CommandCancel = new();
        public RoutedCommand CommandApply = new();

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="processType"></param>
        /// <param name="positionType"></param>
        /// <param name="workingDays"></param>
        public ProcessArticleSubtotalTextHandler(DataCollection dataCollection, ProcessType processType, PositionType positionType, List<WorkingDay> workingDays)
        {
            // Runs before _position is assigned, so any language selection raised during
            // Initialize finds _position null and only switches the UI language.
            Initialize(dataCollection, processType, positionType);
            _workingDays = workingDays;
            _position = new() { PositionType = positionType, WorkingDays = workingDays };
            // A new position from this dialog starts outside the total calculation and is marked
            // as loaded.
            _position.ConsiderInTotalCalculation = false;
            _position.IsLoaded = true;
            _editMode = EditMode.New;
            // The edit-mode test always passes here, so only the position type decides whether the
            // default subtotal text is built for every language.
            if (_editMode == EditMode.New && _position.PositionType == PositionType.SubTotal)
            {
                TranslationCollection currentLanguage = TranslationController.CurrentUILanguage;
                // Each configured language is made current in turn while the localized "SubTotal"
                // name and its formatted text are assigned. The language that was current
                // beforehand is restored afterwards, so the dialog keeps the language it opened
                // with.
                foreach (TranslationCollection lang in DataCollection.CurrentInstance.Languages)
                {
                    TranslationController.CurrentUILanguage = lang;
                    // The configuration's translation collection is matched to the language by ISO
                    // code, ignoring case.
                    _position.NameTranslated = _dataCollection.Configuration.TranslationCollections.Where(tc => tc.IsoCode.ToLower().Equals(lang.IsoCode.ToLower())).FirstOrDefault().GetTranslation("SubTotal");
                    _position.FormattedTextTranslated = dataCollection.IxriNoSettings.SubtotalTextSetting.ApplyTextSettings(_position.NameTranslated);
                }
                TranslationController.CurrentUILanguage = currentLanguage;
                // When the selected language is the default one, the editor keeps the text that
                // Initialize gave RtfTextBlockUserControl. Otherwise it shows the formatted text
                // built above.
                if (TranslationController.DefaultUILanguage != (TranslationCollection)ComboBoxLanguage.SelectedItem)
                {
                    RtfTextBlockUserControl.SetRtfText(_position.FormattedTextTranslated);
                }
            }
            // Apply starts disabled for a new position, and CanApply mirrors IsEnabled, so Ctrl+S
            // does nothing until the button is enabled.
            ApplyButton.IsEnabled = false;
            _isInitialized = true;
        }
        public ProcessArticleSubtotalTextHandler(DataCollection dataCollection, ProcessType processType, PositionType positionType, Position position)
        {
            Initialize(dataCollection, processType, positionType);
            _workingDays = position.WorkingDays;
            _position = position;
            // The stored text is loaded in its NotReplaced form rather than
            // FormattedTextTranslated.
            RtfTextBlockUserControl.SetRtfText(position.FormattedTextTranslatedNotReplaced);
            // The subtotal type is only selected if it exists in the combo box items, which
            // Initialize fills only for SubTotal positions. Otherwise the default of Full, or no
            // selection, remains.
            if (position.PositionSubtotalType != null && ComboBoxPositionSubtotalType.Items.Contains(position.PositionSubtotalType))
            {
                ComboBoxPositionSubtotalType.SelectedItem = position.PositionSubtotalType;
            }
            ResetSubtotalCheckbox.IsChecked = _position.ResetsSubtotal;
            ShowDiscountOnSubTotal.IsChecked = _position.ShowDiscountOnSubTotal;
            ShowDiscountTotalOnSubTotal.IsChecked = _position.ShowDiscountTotalOnSubTotal;
            ShowDayFactorOnSubTotal.IsChecked = _position.ShowDayFactorOnSubTotal;
            ShowSinglePriceOnSubTotal.IsChecked = _position.ShowSinglePriceOnSubTotal;
            // _isInitialized is set last, so the SelectedItem change above does not run the
            // subtotal-type handler and overwrite the text just loaded.
            _editMode = EditMode.Update;
            // Choosing a text block is only possible for new positions.
            TextBlockSelectButton.IsEnabled = false;
            _isInitialized = true;
        }
        /// <summary>
        /// Called from Initialize after InitializeComponent, because it assigns commands to the
        /// buttons. The keys are Ctrl+S for Apply, Ctrl+Enter for Save and Escape for Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new(CommandSave, SaveButton_Click);
            CommandBindings.Add(commandBindingSave);
            SaveButton.Command = CommandSave;
            CommandBinding commandBindingCancel = new(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandBindingCancel);
            CancelButton.Command = CommandCancel;
            // Only Apply has a CanExecute handler; Save and Cancel can always execute.
            CommandBinding commandBindingApply = new(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }
        private void Initialize(DataCollection dataCollection, ProcessType processType, PositionType positionType)
        {
            // Must come first, because every following step touches controls defined in the XAML.
            InitializeComponent();
            // Member
            _dataCollection = dataCollection;
            // Languages
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
            // Translations
            TranslateControls();
            HandleCommandBindings();
            // Controls
            if (processType.Value == "SELLINGPROCESS"
                || processType.Value == "SERVICEPROCESS"
                || processType.Value == "LETTER"
                || processType.Value == "PURCHASEPROCESS"
                || processType.Value == "UNDEFINED")
            {
                // For these process types the subtotal type cannot be chosen, but the combo box is
                // still filled below and its selection is still saved.
                GridSubtotalType.Visibility = Visibility.Hidden;
            }
            if (positionType == PositionType.SubTotal)
            {
                // ComboBoxPositionSubtotalType
                ComboBoxPositionSubtotalType.ItemsSource = PositionSubtotalType.GetTypes(dataCollection.Configuration);
                // Setting Full here happens before _isInitialized is true, so it does not replace
                // the editor text.
                ComboBoxPositionSubtotalType.SelectedItem = PositionSubtotalType.Full;
                if(_dataCollection.IxriNoSettings.DefaultResetSubtotal)
                {
                    // The settings only turn the reset box on by default; when the setting is
                    // false, the box stays in its XAML state.
                    ResetSubtotalCheckbox.IsChecked = true;
                }
                // RtfTextBlockUserControl
                RtfTextBlockUserControl.Initialize(dataCollection, true, dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotal"), dataCollection.IxriNoSettings.SubtotalTextSetting);
            }
            else if (positionType.In(PositionType.Text, PositionType.DownPayment, PositionType.ProjectFee))
            {
                GridResetSubtotal.Visibility = Visibility.Hidden;
                RtfTextBlockUserControl.Initialize(dataCollection, true, null, null);
            }
        }
        /// <summary>
        /// Switching the language changes the global CurrentUILanguage and reloads the editor with
        /// the position's FormattedTextTranslated.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxLanguage.SelectedItem != null)
                {
                    TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;
                    if (_position != null)
                    {
                        // Invoke runs the update on the window's dispatcher.
                        Dispatcher.Invoke(() =>
                        {
                            RtfTextBlockUserControl.SetRtfText(_position.FormattedTextTranslated);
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
        /// Looks up each visible caption by its translation code. CultureControls.InitializeCulture
        /// is called with the data collection before the translator instance is fetched.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            // Window
            controlTranslator.TranslateWindow(this, "TitleProcessArticleSubtotalTextHandler");
            // Labels
            controlTranslator.TranslateLabel(LabelPositionSubtotalType, "FormPositionSubtotalType");
            controlTranslator.TranslateLabel(ResetSubtotalLabel, "FormResetSubtotal");
            {
                TextBlockSelectButton.Text = controlTranslator.TranslateCode("ButtonSelect");
                TextBlockSelectButton.ToolTip = controlTranslator.TranslateCode("ToolTipTextBlockSelectButton");
            }
            controlTranslator.TranslateLabel(LabelShowSinglePriceSubTotal, "ShowSinglePriceOnSubTotalForm");
            controlTranslator.TranslateLabel(LabelShowDayFactorOnSubTotal, "ShowDayFactorOnSubTotalForm");
            controlTranslator.TranslateLabel(LabelShowDiscountOnSubTotal, "ShowDiscountOnSubTotalForm");
            controlTranslator.TranslateLabel(LabelShowDiscountTotalOnSubTotal, "ShowDiscountTotalOnSubTotalForm");
            // Buttons
            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        /// <summary>
        /// Opens the text block chooser as a modal child. The editor and the position's
        /// translations are only replaced when the chooser was saved and returned formatted text.
        /// </summary>
        private void TextBlockButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockChooseHandler textBlockChooseWindow = new(_dataCollection, null)
                {
                    Owner = this
                };
                textBlockChooseWindow.ShowDialog();
                if (textBlockChooseWindow.Saved && textBlockChooseWindow.Current.TextFormattedTranslated != null)
                {
                    RtfTextBlockUserControl.SetRtfText(textBlockChooseWindow.Current.TextFormattedTranslated);
                    // Besides showing the text, the chosen block's translations are copied into
                    // Position.
                    TextBlock.CopySaveTranslationsForPositionFromTextBlock(_dataCollection, textBlockChooseWindow.Current, Position);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Handling Control Events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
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
        /// Writes the editor and control state into _position and returns false only when
        /// ValidateForm fails. The window is neither closed nor changed here.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string msg = string.Empty;
            if (ValidateForm(ref msg))
            {
                // The plain text is taken from the editor's text range, and everything from the
                // last CRLF onward is cut off. For example, "Subtotal\r\n" becomes "Subtotal", and
                // "A\r\nB\r\n" becomes "A\r\nB".
                string Text = RtfTextBlockUserControl.RtfTextRange.Text;
                if (!string.IsNullOrEmpty(Text))
                {
                    Text = Text.Substring(0, Text.LastIndexOf("\r\n"));
                }
                _position.NameTranslated = Text;
                _position.FormattedTextTranslated = RtfTextBlockUserControl.GetRtfText();
                // A new position saved while a non-default language is current also gets the same
                // text as its base Name and FormattedText.
                if (_editMode == EditMode.New && TranslationController.CurrentUILanguage != TranslationController.DefaultUILanguage)
                {
                    _position.Name = Text;
                    _position.FormattedText = RtfTextBlockUserControl.GetRtfText();
                }
                // These values are read from the controls regardless of which grids Initialize
                // hid.
                _position.PositionSubtotalType = (PositionSubtotalType)ComboBoxPositionSubtotalType.SelectedItem;
                _position.ResetsSubtotal = (bool)ResetSubtotalCheckbox.IsChecked;
                _position.ShowDiscountOnSubTotal = (bool)ShowDiscountOnSubTotal.IsChecked;
                _position.ShowDiscountTotalOnSubTotal = (bool)ShowDiscountTotalOnSubTotal.IsChecked;
                _position.ShowDayFactorOnSubTotal = (bool)ShowDayFactorOnSubTotal.IsChecked;
                _position.ShowSinglePriceOnSubTotal = (bool)ShowSinglePriceOnSubTotal.IsChecked;
                if (_editMode == EditMode.New)
                {
                    // The creator is stamped only for new positions, while the last modifier is
                    // updated on every save.
                    _position.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                _position.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                saved = true;
            }
            return saved;
        }
        /// <summary>
        /// The only check is that the editor has a document. The error message is assembled through
        /// the ref parameter.
        /// </summary>
        private bool ValidateForm(ref string errorMessage)
        {
            bool validated = true;
            StringBuilder message = new();
            if (RtfTextBlockUserControl.RtfTextDocument == null)
            {
                validated = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidText"));
            }
            errorMessage = message.ToString();
            return validated;
        }
        /// <summary>
        /// Closing through Cancel still runs Window_Closing, which may offer to save.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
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
        /// Saves without closing. Setting _saved means a later close by Cancel or Escape does not
        /// prompt.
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
        /// Replaces the whole editor content with a plain paragraph matching the chosen subtotal
        /// type. Any formatting or typed text is dropped. The _isInitialized guard keeps the
        /// constructors' own selections from triggering it.
        /// </summary>
        private void ComboBoxPositionSubtotalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized && ComboBoxPositionSubtotalType.SelectedItem != null)
                {
                    PositionSubtotalType positionSubtotalType = (PositionSubtotalType)ComboBoxPositionSubtotalType.SelectedItem;
                    RtfTextBlockUserControl.RichTextBoxText.Document.Blocks.Clear();
                    if (positionSubtotalType == PositionSubtotalType.Full)
                    {
                        var paragraph = new Paragraph(new Run(_dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotal")));
                        RtfTextBlockUserControl.RichTextBoxText.Document.Blocks.Add(paragraph);
                    }
                    else if (positionSubtotalType == PositionSubtotalType.FirstDay)
                    {
                        var paragraph = new Paragraph(new Run(_dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotalFirstDay")));
                        RtfTextBlockUserControl.RichTextBoxText.Document.Blocks.Add(paragraph);
                    }
                    else if (positionSubtotalType == PositionSubtotalType.Residual)
                    {
                        string translation = _dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotalResidualDays");
                        // Only days flagged as event days are counted. With no working days, or
                        // with zero or one event day, the generic "SubTotalResidualDays" text
                        // stays.
                        if (_workingDays != null && _workingDays.Count > 0)
                        {
                            int eventDays = _workingDays.Count(wd => wd.IsEventDay);
                            // Exactly two or three event days use their own fixed texts. More than
                            // three pass the count into the format string, so four event days out
                            // of six working days give the "SubTotalResidualDaysByWorkingDays"
                            // text formatted with 4.
                            if (eventDays == 2)
                            {
                                translation = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotalResidualDaysSecondDay"));
                            }
                            else if (eventDays == 3)
                            {
                                translation = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotalResidualDaysThirdDay"));
                            }
                            else if (eventDays > 3)
                            {
                                translation = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("SubTotalResidualDaysByWorkingDays"), eventDays);
                            }
                        }
                        var paragraph = new Paragraph(new Run(translation));
                        RtfTextBlockUserControl.RichTextBoxText.Document.Blocks.Add(paragraph);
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
                // Stops any running splash screen once the dialog is shown, and brings the dialog
                // to the front.
                SplashScreenFactory.StopSplashScreen();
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
                // Gives focus back to the owning window, if one was set, after this dialog has
                // closed.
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
            try
            {
                // The prompt appears only when Save is enabled, the current user has asked to be
                // questioned on closing, and nothing has been saved yet.
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        // Answering Yes saves the position. If validation fails, closing is
                        // cancelled so the input is not lost.
                        if (Save())
                        {
                            _saved = true;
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
    }
}
