/*
 * Shows a dialog that compares a book entry's booked payment values with the values returned by
 * BookEntryPaymentCalculator.CheckSpecialPaymentConditions, and marks each comparison with a
 * coloured indicator. The constructor runs Initialize. Initialize loads the XAML controls, stores
 * the data collection, the entry and its first process, translates the controls, wires the
 * commands, and then calls AugmentForm to fill in the fields. Save copies the ignore check boxes
 * and the three selected article hashcodes back onto the same BookEntry object. The
 * default-articles button writes those selections into the shared configuration instead.
 */
using System;
using System.Linq;
using System.Windows;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class SpecialPaymentConditionsHandler : Window
    {
        #region Field
        /// <summary>
        /// Shared collection used for culture, translation, article lookups and the default article
        /// configuration.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Entry under review, held by reference. Save assigns its properties directly, so the
        /// caller's object changes once the dialog is saved.
        /// </summary>
        private BookEntry _bookEntry;
        /// <summary>
        /// First element of the entry's Processes. It supplies the process date, the invoice due
        /// date and the precalculated total shown as expected values.
        /// </summary>
        private Process _process;

        /// <summary>
        /// Translator returned by ControlTranslator.Instance for the data collection. It is set up
        /// in Initialize before TranslateControls uses it.
        /// </summary>
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Bound to ButtonSave_Click in HandleCommandBindings, so the Save button and Ctrl+Enter
        /// both reach the same handler.
        /// </summary>
        public System.Windows.Input.RoutedCommand CommandSave = new System.Windows.Input.RoutedCommand();
        /// <summary>
        /// Bound to ButtonCancel_Click, so the Cancel button and Escape both close the dialog
        /// without saving.
        /// </summary>
        public System.Windows.Input.RoutedCommand CommandCancel = new System.Windows.Input.RoutedCommand();
        #endregion

        #region Constructor
        public SpecialPaymentConditionsHandler(DataCollection dataCollection, BookEntry bookEntry)
        {
            // All setup happens in Initialize. It runs in a fixed order because later steps read
            // the XAML controls.
            this.Initialize(dataCollection, bookEntry);
        }
        #endregion

        #region Method
        /// <summary>
        /// Registers each routed command with its click handler and also assigns it to the button.
        /// A button click and a key gesture therefore run through one code path.
        /// </summary>
        public void HandleCommandBindings()
        {
            System.Windows.Input.CommandBinding commandBinding = new System.Windows.Input.CommandBinding(this.CommandSave, this.ButtonSave_Click);
            this.CommandBindings.Add(commandBinding);
            this.ButtonSave.Command = this.CommandSave;

            commandBinding = new System.Windows.Input.CommandBinding(this.CommandCancel, this.ButtonCancel_Click);
            this.CommandBindings.Add(commandBinding);
            this.ButtonCancel.Command = this.CommandCancel;

            // Ctrl+Enter triggers save. Escape with no modifier triggers cancel.
            Controller.Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Enter, System.Windows.Input.ModifierKeys.Control, this.CommandSave);
            Controller.Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, this.CommandCancel);
        }
        #endregion

        private void Initialize(DataCollection dataCollection, BookEntry bookEntry)
        {
            // Must run first, because every following step reads or writes controls declared in
            // the XAML.
            this.InitializeComponent();

            this._dataCollection = dataCollection;
            this._bookEntry = bookEntry;
            // Only the first process is used for the expected date, due date and total.
            this._process = bookEntry.Processes.FirstOrDefault();

            // Culture is initialised before the translator is fetched and the labels are
            // translated.
            Controller.CultureControls.InitializeCulture(dataCollection);
            this._controlTranslator = ControlTranslator.Instance(dataCollection);
            this.TranslateControls();

            this.HandleCommandBindings();

            // Runs last, after labels and bindings exist, so the values and colours fill an
            // already prepared form.
            this.AugmentForm();
        }

        private void TranslateControls()
        {
            // The resource keys do not always match the control names. The window uses
            // "ProcessPayment", LabelDiscount uses "FormSkonto" and LabelProcess uses
            // "FormInvoice".
            this._controlTranslator.TranslateWindow(this, "ProcessPayment");

            this._controlTranslator.TranslateLabel(this.LabelCentralRegulationDiscount, "FormCentralRegulationDiscount");
            this._controlTranslator.TranslateLabel(this.LabelCompany, "FormCompany");
            this._controlTranslator.TranslateLabel(this.LabelDate, "FormDate");
            this._controlTranslator.TranslateLabel(this.LabelDelcredere, "FormDelcredere");
            this._controlTranslator.TranslateLabel(this.LabelDiscount, "FormSkonto");
            this._controlTranslator.TranslateLabel(this.LabelPaidValue, "FormPaidValue");
            this._controlTranslator.TranslateLabel(this.LabelPaymentTarget, "FormPaymentTarget");
            this._controlTranslator.TranslateLabel(this.LabelProcess, "FormInvoice");
            this._controlTranslator.TranslateLabel(this.LabelValueWithoutDiscounts, "FormValueWithoutDiscounts");

            this._controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Fills the "is" column from the book entry and the "should" column from the calculator
        /// and the process, then colours each check. Every check starts red and changes only when
        /// its condition holds.
        /// </summary>
        private void AugmentForm()
        {
            // Red is the starting state, meaning a check counts as failed until one of the
            // conditions below turns it green or yellow.
            this.PaymentTargetCheck.Background = System.Windows.Media.Brushes.Red;
            this.ValueWithoutDiscountsCheck.Background = System.Windows.Media.Brushes.Red;
            this.DiscountCheck.Background = System.Windows.Media.Brushes.Red;
            this.DelcredereCheck.Background = System.Windows.Media.Brushes.Red;
            this.CentralRegulationDiscountCheck.Background = System.Windows.Media.Brushes.Red;
            this.PaidValueCheck.Background = System.Windows.Media.Brushes.Red;

            Person person;
            decimal discount;
            decimal delcredere;
            decimal centralRegulationDiscount;
            decimal paidValue;
            bool valueDateMatch;
            bool valueWithoutDiscountsMatch;
            bool valueSkontoMatch;
            bool valueDelcredereMatch;
            bool valueCentralRegulationDiscountMatch;
            bool valueMatch;

            // The calculator returns the person, the expected discount, delcredere, central
            // regulation discount and paid value, plus one match flag per comparison, all through
            // out parameters.
            BookEntryPaymentCalculator.CheckSpecialPaymentConditions(this._dataCollection, this._bookEntry, out person, out discount, out delcredere, out centralRegulationDiscount, out paidValue, out valueDateMatch, out valueWithoutDiscountsMatch, out valueSkontoMatch, out valueDelcredereMatch, out valueCentralRegulationDiscountMatch, out valueMatch);

            this.TextBlockCompany.Text = person.Company.ToString();
            // Dates are formatted as day.month.year. A null date leaves its text block unchanged.
            if (this._process.Date.HasValue)
            { this.TextBlockDate.Text = this._process.Date.Value.ToString("dd.MM.yyyy"); ; }
            this.TextBlockProcess.Text = this._bookEntry.InvoiceNumber;

            if (this._bookEntry.Date.HasValue)
            { this.TextBlockPaymentTargetIs.Text = this._bookEntry.Date.Value.ToString("dd.MM.yyyy"); }
            // The payment target turns green only when both dates exist and the due date is on or
            // after the booking date. A booking one day past the due date stays red.
            if (this._process.InvoiceDueDate.HasValue)
            {
                this.TextBlockPaymentTargetShould.Text = this._process.InvoiceDueDate.Value.ToString("dd.MM.yyyy");

                if (this._bookEntry.Date.HasValue)
                {
                    if (this._process.InvoiceDueDate.HasValue && this._bookEntry.Date.HasValue && this._process.InvoiceDueDate.Value >= this._bookEntry.Date.Value)
                    { this.PaymentTargetCheck.Background = System.Windows.Media.Brushes.Green; }
                }
            }

            // The value without discounts has only two states: green on a match, otherwise red.
            this.TextBlockValueWithoutDiscountsIs.Text = this._bookEntry.ValueWithoutDiscounts.ToString("N2");
            this.TextBlockValueWithoutDiscountsShould.Text = this._process.TotalPrecalculated.ToString("N2");
            if (valueWithoutDiscountsMatch)
            { this.ValueWithoutDiscountsCheck.Background = System.Windows.Media.Brushes.Green; }

            // Discount check: green on a match, yellow when less discount was booked than
            // expected, red when more. With 20.00 expected, booking 15.00 gives yellow and 25.00
            // gives red.
            this.TextBlockDiscountsIs.Text = this._bookEntry.ValueSkonto.ToString("N2");
            this.TextBlockDiscountShould.Text = discount.ToString("N2");
            if (valueSkontoMatch)
            { this.DiscountCheck.Background = System.Windows.Media.Brushes.Green; }
            else if (this._bookEntry.ValueSkonto < discount)
            { this.DiscountCheck.Background = System.Windows.Media.Brushes.Yellow; }

            // Uses the same green, yellow and red rule as the discount, compared against the
            // expected delcredere.
            this.TextBlockDelcredereIs.Text = this._bookEntry.ValueDelcredere.ToString("N2");
            this.TextBlockDelcredereShould.Text = delcredere.ToString("N2");
            if (valueDelcredereMatch)
            { this.DelcredereCheck.Background = System.Windows.Media.Brushes.Green; }
            else if (this._bookEntry.ValueDelcredere < delcredere)
            { this.DelcredereCheck.Background = System.Windows.Media.Brushes.Yellow; }

            // Uses the same rule again for the central regulation discount.
            this.TextBlockCentralRegulationDiscountIs.Text = this._bookEntry.ValueCentralRegulationDiscount.ToString("N2");
            this.TextBlockCentralRegulationDiscountShould.Text = centralRegulationDiscount.ToString("N2");
            if (valueCentralRegulationDiscountMatch)
            { this.CentralRegulationDiscountCheck.Background = System.Windows.Media.Brushes.Green; }
            else if (this._bookEntry.ValueCentralRegulationDiscount < centralRegulationDiscount)
            { this.CentralRegulationDiscountCheck.Background = System.Windows.Media.Brushes.Yellow; }

            // Here the yellow direction is reversed: yellow when more was paid than expected, red
            // when less. With 980.00 expected, paying 1000.00 gives yellow and 950.00 gives red.
            this.TextBlockPaidValueIs.Text = this._bookEntry.Value.ToString("N2");
            this.TextBlockPaidValueShould.Text = paidValue.ToString("N2");
            if (valueMatch)
            { this.PaidValueCheck.Background = System.Windows.Media.Brushes.Green; }
            else if (this._bookEntry.Value > paidValue)
            { this.PaidValueCheck.Background = System.Windows.Media.Brushes.Yellow; }

            // The ignore flags are loaded from the entry here, and Save writes them back.
            this.CheckBoxPaymentTargetIgnore.IsChecked = this._bookEntry.IgnoreDate;
            this.CheckBoxValueWithoutDiscountsIgnore.IsChecked = this._bookEntry.IgnoreValueWithoutDiscounts;
            this.CheckBoxDiscountIgnore.IsChecked = this._bookEntry.IgnoreValueSkonto;
            this.CheckBoxDelcredereIgnore.IsChecked = this._bookEntry.IgnoreValueDelcredere;
            this.CheckBoxCentralRegulationDiscountIgnore.IsChecked = this._bookEntry.IgnoreValueCentralRegulationDiscount;
            this.CheckBoxPaidValueIgnore.IsChecked = this._bookEntry.IgnoreValue;
                       

            // Each article selector is limited to stockless articles and sized to 190. Refresh is
            // called after this configuration and before Value is assigned.
            this.ArticleDiscount.Owner = this;
            this.ArticleDiscount.PossibleArticleTypes = IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(ArticleType.Stockless);
            this.ArticleDiscount.LabelWidth = 190;
            this.ArticleDiscount.TextBoxArticleNameWidth = 190;
            this.ArticleDiscount.Refresh();
            // A stored entry, or one with its own hashcode, uses the entry's hashcode even when
            // that hashcode is null. Only an unstored entry with an empty or null hashcode falls
            // back to the configuration default.
            if (this._bookEntry.IsStored || !string.IsNullOrEmpty(this._bookEntry.ArticleSummaryHashcodeSkonto))
            { this.ArticleDiscount.Value = this._dataCollection.GetArticleSummary(this._bookEntry.ArticleSummaryHashcodeSkonto); }
            else
            { this.ArticleDiscount.Value = this._dataCollection.GetArticleSummary(this._dataCollection.Configuration.ArticleSummaryHashcodeSkonto); }

            // Configured and selected the same way as the discount article, using the delcredere
            // hashcodes.
            this.ArticleDelcredere.Owner = this;
            this.ArticleDelcredere.PossibleArticleTypes = IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(ArticleType.Stockless);
            this.ArticleDelcredere.LabelWidth = 190;
            this.ArticleDelcredere.TextBoxArticleNameWidth = 190;
            this.ArticleDelcredere.Refresh();
            if (this._bookEntry.IsStored || !string.IsNullOrEmpty(this._bookEntry.ArticleSummaryHashcodeDelcredere))
            { this.ArticleDelcredere.Value = this._dataCollection.GetArticleSummary(this._bookEntry.ArticleSummaryHashcodeDelcredere); }
            else
            { this.ArticleDelcredere.Value = this._dataCollection.GetArticleSummary(this._dataCollection.Configuration.ArticleSummaryHashcodeDelcredere); }

            // Configured and selected the same way as the discount article, using the central
            // regulation discount hashcodes.
            this.ArticleCentralRegulationDiscount.Owner = this;
            this.ArticleCentralRegulationDiscount.PossibleArticleTypes = IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(ArticleType.Stockless);
            this.ArticleCentralRegulationDiscount.LabelWidth = 190;
            this.ArticleCentralRegulationDiscount.TextBoxArticleNameWidth = 190;
            this.ArticleCentralRegulationDiscount.Refresh();
            if (this._bookEntry.IsStored || !string.IsNullOrEmpty(this._bookEntry.ArticleSummaryHashcodeCentralRegulationDiscount))
            { this.ArticleCentralRegulationDiscount.Value = this._dataCollection.GetArticleSummary(this._bookEntry.ArticleSummaryHashcodeCentralRegulationDiscount); }
            else
            { this.ArticleCentralRegulationDiscount.Value = this._dataCollection.GetArticleSummary(this._dataCollection.Configuration.ArticleSummaryHashcodeCentralRegulationDiscount); }

        }

        /// <summary>
        /// Stores the three current article selections as configuration defaults. AugmentForm uses
        /// these defaults for unstored entries without their own hashcode. An empty selection
        /// clears its default, and the book entry itself is not changed.
        /// </summary>
        private void ButtonDefaultArticles_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(this.ArticleDiscount.Value == null)
                { this._dataCollection.Configuration.ArticleSummaryHashcodeSkonto = null; }
                else
                { this._dataCollection.Configuration.ArticleSummaryHashcodeSkonto = this.ArticleDiscount.Value.Hashcode; }

                if (this.ArticleDelcredere.Value == null)
                { this._dataCollection.Configuration.ArticleSummaryHashcodeDelcredere = null; }
                else
                { this._dataCollection.Configuration.ArticleSummaryHashcodeDelcredere = this.ArticleDelcredere.Value.Hashcode; }

                if (this.ArticleCentralRegulationDiscount.Value == null)
                { this._dataCollection.Configuration.ArticleSummaryHashcodeCentralRegulationDiscount = null; }
                else
                { this._dataCollection.Configuration.ArticleSummaryHashcodeCentralRegulationDiscount = this.ArticleCentralRegulationDiscount.Value.Hashcode; }
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        /// <summary>
        /// Closes only when Save returns true. If an exception occurs, it is logged and the window
        /// stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                { this.Close(); }
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        /// <summary>
        /// Copies the dialog state onto the book entry and always returns true. Nothing here
        /// persists the entry; it only changes the in-memory object.
        /// </summary>
        private bool Save()
        {
            // A check box in the indeterminate (null) state is stored as false.
            this._bookEntry.IgnoreDate = this.CheckBoxPaymentTargetIgnore.IsChecked.GetValueOrDefault(false);
            this._bookEntry.IgnoreValueWithoutDiscounts = this.CheckBoxValueWithoutDiscountsIgnore.IsChecked.GetValueOrDefault(false);
            this._bookEntry.IgnoreValueSkonto = this.CheckBoxDiscountIgnore.IsChecked.GetValueOrDefault(false);
            this._bookEntry.IgnoreValueDelcredere = this.CheckBoxDelcredereIgnore.IsChecked.GetValueOrDefault(false);
            this._bookEntry.IgnoreValueCentralRegulationDiscount = this.CheckBoxCentralRegulationDiscountIgnore.IsChecked.GetValueOrDefault(false);
            this._bookEntry.IgnoreValue = this.CheckBoxPaidValueIgnore.IsChecked.GetValueOrDefault(false);

            // A missing article selection is stored as a null hashcode.
            if (this.ArticleDiscount.Value == null)
            { this._bookEntry.ArticleSummaryHashcodeSkonto = null;}
            else
            { this._bookEntry.ArticleSummaryHashcodeSkonto = this.ArticleDiscount.Value.Hashcode; }

            if (this.ArticleDelcredere.Value == null)
            { this._bookEntry.ArticleSummaryHashcodeDelcredere = null; }
            else
            { this._bookEntry.ArticleSummaryHashcodeDelcredere = this.ArticleDelcredere.Value.Hashcode; }

            if (this.ArticleCentralRegulationDiscount.Value == null)
            { this._bookEntry.ArticleSummaryHashcodeCentralRegulationDiscount = null; }
            else
            { this._bookEntry.ArticleSummaryHashcodeCentralRegulationDiscount = ArticleCentralRegulationDiscount.Value.Hashcode; }

            return true;
        }

        /// <summary>
        /// Closes without copying anything, so edits to check boxes and article selections are
        /// discarded, because only Save writes to the entry.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            { this.Close(); }
            catch (Exception ex)
            { ex.Log(); }
        }

        /// <summary>
        /// Stops the splash screen and then activates the dialog so it comes to the front once it
        /// is shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true, null);
                this.Activate();
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        /// <summary>
        /// When an owner window was set, focus returns to it after this dialog closes. Any
        /// exception is logged rather than thrown.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                { this.Owner.Activate(); }
            }
            catch (Exception ex)
            { ex.Log(); }
        }
    }
}
