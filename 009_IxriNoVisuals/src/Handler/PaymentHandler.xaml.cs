/*
 * A WPF dialog that creates a new Payment or edits an existing one, covering day counts, discount
 * and discount days, number prefix, direct debit, cash and the default process type. Both
 * constructors call Initialize, which builds the controls, translations, validation, the
 * default-type list and the command bindings, and then set the edit mode and fill the form. The
 * Save button, the Apply command and the Yes answer in the closing prompt all go through Save.
 * Save validates the form, writes the control values into _payment, registers it in the
 * DataCollection and records history. Any successful Save sets _saved, which stops the closing
 * prompt from being shown again.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PaymentHandler.xaml
    /// </summary>
    public partial class PaymentHandler : Window
    {
        #region Attributes

        /// <summary>
        /// Assigned in Initialize and shared by every later step: it supplies PaymentCollection,
        /// the Storables queue, the current user and the translations.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Only ever set to true, after a successful Save from the Save button, Apply or the
        /// closing prompt; once true, Window_Closing skips its question.
        /// </summary>
        private bool _saved;
        private EditMode _editMode;
        /// <summary>
        /// The payment the form writes into. In New mode it is a fresh object that reaches
        /// PaymentCollection only on Save; in Change mode it is the caller's instance, not a copy;
        /// Copy replaces it with the duplicate.
        /// </summary>
        private Payment _payment;
        private Controller.ControlTranslator _controlTranslator;

        #endregion Attributes

        #region Properties

        public bool Saved
        {
            get { return _saved; }
        }

        public EditMode EditMode
        {
            get { return _editMode; }
        }

        public Payment Payment
        {
            get { return _payment; }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Public fields rather than properties; HandleCommandBindings binds them to handlers,
        /// buttons and key gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Commands

        /// <summary>
        /// New mode: the payment starts with HasChanged and IsStored false, and the discount box is
        /// prefilled with 0 so FormIsValid's discount check passes unless the user clears it.
        /// </summary>
        public PaymentHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _editMode = EditMode.New;

            _payment = new Payment();
            _payment.IsLoaded = true;
            _payment.HasChanged = false;
            _payment.IsStored = false;

            TextBoxDiscount.Text = "0";
            // CanApply reads this flag, so Ctrl+S is blocked as well as the button; a later
            // EnableReadOnlyForm(false) turns it back on.
            ApplyButton.IsEnabled = false;
            Controller.ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);
        }

        /// <summary>
        /// Change mode: edits are written straight into the passed instance, which is marked
        /// HasChanged and IsStored before the controls are filled from it.
        /// </summary>
        public PaymentHandler(DataCollection dataCollection, Payment payment)
        {
            Initialize(dataCollection);

            _editMode = EditMode.Change;

            _payment = payment;
            _payment.IsLoaded = true;
            _payment.HasChanged = true;
            _payment.IsStored = true;

            TextBoxName.Text = _payment.NameTranslated;
            NumericUpDownDays.Value = _payment.Value;
            TextBoxDiscount.Text = _payment.Discount.ToString();
            NumericUpDownDiscountDays.Value = _payment.DiscountValue;
            TextBoxGenericNumberPrefix.Text = _payment.GenericNumberPrefix;
            CheckBoxDirectDebit.IsChecked = _payment.DirectDebit;
            CheckBoxIsCash.IsChecked = _payment.IsCash;
            TextBoxDescription.Text = _payment.DescriptionTranslated;
            // Initialize left out every type already used as a default by some payment, including
            // this payment's own, so that type is added back here to make the current value
            // selectable.
            if (!ComboBoxDefaultForProcessType.Items.Contains(payment.DefaultForProcessType))
            {
                ComboBoxDefaultForProcessType.Items.Add(payment.DefaultForProcessType);
            }
            ComboBoxDefaultForProcessType.SelectedItem = payment.DefaultForProcessType;
        }

        #region Event Handling

        /// <summary>
        /// Ctrl+S runs Apply (save and stay open), Ctrl+Enter runs Save (save and close) and Escape
        /// runs Cancel; Apply alone has a CanExecute check.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSaveAndClose = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSaveAndClose);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #endregion Event Handling

        #region Funcionality

        private void Initialize(DataCollection dataCollection)
        {
            // Must come first so the named controls used by every following step exist.
            InitializeComponent();

            _dataCollection = dataCollection;

            // Culture is set up before the translator instance is fetched and the controls are
            // translated.
            Controller.CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = Controller.ControlTranslator.Instance(dataCollection);
            TranslateControls();

            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxDiscount);

            // The days control is limited to 0 through 1000.
            NumericUpDownDays.MinValue = 0;
            NumericUpDownDays.MaxValue = 1000;

            Controller.ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);

            // Keeps Undefined plus any type that no payment in the collection uses yet; for
            // example, if one payment is already the default for some type, that type is dropped
            // from the list.
            List<DefaultForType> defaultFor = DefaultForType.GetTypes();
            defaultFor =
                defaultFor.Where(t => t == DefaultForType.Undefined ||
                                      !_dataCollection.PaymentCollection.Any(t2 => t2.DefaultForProcessType == t)).ToList();
            Controller.Extensions.SetItems(ComboBoxDefaultForProcessType, defaultFor);

            HandleCommandBindings();
        }
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice grid is shown only when read-only is on and a non-empty message is given;
        /// otherwise it is collapsed. Passing false re-enables Save and Apply whatever the edit
        /// mode.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly &&
                !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxDiscount.IsReadOnly = isReadOnly;
            NumericUpDownDays.IsReadOnly = isReadOnly;
            TextBoxGenericNumberPrefix.IsReadOnly = isReadOnly;
            TextBoxDescription.IsReadOnly = isReadOnly;

            ComboBoxDefaultForProcessType.IsEnabled = !isReadOnly;
            ComboBoxLanguage.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            // Each key is looked up by the translator and applied to the window title, the labels
            // or the button captions.
            _controlTranslator.TranslateWindow(this, "TitlePaymentHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelDateOfPaymentDays, "FormDateOfPaymentDays");
            _controlTranslator.TranslateLabel(LabelDiscount, "FormDiscountSkonto");
            _controlTranslator.TranslateLabel(LabelDiscountValue, "FormDiscountSkontoDays");
            _controlTranslator.TranslateLabel(LabelDirectDebit, "FormDirectDebit");
            _controlTranslator.TranslateLabel(LabelIsCash, "FormIsCash");
            _controlTranslator.TranslateLabel(LabelDescription, "FormDescription");
            _controlTranslator.TranslateLabel(LabelGenericNumberPrefix, "FormGenericNumberPrefix");
            _controlTranslator.TranslateLabel(LabelDefaultForProcessType, "FormDefaultFor");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Returns null for a null original. Otherwise it duplicates the payment, stamps the
        /// current user as creator and modifier, and adds the copy to PaymentCollection and
        /// Storables at once. It then makes the copy the form's target, so later saves write into
        /// it, and logs a duplication history entry. _editMode is left unchanged.
        /// </summary>
        public Payment Copy(Payment original)
        {
            Payment copy = null;
            if (original != null)
            {
                copy = new Payment();
                original.Copy(ref copy);
                copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copy.IsLoaded = true;
                copy.HasChanged = false;
                copy.IsStored = false;
                _dataCollection.PaymentCollection.Add(copy);
                _dataCollection.Storables.Enqueue(copy);
                _payment = copy;
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection,
                    HistoryParticipatorType.Payment, original, copy);
            }
            return copy;
        }

        /// <summary>
        /// Checks every field instead of stopping at the first error, appending one translated line
        /// per failure, and assigns errorMessage even when the form is valid, in which case it is
        /// empty.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool valid = true;
            var msg = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                valid = false;
                msg.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (NumericUpDownDays.Value < 0)
            {
                valid = false;
                msg.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDateOfPayments"));
            }
            decimal discount = 0;
            // decimal.TryParse uses the current culture, so under a culture with a comma decimal
            // separator "2,5" parses as 2.5.
            if (string.IsNullOrEmpty(TextBoxDiscount.Text) ||
                !decimal.TryParse(TextBoxDiscount.Text, out discount))
            {
                valid = false;
                msg.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDiscountSkonto"));
            }

            errorMessage = msg.ToString();
            return valid;
        }

        #endregion Functionality

        #region Other Control's Event Handling

        /// <summary>
        /// Switches the global UI language, then reloads the name and description boxes in that
        /// language from the stored payment, replacing any unsaved text typed there.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
                if (_payment != null)
                {
                    // Runs synchronously on the window's dispatcher.
                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            this.TextBoxName.Text = _payment.NameTranslated;
                            this.TextBoxDescription.Text = _payment.DescriptionTranslated;
                        }),
                        null
                        );
                }
            }
        }

        /// <summary>
        /// Closes only when Save succeeds; on a validation failure Save has already shown the error
        /// popup and the window stays open, and an exception is logged without closing.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(Save())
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
        /// Returns false and shows the collected errors when validation fails; otherwise copies
        /// every control into _payment, enqueues it for storage and writes a created or edited
        /// history entry depending on the edit mode.
        /// </summary>
        private bool Save()
        {
            bool contentSaved = false;
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                decimal discount = 0;
                // Cannot fail here, because FormIsValid has already parsed the same text.
                decimal.TryParse(TextBoxDiscount.Text, out discount);

                _payment.NameTranslated = TextBoxName.Text;
                _payment.Value = NumericUpDownDays.Value;
                _payment.Discount = discount;
                _payment.DiscountValue = NumericUpDownDiscountDays.Value;
                _payment.DirectDebit = CheckBoxDirectDebit.IsChecked ?? false;
                _payment.IsCash = CheckBoxIsCash.IsChecked ?? false;
                _payment.DescriptionTranslated = TextBoxDescription.Text;
                _payment.GenericNumberPrefix = TextBoxGenericNumberPrefix.Text;
                // Yields null when nothing is selected.
                _payment.DefaultForProcessType = this.ComboBoxDefaultForProcessType.SelectedItem as DefaultForType;
                if (_editMode == EditMode.New)
                    _payment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _payment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // In Change mode the payment is already in the collection; in both modes it is
                // queued in Storables again on every save.
                if (_editMode == EditMode.New)
                    _dataCollection.PaymentCollection.Add(_payment);
                _dataCollection.Storables.Enqueue(_payment);

                if (_editMode == EditMode.New)
                {
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection,
                        HistoryParticipatorType.Payment, _payment);
                }
                else
                {
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection,
                        HistoryParticipatorType.Payment, _payment);
                }

                contentSaved = true;
            }
            else
            {
                Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return contentSaved;
        }

        /// <summary>
        /// Closing raises Window_Closing, so an unsaved form may still ask to save first.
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
        /// Same save path as the Save button but keeps the window open; success still sets _saved,
        /// so closing afterwards asks no question.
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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any splash screen still showing and brings this window to the front.
                Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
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
                // Gives focus back to the owning window, if one was set.
                if(Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks only when the current user's setting asks for it and nothing has been saved yet.
        /// Yes saves and cancels the close if validation fails so the user can fix the form, No
        /// closes without saving, and Cancel keeps the window open. Exceptions are logged and the
        /// close goes ahead unless it was already cancelled.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Reads the user setting from DataCollection.CurrentInstance rather than from
                // _dataCollection.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                       && !Saved)
                {
                    MessageBoxResult msgResult = Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"),
                        MessageBoxResult.None);

                    if (msgResult == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (msgResult == MessageBoxResult.Cancel)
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
        #endregion Other Control's Event Handling
    }
}
