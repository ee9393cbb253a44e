/*
 * Describes one month of a financial delimitation: it derives date bounds from DelimitationYear
 * and DelimitationMonth and builds translated headline labels through the DataCollection, holding
 * per-group results in a list the constructor creates empty.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Helper.FinancialDelimitation
{
    public class FinancialDelimitationMonthResultHelper
    {
        public FinancialDelimitationMonthResultHelper()
        {
            FinancialDelimitationAvailabilityGroupResultHelpers = new List<FinancialDelimitationAvailabilityGroupResultHelper>();
        }

        /// <summary>
        /// Both bounds call the DateTime constructor, which throws ArgumentOutOfRangeException
        /// until year and month hold valid values; month 0, the default, is invalid.
        /// </summary>
        public System.DateTime MinValueSelection => new System.DateTime(DelimitationYear, DelimitationMonth, 1);
        /// <summary>
        /// The last day comes from DaysInMonth, so month 2 of a leap year ends on day 29 at
        /// 23:59:59.
        /// </summary>
        public System.DateTime MaxValueSelection => new System.DateTime(DelimitationYear, DelimitationMonth, System.DateTime.DaysInMonth(DelimitationYear, DelimitationMonth), 23, 59, 59);

        public System.DateTime MinValueDelimitation => MinValueSelection;
        /// <summary>
        /// One day past the selection end, landing at 23:59:59 on the first day of the next month;
        /// month 12 rolls into January of the following year.
        /// </summary>
        public System.DateTime MaxValueDelimitation => MaxValueSelection.AddDays(1);


        public int DelimitationYear { get; set; }
        public int DelimitationMonth { get; set; }

        public DataCollection DataCollection { get; set; }

        public List<FinancialDelimitationAvailabilityGroupResultHelper> FinancialDelimitationAvailabilityGroupResultHelpers { get; set; }

        private const string HEADLINE_DELIMITER = " |";

        public string LabelHeadline => GetHeadline(DelimitationYear,DelimitationMonth,this.DataCollection);

        public static string GetHeadline(int year,int month,DataCollection dataCollection)
        {
            // Month is printed unpadded and the delimiter starts with a space, so month 3 gives
            // the prefix, the year, "/3", two spaces, then the bar.
            var format = "{0} {1}/{2} {3}";

            var prefix = dataCollection.GetTranslation("HeadlineDelimitation");
            return string.Format(format,prefix, year, month, HEADLINE_DELIMITER);
        }

        public string LabelContributionMarge => GetContributionMargeHeadline(ContributionMarge, this.DataCollection);
        public static string GetContributionMargeHeadline(decimal contributionMarge, DataCollection dataCollection,bool notDetermined = false)
        {
            var format = "{0} {1} {2}";

            var prefix = dataCollection.GetTranslation("HeadlineContributionMargin");
            // N2 formats with two decimals using the current culture; LabelContributionMarge never
            // passes notDetermined, so it always shows the amount.
            var marge = $"{contributionMarge.ToString("N2")} EUR";
            if (notDetermined)
            {
                marge = $"{dataCollection.GetTranslation("HeadlineContribtuitonMarginNotDetermined")}";
            }
            return string.Format(format, prefix, marge,HEADLINE_DELIMITER);
        }

        public decimal ContributionMarge { get; set; }
    }
}
