/*
 * Shows a financial delimitation result for one month and year in a WPF tab. The constructor
 * translates the static texts and fills the month and year combo boxes with today's month and
 * year. It then wires both boxes' SelectionChanged to RefreshDelimitation, which calls UpdateData
 * to fetch that month's result and bind its groups to the items control. The previous/next buttons
 * only move the combo selections and rely on those SelectionChanged handlers to reload.
 * Double-clicking a label in an entry row opens that entry's process. Each handler logs and
 * swallows its exceptions.
 */
using IxriNo.DataWarehouse;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.Visuals.Controller;
using System.Threading.Tasks;
using IxriNo.Visuals;
using IxriNo.DataWarehouse.Models.Helper.FinancialDelimitation;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Models;

namespace CyraRex
{
    public partial class OfficeScreenDelimitationOverviewUserControl : UserControl, ITabUserControl
    {

        #region Constructor
        /// <summary>
        /// A constructor for the delimitation overview.
        /// </summary>
        /// <param name="owner">The owner window.</param>
        public OfficeScreenDelimitationOverviewUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)   
        {
            // A failure anywhere in setup is logged and swallowed, so the caller still gets a
            // control, possibly only partly initialized.
            try
            {
                InitializeComponent();
                _owner = owner;
                _dataCollection = dataCollection;
                // Translate reads _controlTranslator, so the translator has to be obtained before
                // the call below.
                _controlTranslator = ControlTranslator.Instance(_dataCollection);
                Translate();

                Identification = identification;

                // This has to run after InitializeComponent, because it fills combo boxes and
                // labels that are declared in the XAML.
                InitializeMonthYear();
            }
            catch(Exception exception)
            {
                exception.Log();
            }
            
        }

        /// <summary>
        /// Translate all components in office screen
        /// </summary>
        private void Translate()
        {
            // The no-content text block is translated directly on the control, while the entries
            // below are stored as string properties.
            _controlTranslator.TranslateTextBlock(TextBlockMessageNoContent, "TextBlockMessageNoContext");

            //Übersetzung Suche-Button
            TextSearch.Text = _controlTranslator.TranslateCode("ButtonSearch");

            // Translation Labels and Tooltips
            LabelArticleAmount = _controlTranslator.TranslateCode("LabelAmount");
            // These are plain auto-properties with no change notification, and this
            // constructor-time assignment is the only place that fills them.
            ToolTipArticleAmount = _controlTranslator.TranslateCode("ToolTipAmount");
            LabelArticle = _controlTranslator.TranslateCode("LabelArticle");
            LabelContract = _controlTranslator.TranslateCode("LabelContract");
            LabelCompany = _controlTranslator.TranslateCode("LabelCompany");
            LabelDynamicUnitAmount = _controlTranslator.TranslateCode("LabelDynamicUnitAmount");
            ToolTipDynamicUnitAmount = _controlTranslator.TranslateCode("ToolTipDynamicUnitAmount");
            LabelStartTotal = _controlTranslator.TranslateCode("LabelStartTotal");
            ToolTipStartTotal = _controlTranslator.TranslateCode("ToolTipStartTotal");
            LabelEndTotal = _controlTranslator.TranslateCode("LabelEndTotal");
            ToolTipEndTotal = _controlTranslator.TranslateCode("ToolTipEndTotal");
            LabelNightsTotal = _controlTranslator.TranslateCode("LabelNightsTotal");
            ToolTipNightsTotal = _controlTranslator.TranslateCode("ToolTipNightsTotal");
            LabelDailyRateTotal = _controlTranslator.TranslateCode("LabelDailyRateTotal");
            ToolTipDailyRateTotal = _controlTranslator.TranslateCode("ToolTipDailyRateTotal");
            LabelNetSumTotal = _controlTranslator.TranslateCode("LabelNetSumTotal");
            ToolTipNetSumTotal = _controlTranslator.TranslateCode("ToolTipNetSumTotal");
            LabelTransactionNetAmountToBeBilled = _controlTranslator.TranslateCode("LabelTransactionNetAmountToBeBilled");
            ToolTipTransactionNetAmountToBeBilled = _controlTranslator.TranslateCode("ToolTipTransactionNetAmountToBeBilled");
            LabelStartDelimOfMonthPT = _controlTranslator.TranslateCode("LabelStartDelimOfMonthPT");
            ToolTipStartDelimOfMonthPT = _controlTranslator.TranslateCode("ToolTipStartDelimOfMonthPT");
            LabelEndDelimOfMonthPT = _controlTranslator.TranslateCode("LabelEndDelimOfMonthPT");
            ToolTipEndDelimOfMonthPT = _controlTranslator.TranslateCode("ToolTipEndDelimOfMonthPT");
            LabelNightsDelimOfMonth = _controlTranslator.TranslateCode("LabelNightsDelimOfMonth");
            ToolTipNightsDelimOfMonth = _controlTranslator.TranslateCode("ToolTipNightsDelimOfMonth");
            LabelNetSumDelimOfMonth = _controlTranslator.TranslateCode("LabelNetSumDelimOfMonth");
            ToolTipNetSumDelimOfMonth = _controlTranslator.TranslateCode("ToolTipNetSumDelimOfMonth");
            LabelRevenuePerDR = _controlTranslator.TranslateCode("LabelRevenuePerDR");
            ToolTipRevenuePerDR = _controlTranslator.TranslateCode("ToolTipRevenuePerDR");
            LabelRevenuePerDRPerDU = _controlTranslator.TranslateCode("LabelRevenuePerDRPerDU");
            ToolTipRevenuePerDRPerDU = _controlTranslator.TranslateCode("ToolTipRevenuePerDRPerDU");
            LabelPurchasingCostsTotal = _controlTranslator.TranslateCode("LabelPurchasingCostsTotal");
            ToolTipPurchasingCostsTotal = _controlTranslator.TranslateCode("ToolTipPurchasingCostsTotal");
            LabelContributionMarginTotal = _controlTranslator.TranslateCode("LabelContributionMarginTotal");
            ToolTipContributionMarginTotal = _controlTranslator.TranslateCode("ToolTipContributionMarginTotal");
            LabelContributionMarginDelimOfMonth = _controlTranslator.TranslateCode("LabelContributionMarginDelimOfMonth");
            ToolTipContributionMarginDelimOfMonth = _controlTranslator.TranslateCode("ToolTipContributionMarginDelimOfMonth");
            // LabelCommission is the only label here from LabelDynamicUnitAmount onward that has
            // no matching tooltip string.
            LabelCommission = _controlTranslator.TranslateCode("LabelCommission");

        }

