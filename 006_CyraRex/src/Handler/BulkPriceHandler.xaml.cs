/*
 * Runs a WPF dialog that creates a new bulk price or edits an existing one, with a quantity and
 * five price groups on a General tab and a Dynamic tab, each group having a price plus
 * discountable and skonto flags. Both constructors run Initialize, which builds the controls,
 * fills defaults, translates labels and wires commands; the editing constructor then copies the
 * given record into the controls. Save, Apply and the closing question all go through IsValid and
 * then Save, which writes the form back into the held record and marks it changed. The caller
 * reads Saved and BulkPrice after the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Core.Storing;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for BulkPriceHandler.xaml
    /// </summary>
    public partial class BulkPriceHandler : Window
    {
        /// <summary>
        /// Becomes true after any successful Save, Apply or save-on-close. Window_Closing reads it
        /// through Saved so it does not ask again about a record that has already been written.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Supplies configuration and translations to every dialog and validation message in this
        /// window.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The record the form writes into: a fresh instance in create mode, or the caller's own
        /// instance in edit mode, so edits change that object in place.
        /// </summary>
        private BulkPrice _currentBulkPrice;
        /// <summary>
        /// The caller's bulk prices, read only by IsValid to reject a quantity that is already
        /// used.
        /// </summary>
        private List<BulkPrice> _bulkPrices;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Lets the caller decide after closing whether to keep or persist the result.
        /// </summary>
        public bool Saved => _saved;
        /// <summary>
        /// Returns the same instance the form was filled into, which in create mode is the only way
        /// to reach the new record.
        /// </summary>
        public BulkPrice BulkPrice => _currentBulkPrice;

        /// <summary>
        /// The three routed commands route through CommandBindings, so buttons and key gestures
        /// share one handler and one CanExecute rule each.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #region Constructors
        /// <summary>
        /// Constructor to instantiate a new Bulk-Price-Handler.
        /// </summary>
        public BulkPriceHandler(DataCollection dataCollection, List<BulkPrice> bulkPrices)
        {
            // Initialize must come first because it calls InitializeComponent, and the lines below
            // touch ApplyButton.
            Initialize(dataCollection);
            _bulkPrices = bulkPrices;
            _currentBulkPrice = new BulkPrice();
            // The new record is flagged as loaded before any form data is written into it.
            _currentBulkPrice.IsLoaded = true;
            // Apply starts disabled for a new record, and CanApply reads this property, so Ctrl+S
            // does nothing here either.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Constructor to instantiate a new Bulk-Price-Handler to edit the given bulk-price.
        /// </summary>
        public BulkPriceHandler(DataCollection dataCollection, BulkPrice selectedBulkPrice, List<BulkPrice> bulkPrices)
        {
            // In this edit mode the Apply button keeps whatever state Initialize left it in.
            Initialize(dataCollection);
            _bulkPrices = bulkPrices;
            _currentBulkPrice = selectedBulkPrice;
            // Overwrites the zero defaults that Initialize placed in the controls with the
            // selected record's values.
            RenderPropertiesContainerControl(selectedBulkPrice);
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Binds each command to its handler, makes every price box accept decimals in the full
        /// decimal range, and adds keyboard shortcuts.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBinding;
            // Save can execute only while the form is not read-only, so EnableReadOnlyForm(true)
            // blocks both the button and Ctrl+Return.
            commandBinding = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            CommandBindings.Add(commandBinding);
            ButtonSave.Command = CommandSave;

            commandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBinding);
            ButtonCancel.Command = CommandCancel;

            // Apply shares Save's validation but keeps the window open.
            commandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBinding);
            ApplyButton.Command = CommandApply;

            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup1General, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup2General, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup3General, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup4General, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup5General, decimal.MinValue, decimal.MaxValue);

            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup1Dynamic, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup2Dynamic, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup3Dynamic, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup4Dynamic, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxPriceGroup5Dynamic, decimal.MinValue, decimal.MaxValue);

            // Ctrl+S triggers Apply (save and stay), while Ctrl+Return triggers Save (save and
            // close).
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply's CanExecute follows the button's own IsEnabled, which the create constructor and
        /// EnableReadOnlyForm set.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            // Must run before any named control is touched, since the XAML creates them.
            InitializeComponent();
            TextBoxBulkQuantity.Value = 1;
            // The quantity box accepts 1 up to Int32.MaxValue, so a bulk price always covers at
            // least one unit.
            TextBoxBulkQuantity.MinValue = 1;
            TextBoxBulkQuantity.MaxValue = Int32.MaxValue;

            // "N2" uses the current culture: two decimals with group separators, so 0 shows as
            // "0.00" in an en-US culture.
            TextBoxPriceGroup1General.Text = 0.ToString("N2");
            TextBoxPriceGroup2General.Text = 0.ToString("N2");
            TextBoxPriceGroup3General.Text = 0.ToString("N2");
            TextBoxPriceGroup4General.Text = 0.ToString("N2");
            TextBoxPriceGroup5General.Text = 0.ToString("N2");

            TextBoxPriceGroup1Dynamic.Text = 0.ToString("N2");
            TextBoxPriceGroup2Dynamic.Text = 0.ToString("N2");
            TextBoxPriceGroup3Dynamic.Text = 0.ToString("N2");
            TextBoxPriceGroup4Dynamic.Text = 0.ToString("N2");
            TextBoxPriceGroup5Dynamic.Text = 0.ToString("N2");

            _dataCollection = dataCollection;
            // The translator must exist before TranslateControls runs on the next line.
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Read by the Save command's CanExecute; only EnableReadOnlyForm sets it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Switches the form between editable and read-only. A notice with the message appears only
        /// when read-only is on and the message is non-empty; otherwise the notice is collapsed,
        /// even when read-only is on without a message.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Both buttons are switched together, which also changes what CanApply reports for
            // Apply.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translates the displayed content
        /// </summary>
        private void TranslateControls()
        {
            // The General and Dynamic tabs reuse the same label keys, so both tabs show identical
            // group captions.
            Title = _controlTranslator.TranslateCode("TitleBulkPriceHandler");
            // tab titles
            _controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            _controlTranslator.TranslateTabItem(TabItemDynamic, "TabItemDynamic");

            // labels grid general
            _controlTranslator.TranslateLabel(LabelPriceGroup1General, "FormPriceGroup1");
            _controlTranslator.TranslateLabel(LabelPriceGroup2General, "FormPriceGroup2");
            _controlTranslator.TranslateLabel(LabelPriceGroup3General, "FormPriceGroup3");
            _controlTranslator.TranslateLabel(LabelPriceGroup4General, "FormPriceGroup4");
            _controlTranslator.TranslateLabel(LabelPriceGroup5General, "FormPriceGroup5");

            // labels grid dynamic
            _controlTranslator.TranslateLabel(LabelPriceGroup1Dynamic, "FormPriceGroup1");
            _controlTranslator.TranslateLabel(LabelPriceGroup2Dynamic, "FormPriceGroup2");
            _controlTranslator.TranslateLabel(LabelPriceGroup3Dynamic, "FormPriceGroup3");
            _controlTranslator.TranslateLabel(LabelPriceGroup4Dynamic, "FormPriceGroup4");
            _controlTranslator.TranslateLabel(LabelPriceGroup5Dynamic, "FormPriceGroup5");

            // label bulk quantity
            _controlTranslator.TranslateLabel(LabelBulkQuantity, "FormBulkQuantity");

            // checkboxes
            CheckBoxPriceGroup1General.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup2General.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup3General.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup4General.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup5General.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");

            CheckBoxPriceGroup1Dynamic.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup2Dynamic.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup3Dynamic.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup4Dynamic.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");
            CheckBoxPriceGroup5Dynamic.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDiscountable");

            CheckBoxPriceGroup1GeneralSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup2GeneralSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup3GeneralSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup4GeneralSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup5GeneralSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");

            CheckBoxPriceGroup1DynamicSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup2DynamicSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup3DynamicSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup4DynamicSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");
            CheckBoxPriceGroup5DynamicSkonto.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSkonto");


            // Buttons
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Method to render the selected bulk-price.
        /// </summary>
        private void RenderPropertiesContainerControl(BulkPrice BulkPrice)
        {
            // A null record leaves the zero defaults from Initialize in place.
            if (BulkPrice != null)
            {
                TextBoxBulkQuantity.Value = BulkPrice.BulkQuantity;
                // A quantity marked as the article standard is locked so it cannot be changed;
                // other records stay editable.
                if (BulkPrice.IsArticleStandard)
                {
                    TextBoxBulkQuantity.IsReadOnly = true;
                }
                                
                // Prices are shown in "N2" format, so 1234.5 appears as "1,234.50" in an en-US
                // culture and is parsed back by ToDecimal in AugmentBulkPriceByForm.
                TextBoxPriceGroup1General.Text = BulkPrice.Price1GeneralPrice.ToString("N2");
                TextBoxPriceGroup2General.Text = BulkPrice.Price2GeneralPrice.ToString("N2");
                TextBoxPriceGroup3General.Text = BulkPrice.Price3GeneralPrice.ToString("N2");
                TextBoxPriceGroup4General.Text = BulkPrice.Price4GeneralPrice.ToString("N2");
                TextBoxPriceGroup5General.Text = BulkPrice.Price5GeneralPrice.ToString("N2");

                TextBoxPriceGroup1Dynamic.Text = BulkPrice.Price1DynamicPrice.ToString("N2");
                TextBoxPriceGroup2Dynamic.Text = BulkPrice.Price2DynamicPrice.ToString("N2");
                TextBoxPriceGroup3Dynamic.Text = BulkPrice.Price3DynamicPrice.ToString("N2");
                TextBoxPriceGroup4Dynamic.Text = BulkPrice.Price4DynamicPrice.ToString("N2");
                TextBoxPriceGroup5Dynamic.Text = BulkPrice.Price5DynamicPrice.ToString("N2");
                
                CheckBoxPriceGroup1General.IsChecked = BulkPrice.Price1GeneralIsDiscountable;
                CheckBoxPriceGroup2General.IsChecked = BulkPrice.Price2GeneralIsDiscountable;
                CheckBoxPriceGroup3General.IsChecked = BulkPrice.Price3GeneralIsDiscountable;
                CheckBoxPriceGroup4General.IsChecked = BulkPrice.Price4GeneralIsDiscountable;
                CheckBoxPriceGroup5General.IsChecked = BulkPrice.Price5GeneralIsDiscountable;

                CheckBoxPriceGroup1Dynamic.IsChecked = BulkPrice.Price1DynamicIsDiscountable;
                CheckBoxPriceGroup2Dynamic.IsChecked = BulkPrice.Price2DynamicIsDiscountable;
                CheckBoxPriceGroup3Dynamic.IsChecked = BulkPrice.Price3DynamicIsDiscountable;
                CheckBoxPriceGroup4Dynamic.IsChecked = BulkPrice.Price4DynamicIsDiscountable;
                CheckBoxPriceGroup5Dynamic.IsChecked = BulkPrice.Price5DynamicIsDiscountable;

                CheckBoxPriceGroup1GeneralSkonto.IsChecked = BulkPrice.Price1GeneralSkonto;
                CheckBoxPriceGroup2GeneralSkonto.IsChecked = BulkPrice.Price2GeneralSkonto;
                CheckBoxPriceGroup3GeneralSkonto.IsChecked = BulkPrice.Price3GeneralSkonto;
                CheckBoxPriceGroup4GeneralSkonto.IsChecked = BulkPrice.Price4GeneralSkonto;
                CheckBoxPriceGroup5GeneralSkonto.IsChecked = BulkPrice.Price5GeneralSkonto;

                CheckBoxPriceGroup1DynamicSkonto.IsChecked = BulkPrice.Price1DynamicSkonto;
                CheckBoxPriceGroup2DynamicSkonto.IsChecked = BulkPrice.Price2DynamicSkonto;
                CheckBoxPriceGroup3DynamicSkonto.IsChecked = BulkPrice.Price3DynamicSkonto;
                CheckBoxPriceGroup4DynamicSkonto.IsChecked = BulkPrice.Price4DynamicSkonto;
                CheckBoxPriceGroup5DynamicSkonto.IsChecked = BulkPrice.Price5DynamicSkonto;
            }
        }

        /// <summary>
        /// Checks if all needed fields are filled and are correct.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool result = true;
            StringBuilder messageBuilder = new StringBuilder();

            // The current record is left out by the != test, so re-saving an edited record with
            // its own quantity passes. With quantities 1, 10 and 50 in the list, editing the 10
            // entry and keeping 10 is valid, but a new record with 10 fails.
            List<BulkPrice> existingBulkPrices = _bulkPrices.Where(bp => bp.BulkQuantity == TextBoxBulkQuantity.Value && bp != _currentBulkPrice).ToList();
            if (existingBulkPrices.Count > 0)
            {
                messageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("BulkPriceQuantityExists"));
                result = false;
            }

            // On failure the message ends with a line break from AppendLine; on success it is
            // empty.
            errorMessage = messageBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Method to save a bulk-price.
        /// </summary>
        private void Save()
        {
            string errorMessage = String.Empty;
            if (IsValid(ref errorMessage))
            {
                AugmentBulkPriceByForm(ref _currentBulkPrice);
                // Marks the record for the caller, even when the form values equal the old ones.
                _currentBulkPrice.HasChanged = true;
            }
            else
            {
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, errorMessage,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
            }
        }

        /// <summary>
        /// Method to augment the selected bulk-price by the user entered (Form-) data.
        /// </summary>
        private void AugmentBulkPriceByForm(ref BulkPrice bulkPriceToAugment)
        {
            bulkPriceToAugment.BulkQuantity = TextBoxBulkQuantity.Value;
            bulkPriceToAugment.Price1GeneralPrice = TextBoxPriceGroup1General.Text.ToDecimal();
            bulkPriceToAugment.Price2GeneralPrice = TextBoxPriceGroup2General.Text.ToDecimal();
            bulkPriceToAugment.Price3GeneralPrice = TextBoxPriceGroup3General.Text.ToDecimal();
            bulkPriceToAugment.Price4GeneralPrice = TextBoxPriceGroup4General.Text.ToDecimal();
            bulkPriceToAugment.Price5GeneralPrice = TextBoxPriceGroup5General.Text.ToDecimal();
            bulkPriceToAugment.Price1DynamicPrice = TextBoxPriceGroup1Dynamic.Text.ToDecimal();
            bulkPriceToAugment.Price2DynamicPrice = TextBoxPriceGroup2Dynamic.Text.ToDecimal();
            bulkPriceToAugment.Price3DynamicPrice = TextBoxPriceGroup3Dynamic.Text.ToDecimal();
            bulkPriceToAugment.Price4DynamicPrice = TextBoxPriceGroup4Dynamic.Text.ToDecimal();
            bulkPriceToAugment.Price5DynamicPrice = TextBoxPriceGroup5Dynamic.Text.ToDecimal();
            // IsChecked is nullable and .Value needs a non-null state, so these checkboxes must
            // never be left indeterminate.
            bulkPriceToAugment.Price1GeneralIsDiscountable = CheckBoxPriceGroup1General.IsChecked.Value;
            bulkPriceToAugment.Price2GeneralIsDiscountable = CheckBoxPriceGroup2General.IsChecked.Value;
            bulkPriceToAugment.Price3GeneralIsDiscountable = CheckBoxPriceGroup3General.IsChecked.Value;
            bulkPriceToAugment.Price4GeneralIsDiscountable = CheckBoxPriceGroup4General.IsChecked.Value;
            bulkPriceToAugment.Price5GeneralIsDiscountable = CheckBoxPriceGroup5General.IsChecked.Value;
            bulkPriceToAugment.Price1DynamicIsDiscountable = CheckBoxPriceGroup1Dynamic.IsChecked.Value;
            bulkPriceToAugment.Price2DynamicIsDiscountable = CheckBoxPriceGroup2Dynamic.IsChecked.Value;
            bulkPriceToAugment.Price3DynamicIsDiscountable = CheckBoxPriceGroup3Dynamic.IsChecked.Value;
            bulkPriceToAugment.Price4DynamicIsDiscountable = CheckBoxPriceGroup4Dynamic.IsChecked.Value;
            bulkPriceToAugment.Price5DynamicIsDiscountable = CheckBoxPriceGroup5Dynamic.IsChecked.Value;
            bulkPriceToAugment.Price1GeneralSkonto = CheckBoxPriceGroup1GeneralSkonto.IsChecked.Value;
            bulkPriceToAugment.Price2GeneralSkonto = CheckBoxPriceGroup2GeneralSkonto.IsChecked.Value;
            bulkPriceToAugment.Price3GeneralSkonto = CheckBoxPriceGroup3GeneralSkonto.IsChecked.Value;
            bulkPriceToAugment.Price4GeneralSkonto = CheckBoxPriceGroup4GeneralSkonto.IsChecked.Value;
            bulkPriceToAugment.Price5GeneralSkonto = CheckBoxPriceGroup5GeneralSkonto.IsChecked.Value;
            bulkPriceToAugment.Price1DynamicSkonto = CheckBoxPriceGroup1DynamicSkonto.IsChecked.Value;
            bulkPriceToAugment.Price2DynamicSkonto = CheckBoxPriceGroup2DynamicSkonto.IsChecked.Value;
            bulkPriceToAugment.Price3DynamicSkonto = CheckBoxPriceGroup3DynamicSkonto.IsChecked.Value;
            bulkPriceToAugment.Price4DynamicSkonto = CheckBoxPriceGroup4DynamicSkonto.IsChecked.Value;
            bulkPriceToAugment.Price5DynamicSkonto = CheckBoxPriceGroup5DynamicSkonto.IsChecked.Value;
        }
        #endregion

        #region Control Event Methods

        /// <summary>
        /// Event method to save the selected bulk-price.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (this.IsValid(ref errorMessage))
                {
                    this.Save();
                    // Set before Close so Window_Closing sees Saved as true and skips the save
                    // question.
                    _saved = true;
                    this.Close();
                }
                else
                {
                    IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, leaving the window open.
                ex.Log();
            }
        }

        /// <summary>
        /// Event method to cancel the dilaogue.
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
        /// Behaves like Save but leaves the window open; Saved becomes true, so a later close asks
        /// no question even if the form is edited again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (this.IsValid(ref errorMessage))
                {
                    this.Save();
                    _saved = true;
                }
                else
                {
                    IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Stops any running splash screen, then brings this dialog to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owning window once the dialog has gone.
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
        /// Asks whether to save on close only when Save is enabled (so not in read-only mode), the
        /// current user has asked for the question, and nothing has been saved yet.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The user setting comes from the static DataCollection.CurrentInstance rather
                // than the instance passed to the constructor.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && Saved == false)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    // Yes saves and closes if the data is valid, or shows the error and keeps the
                    // window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (this.IsValid(ref errorMessage))
                        {
                            this.Save();
                            _saved = true;
                        }
                        else
                        {
                            IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
                            // Cancelling the close keeps the user on the form so they can fix the
                            // duplicate quantity.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open; No falls through and closes without
                        // saving, leaving Saved false.
                        e.Cancel = true;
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
