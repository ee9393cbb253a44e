/*
 * Holds one availability group's delimitation entries and its margin for display, along with
 * translated and formatted label text for that group.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Helper.FinancialDelimitation
{
    public class FinancialDelimitationAvailabilityGroupResultHelper
    {
        public FinancialDelimitationAvailabilityGroupResultHelper()
        {
            // Starts with an empty list so callers can add entries without a null check.
            FinancialDelimitationEntryHelpers = new List<FinancialDelimitationEntryHelper>();
        }

        public FinancialDelimitationMonthResultHelper FinancialDelimitationMonthResultHelper { get; set; }
        public List<FinancialDelimitationEntryHelper> FinancialDelimitationEntryHelpers { get; set; }
        public AvailabilityGroup AvailabilityGroup { get; set; }
        public string LabelHeadline
        {
            get
            {
                return GetHeadline(AvailabilityGroup);
            }
        }

        /// <summary>
        /// Builds the headline as the translated text, a space, then the group name. For example,
        /// "Group" and "North" give "Group North". A null group leaves only a trailing space after
        /// the translation.
        /// </summary>
        private string GetHeadline(AvailabilityGroup availabilityGroup)
        {
            string template = "{0} {1}";
            string headline = DataCollection.CurrentInstance.GetTranslation("HeadlineAvailabilityGroup");
            
            return string.Format(template, headline, availabilityGroup?.Name);
        }

        public decimal ContributionMargeDelimitation { get; set; }
        public string LabelContributionMargeDelimitation
        {
            get
            {
                // "N2" uses the current culture, giving two decimals and group separators, for
                // example 1234.5 becomes "1,234.50" under en-US.
                return ContributionMargeDelimitation.ToString("N2");
            }
        }
    }
}