        #endregion Constructor

        #region Property

        /// <summary>
        /// Used only as the owner window when a process is opened from a double-clicked entry.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Assigned once in the constructor, after translation; the setter stays public.
        /// </summary>
        public string Identification { get; set; }
        
        /// <summary>
        /// Translate fills all of these once. LabelArticleAmount and ToolTipArticleAmount use the
        /// codes "LabelAmount" and "ToolTipAmount"; every other property uses a code equal to its
        /// own name.
        /// </summary>
        public string LabelArticleAmount { get; set; }
        public string ToolTipArticleAmount { get; set; }
        public string LabelArticle { get; set; }
        public string LabelContract { get; set; }
        public string LabelCompany { get; set; }
        public string LabelDynamicUnitAmount { get; set; }
        public string ToolTipDynamicUnitAmount { get; set; }
        public string LabelStartTotal { get; set; }
        public string ToolTipStartTotal { get; set; }
        public string LabelEndTotal { get; set; }
        public string ToolTipEndTotal { get; set; }
        public string LabelNightsTotal { get; set; }
        public string ToolTipNightsTotal { get; set; }
        public string LabelDailyRateTotal { get; set; }
        public string ToolTipDailyRateTotal { get; set; }
        public string LabelNetSumTotal { get; set; }
        public string ToolTipNetSumTotal { get; set; }
        public string LabelTransactionNetAmountToBeBilled { get; set; }
        public string ToolTipTransactionNetAmountToBeBilled { get; set; }
        public string LabelStartDelimOfMonthPT { get; set; }
        public string ToolTipStartDelimOfMonthPT { get; set; }
        public string LabelEndDelimOfMonthPT { get; set; }
        public string ToolTipEndDelimOfMonthPT { get; set; }
        public string LabelNightsDelimOfMonth { get; set; }
        public string ToolTipNightsDelimOfMonth { get; set; }
        public string LabelNetSumDelimOfMonth { get; set; }
        public string ToolTipNetSumDelimOfMonth { get; set; }
        public string LabelRevenuePerDR { get; set; }
        public string ToolTipRevenuePerDR { get; set; }
        public string LabelRevenuePerDRPerDU { get; set; }
        public string ToolTipRevenuePerDRPerDU { get; set; }
        public string LabelPurchasingCostsTotal { get; set; }
        public string ToolTipPurchasingCostsTotal { get; set; }
        public string LabelContributionMarginTotal { get; set; }
        public string ToolTipContributionMarginTotal { get; set; }
        public string LabelContributionMarginDelimOfMonth { get; set; }
        public string ToolTipContributionMarginDelimOfMonth { get; set; }
        public string LabelCommission { get; set; }

