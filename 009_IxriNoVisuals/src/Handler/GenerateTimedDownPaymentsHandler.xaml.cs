/*
 * Dialog that splits a total amount into equal down payments due on a repeating schedule between a
 * first and a last payment date. The user picks the two dates, an interval, a day-of-month rule
 * for intervals other than weekly and bi-weekly, an account and a tax. The change handlers keep
 * the first date aligned to the day-of-month rule and move the last date onto a schedule
 * occurrence, using CalculateValidLastPayment. Saving runs IsValid, then Save builds the payments
 * through CalculateOccurrences, sets Saved and closes. The caller reads DownPayments and Saved
 * once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class GenerateTimedDownPaymentsHandler : Window
    {
        #region Properties

        /// <summary>
        /// Amount shared out evenly across all generated payments in Save.
        /// </summary>
        private decimal _totalValue;
        /// <summary>
        /// Read by the translation, validation, save and closing code, so it must be set in
        /// Initialize before any of them runs.
        /// </summary>
        private DataCollection _dataCollection;

        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Result for the caller; it stays the empty list made in the constructor unless Save runs.
        /// </summary>
        public List<DownPayment> DownPayments { get; set; }
        /// <summary>
        /// Set only after a successful save; Window_Closing also reads it to skip its save prompt.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Last day-of-month rule the user chose; it is restored when switching from weekly or
        /// bi-weekly back to another interval.
        /// </summary>
        private SpecialDateRelativeDayOfMonth _preSelectedDayOfMonth = SpecialDateRelativeDayOfMonth.FirstDay;

        #endregion Properties

        #region Initializers

        public GenerateTimedDownPaymentsHandler(DataCollection dataCollection, DateTime? startDate, DateTime? endDate, decimal totalValue)
        {
            InitializeComponent();
            DownPayments = new List<DownPayment>();
            // Initialize must run before TranslateControls, because the translator is built from
            // _dataCollection, which Initialize assigns.
            Initialize(dataCollection, startDate, endDate, totalValue);
            TranslateControls();
            SetRequiredFields();
            HandleCommandBindings();
        }

        private void Initialize(DataCollection dataCollection, DateTime? startDate, DateTime? endDate, decimal totalValue)
        {
            // The field comes from DataCollection.CurrentInstance, and the dataCollection
            // parameter is not read here.
            _dataCollection = DataCollection.CurrentInstance;
            _totalValue = totalValue;

            ComboBoxDayOfMonth.SetItems(DefaultSpecialDateRelativeDayOfMonthCollectionWithoutImmediately.GetObjects(), false);
            ComboBoxDayOfMonth.SelectedItem = SpecialDateRelativeDayOfMonth.FirstDay;

            ComboBoxInterval.SetItems(StaticTranslatableEnumCollection<PaymentInterval>.GetObjects(PaymentInterval.Deactivated.SingleObjectToList()), false);
            ComboBoxInterval.SelectedItem = PaymentInterval.Weekly;

            // A missing start date falls back to now, and a missing end date to the start date, so
            // both pickers open with a value.
            if (!startDate.HasValue)
            {
                startDate = DateTime.Now;
            }

            if (!endDate.HasValue)
            {
                endDate = startDate;
            }

            DatePickerFirstPayment.SelectedDate = startDate;
            DatePickerLastPayment.SelectedDate = endDate;

            // Only accounts that carry a tax are offered, which lets
            // ComboBoxAccount_SelectionChanged always copy a tax from the chosen account.
            ComboBoxAccount.SetItems(DataCollection.CurrentInstance.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Name).ToList(), true);
            ComboBoxTax.SetItems(DataCollection.CurrentInstance.TaxCollection.OrderBy(t => t.Name).ToList(), true);
        }

        private void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "GenerateTimedDownPaymentsHandler");
            controlTranslator.TranslateLabel(LabelFirstPayment, "FormFirstPayment");
            controlTranslator.TranslateLabel(LabelLastPayment, "FormLastPayment");
            controlTranslator.TranslateLabel(LabelInterval, "FormPaymentInterval");
            controlTranslator.TranslateLabel(LabelDayOfMonth, "FormDayOfMonth");

            controlTranslator.TranslateLabel(LabelTax, "FormTax");
            controlTranslator.TranslateLabel(LabelAccount, "FormAccount");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void SetRequiredFields()
        {
            RequiredFieldValidationController.SetLabelRequiredField(LabelAccount, OwnerType.Process, "DownPaymentAccount");
            RequiredFieldValidationController.SetLabelRequiredField(LabelTax, OwnerType.Process, "DownPaymentTax");
        }

        private void HandleCommandBindings()
        {
            // Save and Cancel go through commands so that the buttons and the key gestures below
            // share one handler each: Ctrl+Return saves and Escape cancels.
            var commandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBinding);
            ButtonSave.Command = CommandSave;

            commandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBinding);
            ButtonCancel.Command = CommandCancel;

            this.AddKeyGesture(System.Windows.Input.Key.Return, System.Windows.Input.ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);
        }

        #endregion Initializers

        #region Validators

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so the popup lists all
        /// problems at once; text already in errorMessage is kept at the start.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var isValid = true;
            var sb = new StringBuilder(errorMessage);

            if (!DatePickerFirstPayment.SelectedDate.HasValue)
            {
                isValid = false;
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidFirstPaymentDate"));
            }

            if (!DatePickerLastPayment.SelectedDate.HasValue)
            {
                isValid = false;
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidLastPaymentDate"));
            }

            if (!(ComboBoxInterval.SelectedItem is PaymentInterval))
            {
                isValid = false;
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidPaymentInterval"));
            }
            var interval = ComboBoxInterval.SelectedItem as PaymentInterval;
            // A day-of-month rule is required only for intervals other than weekly and bi-weekly,
            // matching the combo box being disabled for those two.
            if (interval != null && !interval.In(PaymentInterval.Weekly, PaymentInterval.BiWeekly) && !(ComboBoxDayOfMonth.SelectedItem is SpecialDateRelativeDayOfMonth))
            {
                isValid = false;
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidDayOfMonth"));
            }


            // These calls append their own messages to sb and clear isValid through the ref
            // arguments.
            RequiredFieldValidationController.ValidateRequiredField(ComboBoxAccount.SelectedItem, OwnerType.Process, "DownPaymentAccount", ref sb, ref isValid);
            RequiredFieldValidationController.ValidateRequiredField(ComboBoxTax.SelectedItem, OwnerType.Process, "DownPaymentTax", ref sb, ref isValid);

            errorMessage = sb.ToString();
            return isValid;
        }

        #endregion Validators

        #region Helpers

        /// <summary>
        /// Starts at startDate and keeps stepping with CalculateNextOccurrence while the date is
        /// not later than endDate, so both ends count when they fall on the schedule. A null start
        /// or interval gives an empty list, a null end gives just the start date, and a start later
        /// than the end also gives an empty list.
        /// </summary>
        private static List<DateTime> CalculateOccurrences(DateTime? startDate, DateTime? endDate, PaymentInterval interval,
                                                    SpecialDateRelativeDayOfMonth dayOfMonth)
        {
            var occurrences = new List<DateTime>();

            if (startDate != null && interval != null)
            {
                if (endDate == null)
                {
                    endDate = startDate;
                }

                // The comparison lifts currentPaymentDate to a nullable value; endDate is never
                // null here because of the fallback above.
                for (var currentPaymentDate = startDate.Value; currentPaymentDate <= endDate; currentPaymentDate = currentPaymentDate.CalculateNextOccurrence(interval, dayOfMonth))
                {
                    occurrences.Add(currentPaymentDate);
                }
            }
            return occurrences;
        }

        private void Save()
        {
            var downPayments = new List<DownPayment>();
            var firstPaymentDate = DatePickerFirstPayment.SelectedDate;
            var lastPaymentDate = DatePickerLastPayment.SelectedDate;
            var interval = ComboBoxInterval.SelectedItem as PaymentInterval;
            var dayOfMonth = ComboBoxDayOfMonth.SelectedItem as SpecialDateRelativeDayOfMonth;
            var account = ComboBoxAccount.SelectedItem as Account;
            var tax = ComboBoxTax.SelectedItem as Tax;

            // Reads the same controls that IsValid checked, so the dates and interval are set;
            // dayOfMonth is null for weekly and bi-weekly.
            var occurrences = CalculateOccurrences(firstPaymentDate, lastPaymentDate, interval, dayOfMonth);

            foreach (var occurrence in occurrences)
            {
                // Each payment gets the same share, rounded to five decimals: a total of 1000 over
                // 3 dates gives 333.33333 each, so the shares add up to 999.99999. With no
                // occurrences the loop body never runs, so there is no division by zero.
                var downPayment = new DownPayment
                {
                    Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("DownPayment"),
                    Value = Math.Round((_totalValue / occurrences.Count), 5),
                    AutoGenerateInvoice = true,
                    DueDate = occurrence
                };

                downPayment.SetAccount(account);
                downPayment.SetTax(tax);
                downPayments.Add(downPayment);
            }

            // The list is swapped in whole rather than filled in place, so the property only
            // changes once every payment has been built.
            DownPayments = downPayments;
        }

        /// <summary>
        /// Returns a last date that sits on the schedule. Every occurrence is at or before the
        /// current last date, so a later maximum only happens when the last date is null, which
        /// gives the first date. If the last occurrence falls short of the last date, the last date
        /// moves forward to the next occurrence. Example: a first date on the 1st and a last date
        /// on the 10th, with occurrences on the 1st and the 8th, moves the last date to the
        /// occurrence after the 8th.
        /// </summary>
        private DateTime? CalculateValidLastPayment()
        {
            var interval = ComboBoxInterval.SelectedItem as PaymentInterval;
            var dayOfMonth = ComboBoxDayOfMonth.SelectedItem as SpecialDateRelativeDayOfMonth;

            var firstPaymentDate = DatePickerFirstPayment.SelectedDate;
            var lastPaymentDate = DatePickerLastPayment.SelectedDate;
            if (firstPaymentDate != null && interval != null)
            {
                var occurrences = CalculateOccurrences(firstPaymentDate, lastPaymentDate, interval, dayOfMonth);

                if (occurrences.Count > 0)
                {
                    if (lastPaymentDate == null || occurrences.Max() > lastPaymentDate)
                    {
                        lastPaymentDate = occurrences.Max();
                    }
                    else if (occurrences.Max() < lastPaymentDate)
                    {
                        lastPaymentDate = occurrences.Max().CalculateNextOccurrence(interval, dayOfMonth);
                    }
                }
                else
                {
                    // No occurrences means the first date is later than the last date, so the last
                    // date is pulled back to the first date.
                    lastPaymentDate = firstPaymentDate.Value;
                }
            }

            return lastPaymentDate;
        }

        #endregion Helpers

        #region Controls

        private void DatePickerFirstPayment_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (DatePickerFirstPayment.SelectedDate.HasValue)
                {
                    var dayOfMonth = ComboBoxDayOfMonth.SelectedItem as SpecialDateRelativeDayOfMonth;
                    if (dayOfMonth != null)
                    {
                        // Setting the date here raises this handler again, and the nested call
                        // runs with the adjusted date.
                        DatePickerFirstPayment.SelectedDate = DatePickerFirstPayment.SelectedDate.Value.ValidateDate(dayOfMonth);
                    }
                }

                // Any change of the first date re-aligns the last date. Setting that picker
                // triggers DatePickerLastPayment_SelectedDateChanged, which finds the date already
                // on the schedule and leaves it as it is.
                var lastPaymentDate = CalculateValidLastPayment();
                DatePickerLastPayment.SelectedDate = lastPaymentDate;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DatePickerLastPayment_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // The new value is an occurrence or the first date, so the nested change event
                // computes the same date again. A DatePicker raises no further event when the
                // value does not change, so the loop ends there.
                var lastPaymentDate = CalculateValidLastPayment();
                DatePickerLastPayment.SelectedDate = lastPaymentDate;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxInterval_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                var interval = ComboBoxInterval.SelectedItem as PaymentInterval;
                if (interval != null)
                {
                    if (interval.In(PaymentInterval.Weekly, PaymentInterval.BiWeekly))
                    {
                        // Clearing the selection raises ComboBoxDayOfMonth_SelectionChanged with
                        // null, which ignores it, so _preSelectedDayOfMonth keeps the earlier
                        // choice for later.
                        ComboBoxDayOfMonth.SelectedItem = null;
                        ComboBoxDayOfMonth.IsEnabled = false;
                    }
                    else
                    {
                        ComboBoxDayOfMonth.IsEnabled = true;
                        ComboBoxDayOfMonth.SelectedItem = _preSelectedDayOfMonth;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxDayOfMonth_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                var dayOfMonth = ComboBoxDayOfMonth.SelectedItem as SpecialDateRelativeDayOfMonth;
                if (dayOfMonth != null)
                {
                    // Remembered so that ComboBoxInterval_SelectionChanged can restore it after a
                    // weekly or bi-weekly spell.
                    _preSelectedDayOfMonth = dayOfMonth;

                    if (DatePickerFirstPayment.SelectedDate.HasValue)
                    {
                        // The first date is moved to fit the new rule before the last date is
                        // recomputed from it.
                        DatePickerFirstPayment.SelectedDate = DatePickerFirstPayment.SelectedDate.Value.ValidateDate(dayOfMonth);
                    }

                    var lastPaymentDate = CalculateValidLastPayment();
                    DatePickerLastPayment.SelectedDate = lastPaymentDate;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxAccount_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                var account = ComboBoxAccount.SelectedItem as Account;
                if (account != null)
                {
                    // The tax always follows the chosen account and is locked, including the
                    // button for creating a new tax; clearing the account unlocks both.
                    ComboBoxTax.SelectedItem = account.Tax;
                    ComboBoxTax.IsEnabled = false;
                    ImageNewTax.IsEnabled = false;
                }
                else
                {
                    ComboBoxTax.IsEnabled = true;
                    ImageNewTax.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewAccount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var accountHandler = new AccountHandler(_dataCollection, true);
                accountHandler.Owner = this;
                accountHandler.ShowDialog();
                // An account saved without a tax is not offered again, because the list below only
                // holds accounts that have a tax.
                if (accountHandler.Saved && accountHandler.CurrentAccount.Tax != null)
                {
                    // The rebuilt list is sorted by Number and then by display text, not by Name
                    // as in Initialize.
                    ComboBoxAccount.SetItems(_dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList(), true);
                    // The new account is selected only if it is in the reloaded list, which also
                    // runs the account handler and locks the tax.
                    if (ComboBoxAccount.Items.Contains(accountHandler.CurrentAccount))
                    {
                        ComboBoxAccount.SelectedItem = accountHandler.CurrentAccount;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewTax_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var paymentConditionHandler = new TaxHandler(_dataCollection);
                paymentConditionHandler.Owner = this;
                paymentConditionHandler.ShowDialog();
                if (paymentConditionHandler.Saved)
                {
                    // Reloaded in collection order, without the sort by name used in Initialize.
                    ComboBoxTax.SetItems(_dataCollection.TaxCollection.ToList(), true);
                    if (ComboBoxTax.Items.Contains(paymentConditionHandler.Tax))
                    {
                        ComboBoxTax.SelectedItem = paymentConditionHandler.Tax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errorMessage = string.Empty;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Saved is set before Close so that Window_Closing sees it and does not ask
                    // again.
                    Saved = true;
                    Close();
                }
                else
                {
                    // On failure the dialog stays open and nothing is written to DownPayments.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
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
                Close();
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

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The prompt appears only while saving is possible, the current user has asked for
                // it, and nothing has been saved yet.
                if (ButtonSave.IsEnabled && _dataCollection.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        var errorMessage = string.Empty;
                        // Answering Yes saves and then lets the window close; invalid input shows
                        // the errors and cancels the close, so the user can correct the fields.
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            Saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if (messageBoxResult == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the dialog open, while No falls through and closes without
                        // saving, leaving DownPayments empty and Saved false.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Controls
    }
}
