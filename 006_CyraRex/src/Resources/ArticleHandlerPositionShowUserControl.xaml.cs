/*
 * Edits five print-visibility flags of an article summary: quantity, factor, discount, single
 * price and total net. Initialize ticks all checkboxes, translates the labels and applies
 * restriction checks. AugmentForm loads the flags from an article into the checkboxes, and Save
 * writes them back and marks the article as changed. The checkbox-to-property mapping used in
 * AugmentForm must match the one in Save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleHandlerPositionShowUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerPositionShowUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ArticleSummary _article;
        private bool _isInitialized = false;

        public ArticleHandlerPositionShowUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // All flags default to visible until AugmentForm loads an article's values.
            CheckBoxQuantityVisibility.IsChecked = true;
            CheckBoxFactorVisibility.IsChecked = true;
            CheckBoxDiscountVisibility.IsChecked = true;
            CheckBoxSinglePriceVisibility.IsChecked = true;
            CheckBoxTotalNetVisibility.IsChecked = true;

            Translate(dataCollection);
            EnableRestrictionChecks();
            _isInitialized = true;
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// All five checkboxes follow read-only mode. Restriction checks are reapplied after the
        /// IsEnabled change.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            this.IsReadOnly = isReadOnly;
            this.CheckBoxQuantityVisibility.IsEnabled = !isReadOnly;
            this.CheckBoxFactorVisibility.IsEnabled = !isReadOnly;
            this.CheckBoxDiscountVisibility.IsEnabled = !isReadOnly;
            this.CheckBoxSinglePriceVisibility.IsEnabled = !isReadOnly;
            this.CheckBoxTotalNetVisibility.IsEnabled = !isReadOnly;
            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Restriction checks cover only the quantity, factor and discount labels and checkboxes,
        /// keyed under OwnerType.ArticleSummary. The single-price and total-net controls have no
        /// restriction check here.
        /// </summary>
        public void EnableRestrictionChecks()
        {
            LabelQuantityVisibility.EnableRestrictionChecks(OwnerType.ArticleSummary, "QuantityVisibility");
            CheckBoxQuantityVisibility.EnableRestrictionChecks(OwnerType.ArticleSummary, "QuantityVisibility");

            LabelFactorVisibility.EnableRestrictionChecks(OwnerType.ArticleSummary, "FactorVisibility");
            CheckBoxFactorVisibility.EnableRestrictionChecks(OwnerType.ArticleSummary, "FactorVisibility");

            LabelDiscountVisibility.EnableRestrictionChecks(OwnerType.ArticleSummary, "DiscountVisibility");
            CheckBoxDiscountVisibility.EnableRestrictionChecks(OwnerType.ArticleSummary, "DiscountVisibility");
        }

        private void Translate(DataCollection dataCollection)
        {
            var translation = ControlTranslator.Instance(dataCollection);
            // Each label gets its text from a translation code of the form "Form" plus the field
            // name. The total-net label is named LabelTotalPriceVisibility but uses
            // FormTotalNetVisibility.
            this.LabelQuantityVisibility.Content = translation.TranslateCode("FormQuantityVisibility");
            this.LabelFactorVisibility.Content = translation.TranslateCode("FormFactorVisibility");
            this.LabelDiscountVisibility.Content = translation.TranslateCode("FormDiscountVisibility");
            this.LabelSinglePriceVisibility.Content = translation.TranslateCode("FormSinglePriceVisibility");
            this.LabelTotalPriceVisibility.Content = translation.TranslateCode("FormTotalNetVisibility");
        }

        public void AugmentForm(ArticleSummary article)
        {
            // The quantity checkbox maps to ChargedAmountVisibility and the factor checkbox maps
            // to DayFactorVisibility. The other three map by name.
            this.CheckBoxQuantityVisibility.IsChecked = article.ChargedAmountVisibility;
            this.CheckBoxFactorVisibility.IsChecked = article.DayFactorVisibility;
            this.CheckBoxDiscountVisibility.IsChecked = article.DiscountVisibility;
            this.CheckBoxSinglePriceVisibility.IsChecked = article.SinglePriceVisibility;
            this.CheckBoxTotalNetVisibility.IsChecked = article.TotalNetVisibility;
            _article = article;
        }

        /// <summary>
        /// There is no rule to enforce, since every checkbox state is an acceptable value.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// IsChecked.Value throws if a checkbox is null, so every checkbox must hold true or false.
        /// HasChanged is set even when no value differs from before.
        /// </summary>
        public void Save(ref ArticleSummary article)
        {
            article.ChargedAmountVisibility = this.CheckBoxQuantityVisibility.IsChecked.Value;
            article.DayFactorVisibility = this.CheckBoxFactorVisibility.IsChecked.Value;
            article.DiscountVisibility = this.CheckBoxDiscountVisibility.IsChecked.Value;
            article.SinglePriceVisibility = this.CheckBoxSinglePriceVisibility.IsChecked.Value;
            article.TotalNetVisibility = this.CheckBoxTotalNetVisibility.IsChecked.Value;
            article.HasChanged = true;
        }
    }
}