        #endregion Property

        #region Methode

        /// <summary>
        /// Both interface methods have empty bodies, so reopening the tab keeps the selected month
        /// and the shown data unchanged.
        /// </summary>
        public void ReOpen()
        {

        }

        /// <summary>
        /// Clean Up Garbage
        /// </summary>
        public void CleanUpGarbage()
        {

        }

        #region Task

        /// <summary>
        /// Gets the delimitation data of the given month.
        /// </summary>
        private void UpdateData(int year, int month)
        {
            // If the fetch or the binding throws, the exception is logged and the headline, items
            // and no-content message keep their previous state.
            try
            {
                // The month is 1-based here (1 to 12) because callers pass
                // ComboBoxMonth.SelectedIndex + 1.
                FinancialDelimitationMonthResultHelper dataProvider = FinancialDelimitationController.GetFinancialDelimitationMonthHelper(year, month, _dataCollection);

                LabelHeadline.Content = dataProvider.LabelHeadline;
                LabelContributionMarge.Content = dataProvider.LabelContributionMarge;

                // Items.Refresh makes the control re-read its items even when the controller hands
                // back the same collection instance as before.
                ItemsControlAvailabilityGroups.ItemsSource = dataProvider.FinancialDelimitationAvailabilityGroupResultHelpers;
                ItemsControlAvailabilityGroups.Items.Refresh();
                // The no-content message is collapsed after every successful fetch, whether or not
                // the group collection has any entries.
                TextBlockMessageNoContent.Visibility = Visibility.Collapsed;
            }
            catch(Exception exception)
            {
                exception.Log();
            }
            
        }

