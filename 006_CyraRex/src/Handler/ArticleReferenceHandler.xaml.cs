/*
 * A WPF dialog that creates or edits an ArticleReference, which links a source article to a target
 * article with an amount, flags, a display order and a notice. Both constructors call Initialize
 * first, which builds the controls, sets up the two article pickers, translates the texts and
 * wires the commands; the edit constructor then copies the existing reference into the controls.
 * Save checks that both articles are chosen, copies the control values back into ArticleReference,
 * sets its storage flags by EditMode and passes it to StoringProcessor. The Save button, Apply and
 * the close prompt all go through Save, and Saved records whether any of them succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    public partial class ArticleReferenceHandler : Window
    {
        #region Private Fields
        private DataCollection _dataCollection;
        /// <summary>
        /// The source article given at construction; in edit mode it is taken from the reference
        /// being edited.
        /// </summary>
        private ArticleSummary _sourceArticleSummary;
        /// <summary>
        /// The variations the target picker offers, filled with Regular and Container in
        /// Initialize.
        /// </summary>
        private List<ArticleVariation> _possibleArticleVariations;
        #endregion

        #region Public Properties
        /// <summary>
        /// Starts as New or Change depending on the constructor, and becomes Change after the first
        /// successful Save of a new reference.
        /// </summary>
        public EditMode EditMode { get; private set; }
        /// <summary>
        /// In new mode this is a fresh object made by the constructor; in edit mode it is the
        /// caller's own instance, which Save changes in place.
        /// </summary>
        public ArticleReference ArticleReference { get; private set; }
        /// <summary>
        /// Set by any successful Save, whether from the Save button, Apply or the close prompt; it
        /// also stops the close prompt from asking again.
        /// </summary>
        public bool Saved { get; private set; }
        #endregion

        #region Private Functions

        #region Commands
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// Each command gets a window binding and is set on its button, so a click and a key
        /// gesture run the same handler. Save can run only while the form is not read-only, Apply
        /// follows the Apply button's enabled state, and Cancel can always run. This needs the
        /// named buttons, so it runs at the end of Initialize.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S runs Apply and keeps the window open, Ctrl+Return runs Save and closes it,
            // and Escape runs Cancel.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        /// <summary>
        /// Because this reads ApplyButton.IsEnabled, every place that disables the button also
        /// blocks Ctrl+S, such as the new-mode constructor and the read-only form.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// New mode: Apply is turned off, so a new reference can only be saved through the Save
        /// button, Ctrl+Return or the close prompt.
        /// </summary>
        public ArticleReferenceHandler(DataCollection dataCollection, ArticleSummary sourceArticleSummary)
        {
            Initialize(dataCollection, sourceArticleSummary);
            EditMode = EditMode.New;
            ArticleReference = new ArticleReference();
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode: the source article comes from the reference itself, and every field of the
        /// reference is copied into its control.
        /// </summary>
        public ArticleReferenceHandler(DataCollection dataCollection, ArticleReference articleReference)
        {
            Initialize(dataCollection, articleReference.SourceArticleSummary);
            EditMode = EditMode.Change;
            ArticleReference = articleReference;

            ArticleSelectionUserControlSourceArticle.CurrentArticleSummary = articleReference.SourceArticleSummary;
            ArticleSelectionUserControlTargetArticle.CurrentArticleSummary = articleReference.TargetArticleSummary;
            NumericUpDownDefaultAmount.Value = articleReference.DefaultAmount;
            // The case capacity is shown as the reciprocal of the default amount, so an amount of
            // 0.25 shows a capacity of 4. The guard skips zero, which would divide by zero, and
            // negative amounts. Save does not read this control back.
            if (articleReference.DefaultAmount > 0)
            {
                NumericUpDownCaseCapacity.Value = 1 / articleReference.DefaultAmount;
            }
            CheckBoxIsCharged.IsChecked = articleReference.IsCharged;
            CheckBoxAddPrice.IsChecked = articleReference.AddPriceToBasePosition;
            CheckBoxShowPrices.IsChecked = articleReference.ShowPrices;
            CheckBoxDoNotMultiplyAmount.IsChecked = articleReference.DoNotMultiplyAmountByBasePositionAmount;
            CheckBoxUseOwnDimensions.IsChecked = articleReference.UseOwnDimensions;
            CheckBoxUseOwnWeights.IsChecked = articleReference.UseOwnWeights;
            NumericUpDownDisplayOrder.Value = articleReference.DisplayOrder;
            TextBoxNotice.Text = articleReference.Notice;
        }

        /// <summary>
        /// Shared setup for both constructors. It must come first because InitializeComponent
        /// creates the named controls that the rest of the setup uses.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ArticleSummary sourceArticleSummary)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _sourceArticleSummary = sourceArticleSummary;
            _possibleArticleVariations = new List<ArticleVariation>();
            _possibleArticleVariations.Add(ArticleVariation.Regular);
            _possibleArticleVariations.Add(ArticleVariation.Container);

            // The source picker gets no variation or type filter and is locked, so the user cannot
            // change the source article.
            ArticleSelectionUserControlSourceArticle.Initialize(this, dataCollection, null, null);
            ArticleSelectionUserControlSourceArticle.LockSelection = true;
            ArticleSelectionUserControlSourceArticle.SummarizeArticle = true;

            // Until a source article is known, the target picker is limited only to Regular and
            // Container variations and gets no type filter.
            ArticleSelectionUserControlTargetArticle.Initialize(this, dataCollection, _possibleArticleVariations, null);
            ArticleSelectionUserControlTargetArticle.SummarizeArticle = true;

            // When the source is known, the target picker is set up again with the child types
            // allowed for the source's article type, which replaces the unfiltered setup above.
            if (sourceArticleSummary != null)
            {
                ArticleSelectionUserControlSourceArticle.CurrentArticleSummary = sourceArticleSummary;
                //Change the target article types to only possible Children of the Source Article Type
                ArticleSelectionUserControlTargetArticle.Initialize(this, dataCollection, _possibleArticleVariations, ArticleType.GetPossibleContainerChildrenTypes(sourceArticleSummary.ArticleType));
            }
            // The default amount shows as many decimals as the shared settings specify.
            NumericUpDownDefaultAmount.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Looks up each window, label, tooltip and button text by its key through the
        /// ControlTranslator for this data collection.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "TitleArticleReferenceHandler");
            controlTranslator.TranslateLabel(LabelSourceArticleSummary, "FormSourceArticleSummary");
            controlTranslator.TranslateLabel(LabelTargetArticleSummary, "FormTargetArticleSummary");
            controlTranslator.TranslateLabel(LabelDefaultAmount, "FormDefaultAmount");
            controlTranslator.TranslateLabel(LabelCaseCapacity, "FormCaseCapacity");
            controlTranslator.TranslateLabel(LabelIsCharged, "FormIsCharged");
            controlTranslator.TranslateLabel(LabelAddPrice, "FormAddPriceReference");
            controlTranslator.TranslateLabel(LabelShowPrices, "FormShowPrices");
            controlTranslator.TranslateLabel(LabelDoNotMultiplyAmount, "FormDoNotMultiplyAmount");
            controlTranslator.TranslateToolTip(CheckBoxDoNotMultiplyAmount, "ToolTipDoNotMultiplyAmount");
            
            controlTranslator.TranslateLabel(LabelUseOwnDimensions, "FormUseOwnDimensions");
            controlTranslator.TranslateLabel(LabelUseOwnWeights, "FormUseOwnWeights");
            controlTranslator.TranslateLabel(LabelDisplayOrder, "FormDisplayOrder");
            controlTranslator.TranslateLabel(LabelNotice, "FormNotice");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        #region Public Functions
        public bool IsReadOnly { get; private set; } = false;
        /// <summary>
        /// The info banner appears only when the form is read-only and a non-empty message is
        /// given; otherwise it is hidden. Turning off Save and Apply here also blocks their key
        /// gestures through the command checks, and hides the close prompt, which requires the Save
        /// button to be enabled.
        /// </summary>
        public void EnableReadOnlyForm (bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && string.IsNullOrEmpty(readOnlyMessage) == false)
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            ArticleSelectionUserControlSourceArticle.IsEnabled = !isReadOnly;
            ArticleSelectionUserControlTargetArticle.IsEnabled = !isReadOnly;
            NumericUpDownDefaultAmount.IsEnabled = !isReadOnly;
            CheckBoxIsCharged.IsEnabled = !isReadOnly;
            CheckBoxAddPrice.IsEnabled = !isReadOnly;
            CheckBoxUseOwnDimensions.IsEnabled = !isReadOnly;
            CheckBoxUseOwnWeights.IsEnabled = !isReadOnly;
            CheckBoxDoNotMultiplyAmount.IsEnabled = !isReadOnly;
            NumericUpDownDisplayOrder.IsEnabled = !isReadOnly;
            TextBoxNotice.IsEnabled = !isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Both checks always run, so the message lists each missing article on its own line; when
        /// the form is valid it comes back empty.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder errorMessageStringBuilder = new StringBuilder();
            if (ArticleSelectionUserControlSourceArticle.CurrentArticleSummary == null)
            {
                isValid = false;
                errorMessageStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSourceArticle"));
            }
            if (ArticleSelectionUserControlTargetArticle.CurrentArticleSummary == null)
            {
                isValid = false;
                errorMessageStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTargetArticle"));
            }
            errorMessage = errorMessageStringBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Returns false and shows the collected errors when validation fails, leaving
        /// ArticleReference untouched; otherwise it copies every control value in before setting
        /// the flags and storing.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string errorMessage = string.Empty;
            bool isValid = FormIsValid(ref errorMessage);
            if (isValid)
            {
                ArticleReference.SourceArticleSummary = ArticleSelectionUserControlSourceArticle.CurrentArticleSummary;
                ArticleReference.TargetArticleSummary = ArticleSelectionUserControlTargetArticle.CurrentArticleSummary;
                ArticleReference.DefaultAmount = NumericUpDownDefaultAmount.Value;
                ArticleReference.IsCharged = CheckBoxIsCharged.IsChecked.Value;
                ArticleReference.ShowPrices = CheckBoxShowPrices.IsChecked.Value;
                ArticleReference.AddPriceToBasePosition = CheckBoxAddPrice.IsChecked.Value;
                ArticleReference.DoNotMultiplyAmountByBasePositionAmount = CheckBoxDoNotMultiplyAmount.IsChecked.Value;
                ArticleReference.UseOwnDimensions = CheckBoxUseOwnDimensions.IsChecked.Value;
                ArticleReference.UseOwnWeights = CheckBoxUseOwnWeights.IsChecked.Value;
                ArticleReference.DisplayOrder = NumericUpDownDisplayOrder.Value;
                ArticleReference.Notice = TextBoxNotice.Text;

                // A new reference is marked loaded but not yet stored, and is added to the shared
                // collection exactly once; later saves treat it as a change.
                if (EditMode == EditMode.New)
                {
                    ArticleReference.IsLoaded = true;
                    ArticleReference.IsStored = false;
                    ArticleReference.HasChanged = false;
                    ArticleReference.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.ArticleReferences.Add(ArticleReference);
                    EditMode = EditMode.Change;
                }
                else if (EditMode == EditMode.Change)
                {
                    // An edited reference is flagged as already stored and changed before it is
                    // handed on.
                    ArticleReference.IsLoaded = true;
                    ArticleReference.IsStored = true;
                    ArticleReference.HasChanged = true;
                }
                // Set on every save, new or edited, after the mode-specific flags.
                ArticleReference.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // Called only after all fields and flags are set, so the storing step sees the
                // finished state.
                StoringProcessor.HandleStorable(ArticleReference);

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return saved;
        }
        #endregion

        #region Events
        /// <summary>
        /// The window closes only after a successful save; if Save throws, the error is logged and
        /// the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing here still triggers Window_Closing, which may offer to save.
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
        /// Saves without closing. After the first Apply of a new reference EditMode is Change, so a
        /// later Apply stores it as an edit rather than adding it again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Stops the splash screen and brings the dialog to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Gives focus back to the owner window, if there is one, after the dialog closes.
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
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// The save question appears only when the Save button is enabled, the current user's
        /// setting asks for it, nothing has been saved yet and the form is not read-only. Yes saves
        /// and cancels closing if the save fails, No closes without saving, and Cancel keeps the
        /// window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if(!Saved)
                    {
                        if ((ArticleReference == null) || (ArticleReference != null && !IsReadOnly))
                        {
                            MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            if (result == MessageBoxResult.Yes)
                            {
                                if (Save())
                                {
                                    Saved = true;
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
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
