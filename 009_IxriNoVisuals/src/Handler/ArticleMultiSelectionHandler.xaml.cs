/*
 * Edits the minimum margin of several article summaries at once in a WPF window. Construction
 * translates the controls, wires commands and key gestures, then fills the text box from the first
 * summary in the list. Save, Apply and the closing prompt all follow the same path: IsValid checks
 * the box, Save writes the parsed value into every summary and hands each one's ArticleInstances
 * to StoringProcessor, and _saved records that this happened so Window_Closing skips its save
 * question. Read-only mode disables the save and apply buttons, and a disabled save button also
 * suppresses the closing question.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
namespace IxriNo.Visuals.Handler
{
    public partial class ArticleMultiSelectionHandler : Window
    {
        private DataCollection _dataCollection;
        private List<ArticleSummary> _articleSummaries;
        /// <summary>
        /// The summaries being edited: Save writes to every entry, while the form displays only the
        /// first one.
        /// </summary>
        public List<ArticleSummary> CurrentStorables { get { return _articleSummaries; } set { _articleSummaries = value; } }
        /// <summary>
        /// Set to MultipleEdit in the constructor, and RenderPropertiesContainerControl fills the
        /// box only in that mode.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set after any successful Save, whether from the save button, Apply or the closing
        /// prompt. It is never reset, so once set the closing question no longer appears.
        /// </summary>
        private bool _saved;
        public bool Saved => _saved;

        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public ArticleMultiSelectionHandler(DataCollection dataCollection, List<ArticleSummary> selectedSummaries)
        {
            Initialize(dataCollection);
            InitializeComponent();
            // Assigned before RenderPropertiesContainerControl runs, because that method reads the
            // list to fill the text box.
            CurrentStorables = selectedSummaries;
            _editMode = EditMode.MultipleEdit;
            RenderPropertiesContainerControl(CurrentStorables);
        }

        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S maps to Apply, which saves without closing. Ctrl+Enter saves and closes, and
            // Escape closes, which still passes through Window_Closing's question.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);

            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply's availability follows the button's enabled state, so EnableReadOnlyForm(true)
            // also blocks Apply through Ctrl+S.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice appears only when read-only is on and the message is non-empty; in every
        /// other case it is collapsed.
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

            TextBoxMinimumMargin.IsReadOnly = isReadOnly;
            // Disabling ButtonSave also stops Window_Closing from asking to save.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            // Format checking is attached to the text box here, and IsValid itself only rejects an
            // empty box.
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxMinimumMargin);
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            // Translation and command bindings need the controls created by InitializeComponent
            // above.
            TranslateControls();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("ArticleMultiSelectionHandler");
            _controlTranslator.TranslateLabel(LabelMinimumMargin, "FormMinimumMargin");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        private void RenderPropertiesContainerControl(List<ArticleSummary> articleSummaries)
        {
            // With a null or empty list nothing is shown, and the box keeps its default text.
            if (articleSummaries != null && articleSummaries.Count > 0 && _editMode == EditMode.MultipleEdit)
            {
                // Only the first summary's margin is shown. For margins 5, 7 and 9 the box shows
                // 5, and saving then writes the box's value to all three.
                var articleSummary = articleSummaries.First();
                TextBoxMinimumMargin.Text = articleSummary.MinimumMargin.ToString();
            }
        }

        /// <summary>
        /// Collects translated error lines into errorMessage, and the one rule is a non-empty
        /// margin box. For example, an empty box yields false with a single message line.
        /// </summary>
        private bool IsValid(out string errorMessage)
        {
            var result = true;
            var message = new System.Text.StringBuilder();
            if (string.IsNullOrEmpty(TextBoxMinimumMargin.Text))
            {
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidMinimumMargin"));
                result = false;
            }
            errorMessage = message.ToString();
            return result;
        }

        private void Save()
        {
            foreach (var articleSummary in CurrentStorables)
            {
                // The same text is parsed for each summary. Text that fails to parse throws on the
                // first pass, before any summary changes, and the caller's catch logs the
                // exception.
                articleSummary.MinimumMargin = decimal.Parse(TextBoxMinimumMargin.Text);
                // Each summary's article instances are stored right after its margin is set.
                StoringProcessor.HandleStorable(articleSummary.ArticleInstances);
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsValid(out var errorMessage))
                {
                    Save();
                    // Marking the form as saved before Close keeps Window_Closing from asking
                    // again.
                    _saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close still raises Window_Closing, so the save question can appear here.
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works the same as save, but the window stays open for further edits.
                if (IsValid(out var errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen and brings this window to the front once it has loaded.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    // Returns focus to the owner window, if one was set.
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only when saving is possible, the current user has asked
                // for it, and nothing has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and closes, or cancels closing if the box is invalid. Cancel keeps
                    // the window open, and No closes without saving.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (IsValid(out var errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception here is logged, and unless e.Cancel was already set, the window
                // goes on to close.
                exception.Log();
            }
        }
    }
}
