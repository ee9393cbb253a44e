/*
 * Represents one insurance record stored in the "insurances" table, with a name, a linked article
 * summary and a premium. Every setter goes through SetPropertyField. The computed Name strings are
 * for display, and Clone copies the stored values onto another instance.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "insurances")]
    public class Insurance : StorableBase
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        private ArticleSummary _articleSummary;
        [StorableProperty]
        public ArticleSummary ArticleSummary
        {
            get => _articleSummary;
            set => SetPropertyField(ref _articleSummary, value);
        }

        private decimal _insurancePremium;
        [StorableProperty]
        public decimal InsurancePremium
        {
            get => _insurancePremium;
            set => SetPropertyField(ref _insurancePremium, value);
        }

        /// <summary>
        /// Formats the premium with two decimals and group separators in the current culture, for
        /// example 1234.5 becomes "1,234.50" under an English culture.
        /// </summary>
        public string InsurancePremiumColumn => InsurancePremium.ToString("N2");
        /// <summary>
        /// Rounds the premium to a whole number and shows it as a percentage after the name, for
        /// example Name "Basic" with premium 12.4 gives "Basic (12%)".
        /// </summary>
        public string NameAndValue => string.Format($"{Name} ({InsurancePremium:N0}%)");
        /// <summary>
        /// Writes into an instance the caller already holds. ArticleSummary is assigned by
        /// reference, so both insurances then point at the same summary object.
        /// </summary>
        public void Clone(ref Insurance ClonedInsurance)
        {
            ClonedInsurance.Name = Name;
            ClonedInsurance.InsurancePremium = InsurancePremium;
            ClonedInsurance.ArticleSummary = ArticleSummary;
        }
        public override string ToString()
        {
            // Returns null when no name has been set.
            return Name;
        }
    }
}