        /// <summary>
        /// Expects the sender to be a Label whose parent Grid is bound to one delimitation entry,
        /// and opens that entry's process.
        /// </summary>
        private void ConfirmationIdentifier_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            try
            {
                // The checks compare exact types, so subclasses of Label or Grid do not pass and
                // the double-click is ignored.
                if (sender != null && sender.GetType() == typeof(Label) && ((Label)sender).Parent != null && ((Label)sender).Parent.GetType() == typeof(Grid))
                {
                    object ContextBinding = ((Grid)((Label)sender).Parent).DataContext;
                    // The DataContext must be exactly FinancialDelimitationEntryHelper. If it is
                    // null, GetType throws and the catch below logs it.
                    if (ContextBinding.GetType() == typeof(FinancialDelimitationEntryHelper))
                    {
                        FinancialDelimitationEntryHelper fdeh = (FinancialDelimitationEntryHelper)ContextBinding;
                        if (fdeh.Position != null && fdeh.Position.Process != null)
                        {
                            // The process is loaded into DataCollection.CurrentInstance, by its
                            // hash code, before it is opened against that same instance rather
                            // than _dataCollection.
                            DataCollection.CurrentInstance.Processes.EnsureLoaded(fdeh.Position.Process.Hashcode);
                            Di.Get<IProcessHandlerManager>().OpenProcess(_owner, DataCollection.CurrentInstance, fdeh.Position.Process, false, false, false);
                        }
                    }
                    

                }
            }
            catch(Exception exception)
            {
                exception.Log();
            }
            
        }
        #endregion Task

        #region Date/MonthYear

        /// <summary>
        /// Initializes the combo boxes containing the months and years.
        /// </summary>
        private void InitializeMonthYear() 
        {
            // create list of months
            List<string> months = GetMonths(DataCollection.CurrentInstance);
            
            // set sources
            ComboBoxMonth.ItemsSource = months;

            // add the years
            for (int i = -10; i < 50; i++)
            {
                // For a current year Y, this adds the ints Y-10 through Y+49, which is 60 entries,
                // with Y at index 10.
                ComboBoxYear.Items.Add(DateTime.Today.AddYears(i).Year);
            }

            // Set the date boxes to the current date
           this.ComboBoxMonth.SelectedIndex = DateTime.Now.Month - 1;
           // Matching the int item works because the items were added as ints. The month index is
           // Month - 1, so March (3) selects index 2.
           this.ComboBoxYear.SelectedItem = DateTime.Today.Year;

            // add events handlers
            ComboBoxMonth.SelectionChanged += (o, e) => RefreshDelimitation();
            // The handlers are attached only after the defaults are set, so construction loads no
            // data. The first load comes from the first selection change or from Search.
            ComboBoxYear.SelectionChanged += (o, e) => RefreshDelimitation();

            // The cast holds because only int years were added above. The month is SelectedIndex +
            // 1, the same mapping RefreshDelimitation uses.
            int year =  (int)ComboBoxYear.SelectedItem;
            int month =  ComboBoxMonth.SelectedIndex + 1;

            // With no data fetched yet, the headline and the contribution-margin heading are
            // computed here directly instead of coming from UpdateData.
            LabelHeadline.Content = FinancialDelimitationMonthResultHelper.GetHeadline(year, month, _dataCollection);
            LabelContributionMarge.Content = FinancialDelimitationMonthResultHelper.GetContributionMargeHeadline(-1, _dataCollection, true);
        }

        

        /// <summary>
        /// Creates a list of month.
        /// </summary>
        /// <returns>List of month for combo box.</returns>
        private static List<string> GetMonths(DataCollection dataCollection)
        {
            // The list order matters: index i stands for month i + 1 everywhere in this control,
            // and the navigation buttons treat index 11 as December.
            List<string> months = new List<string>()
            {
                dataCollection.Configuration.TranslationCollection.GetTranslation("January"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("February"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("March"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("April"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("May"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("June"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("July"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("August"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("September"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("October"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("November"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("December")
            };

            return months;
        }

        /// <summary>
        /// Refreshes current delimitation overview.
        /// </summary>
        private void RefreshDelimitation()
        {
            try
            {
                // update everything
                if (this.ComboBoxYear.SelectedItem != null && this.ComboBoxMonth.SelectedItem != null)
                {
                    // The null checks above guard this cast. SelectedIndex + 1 turns the
                    // zero-based combo index into a calendar month.
                    int year = (int)ComboBoxYear.SelectedItem;
                    int month = ComboBoxMonth.SelectedIndex + 1;

                    // update everything
                    UpdateData(year, month);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }

        }
        

        /// <summary>
        /// Moves back one month. From January it moves the year back and selects December. In
        /// January of the first listed year it does nothing.
        /// </summary>
        private void ButtonMonthPrev_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ComboBoxMonth.SelectedIndex > 0)
                {
                    ComboBoxMonth.SelectedIndex = ComboBoxMonth.SelectedIndex - 1;
                }
                else if (ComboBoxMonth.SelectedIndex == 0 && ComboBoxYear.SelectedIndex > 0)
                {
                    // The year changes first, so its SelectionChanged loads January of the earlier
                    // year, and then setting index 11 loads December. A year wrap therefore
                    // fetches data twice.
                    ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex - 1;
                    ComboBoxMonth.SelectedIndex = 11;
                }
            }
            catch(Exception exception)
            {
                exception.Log();
            }
            
        }

        private void ButtonMonthNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With 12 months listed this steps forward while the index is 10 or less. At index
                // 11 it falls through to the year wrap.
                if (ComboBoxMonth.Items.Count > ComboBoxMonth.SelectedIndex + 1)
                {
                    ComboBoxMonth.SelectedIndex = ComboBoxMonth.SelectedIndex + 1;
                }
                else if (ComboBoxMonth.SelectedIndex == 11 && ComboBoxYear.Items.Count > ComboBoxYear.SelectedIndex + 1)
                {
                    // As in the previous-month case, the year switch first loads December of the
                    // new year, and then setting index 0 loads January.
                    ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex + 1;
                    ComboBoxMonth.SelectedIndex = 0;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            
        }

        private void ButtonYearPrev_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The year buttons keep the selected month. They stop at the first or last entry
                // of the 60-year list rather than extending it.
                if (ComboBoxYear.SelectedIndex > 0)
                {
                    ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex - 1;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            
        }

        private void ButtonYearNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stepping from index i to i + 1 is allowed only while i + 1 is still below
                // Items.Count, so the last year is the upper limit.
                if (ComboBoxYear.Items.Count > ComboBoxYear.SelectedIndex + 1)
                {
                    ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex + 1;
                }
            }
            catch(Exception exception)
            {
                exception.Log();
            }
            
        }

        /// <summary>
        /// Reloads the current selection without changing it, which makes it the way to load the
        /// initially selected month, since construction fetches nothing.
        /// </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDelimitation();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            
        }
        #endregion Date/MonthYear

        #endregion Methode
    }
}
