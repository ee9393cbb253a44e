/*
 * Shows one article alternative in a dialog. Augment looks up its source and target article
 * summaries by their hash codes and fills the two text boxes and the bidirectional checkbox. Save
 * copies the checkbox and the summaries back onto the object, including any swap made in between,
 * and hands it to StoringProcessor. Routed commands tie Save, Apply, Cancel and the swap button to
 * their handlers and to keyboard shortcuts. The shared _saved flag records a successful store, and
 * the closing handler reads it to decide whether to ask about unsaved changes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using TextBox = System.Windows.Controls.TextBox;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Handler
{
    public partial class ArticleAlternativeHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Save dereferences this field, so Augment must have run before any Save or Apply.
        /// Otherwise the exception is caught and logged, and the window stays open.
        /// </summary>
        private ArticleAlternative _currenArticleAlternative=null;
        public ArticleAlternative CurrenArticleAlternative {
            get {
                return _currenArticleAlternative;
            }
        }
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set only after a store succeeds and never reset to false, so once Save or Apply has
        /// stored, a later close asks no question.
        /// </summary>
        private bool _saved = false;
        public bool Saved { get { return _saved; } }
        public RoutedCommand CommandSwitchSourceAndTargetArticleAlternative = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// Working copies of the two summaries. The swap command exchanges these, and they reach
        /// the alternative only when Save runs.
        /// </summary>
        private ArticleSummary _sourceSummary;
        private ArticleSummary _targetSummary;

        /// <summary>
        /// Initialize runs first because Augment writes into the text boxes and checkbox that
        /// InitializeComponent creates.
        /// </summary>
        public ArticleAlternativeHandler(DataCollection dataCollection, ArticleAlternative articleAlternative)
        {
            Initialize(dataCollection);
            if (articleAlternative!=null)
                Augment(articleAlternative);

        }
        /// <summary>
        /// Ctrl+S is bound to Apply, which stores and stays open; Ctrl+Return is bound to Save,
        /// which stores and closes; Escape is bound to Cancel. Save and Apply share one CanExecute
        /// check, so both follow IsReadOnly.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, CommandSaveOrApply_CanExecute);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CommandSaveOrApply_CanExecute);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            CommandBinding commandBindingSwitchSourceAndTarget = new CommandBinding(CommandSwitchSourceAndTargetArticleAlternative, SwitchSourceAndTargetArticle_Executed);
            CommandBindings.Add(commandBindingSwitchSourceAndTarget);
            ButtonSwitchSourceAndTarget.Command  = CommandSwitchSourceAndTargetArticleAlternative;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        private void CommandSaveOrApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Because both commands consult this, read-only mode also blocks Ctrl+S and
            // Ctrl+Return, not only the buttons.
            e.CanExecute = !IsReadOnly;
        }
        private void Initialize(DataCollection dataCollection)
        {
            // Must come first, since every later step touches controls that InitializeComponent
            // creates.
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
        }
        public void Augment(ArticleAlternative articleAlternative)
        {
            _currenArticleAlternative = articleAlternative;
            // Both summaries are resolved from the data collection by the hash codes stored on the
            // alternative, and the text boxes show their ToString output.
            _sourceSummary = _dataCollection.GetArticleSummary(articleAlternative.SourceArticleSummaryHashcode);
            _targetSummary = _dataCollection.GetArticleSummary(articleAlternative.TargetArticleSummaryHashcode);
            TextBoxSourceArticleSummary.Text = _sourceSummary.ToString();
            TextBoxTargetArticleSummary.Text = _targetSummary.ToString();
            CheckboxIsBidirectional.IsChecked = _currenArticleAlternative.IsBidirectional;
        }
        public bool IsReadOnly { get; private set; } = false;
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // Disabling ButtonSave also matters on closing: Window_Closing only asks about unsaved
            // changes while that button is enabled, so a read-only form closes without a prompt.
            IsReadOnly = isReadOnly;
            CheckboxIsBidirectional.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }
        private void TranslateControls()
        {
            // The arguments are translation codes, not display text; the swap button gets its Text
            // from TranslateCode instead of going through TranslateButton.
            Title = _controlTranslator.TranslateCode("Artikelalternative");
            _controlTranslator.TranslateLabel(LabelSourceArticleSummary, "FormSourceArticleAlternative");
            _controlTranslator.TranslateLabel(LabelTargetArticleSummary, "FormTargetArticleAlternative");
            _controlTranslator.TranslateLabel(LabelIsBidirectional, "FromArticleAlternativeIsBidirectional");
            ButtonSwitchSourceAndTarget.Text = _controlTranslator.TranslateCode("ButtonSwitchSourceAndTargetArticleAlternative");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        
        private void Save()
        {
            // Copies the form state onto the alternative, including the summaries as they stand
            // after any swaps, then hands it to StoringProcessor. Any exception propagates to the
            // calling handler, which logs it.
            _currenArticleAlternative.IsBidirectional =  CheckboxIsBidirectional.IsChecked.Value;
            _currenArticleAlternative.SourceArticleSummary = _sourceSummary;
            _currenArticleAlternative.TargetArticleSummary = _targetSummary;
            StoringProcessor.HandleStorable(_currenArticleAlternative);
        }
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                // Set only after Save returns, so a failed store leaves the flag false and keeps
                // the window open with its edits.
                _saved = true;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close still goes through Window_Closing, so Cancel and Escape can show the save
                // question.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                // Apply stores without closing. Setting _saved here means a later close will not
                // prompt, even if the form is edited again.
                _saved = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void SwitchSourceAndTargetArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Swaps only the working fields and the shown text; the stored alternative changes
                // only when Save or Apply runs. For example, source A and target B become source B
                // and target A, and a second click restores the first state.
                var tempSummary = _sourceSummary;
                _sourceSummary=_targetSummary;
                _targetSummary=tempSummary;
                TextBoxSourceArticleSummary.Text = _sourceSummary.ToString();
                TextBoxTargetArticleSummary.Text = _targetSummary.ToString();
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
                // Ends any splash screen still showing and brings this window to the front.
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
                // Returns focus to the owning window after this dialog closes. A dialog without an
                // owner skips this step.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Asks only when saving is possible, the current user wants the question and
                // nothing has been stored yet. Yes stores and then closes, and No closes without
                // storing.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (!Saved)
                    {
                        MessageBoxResult mbr = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        if (mbr == MessageBoxResult.Yes)
                        {
                            try
                            {
                                Save();
                                _saved = true;
                            }
                            catch (Exception saveEx)
                            {
                                // A failed save keeps the window open so the edits remain.
                                saveEx.Log();
                                e.Cancel = true;
                            }
                        }
                        else if (mbr == MessageBoxResult.Cancel)
                        {
                            // Cancel keeps the window open.
                            e.Cancel = true;
                        }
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
