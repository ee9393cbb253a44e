/*
 * Hosts two property-value editors, one for instance values and one for summary values, and
 * decides which are shown, editable and saved. Initialize must run first: it stores the
 * DataCollection and owner, sets up both editors with translated captions and translates the
 * headline. An AugmentForm overload then loads values, records the management type, applies
 * per-type read-only rules and sizes the grid rows to the editors that hold values. The stored
 * type later picks what Save writes back, and EnableReadOnlyForm(true) locks both editors and
 * keeps the per-type rules from unlocking them.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;

namespace IxriNo.Visuals.Resources.Generic
{
    /// <summary>
    /// Interaction logic for ArticlePropertyValueUserControl.xaml
    /// </summary>
    public partial class ArticlePropertyValueUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner = null;
        /// <summary>
        /// Set by each AugmentForm overload and read by both Save overloads; it is null until
        /// AugmentForm runs.
        /// </summary>
        private ArticleInstanceSummaryManagementType _articleInstanceSummaryManagementType = null;
        /// <summary>
        /// True after EnableReadOnlyForm(true). While it is true, SetReadOnly changes nothing, so
        /// the form-wide lock wins over the per-type rules.
        /// </summary>
        public bool IsReadOnly { get; private set; } = false;
        public ArticlePropertyValueUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            // Each editor gets its caption from the translation lookup. Both editors must be
            // initialized here before any AugmentForm or Save call reaches them.
            PropertyValueUserControlInstances.Initialize(_dataCollection, _owner, _dataCollection.Configuration.TranslationCollection.GetTranslation("Instance"));
            PropertyValueUserControlSummaries.Initialize(_dataCollection, _owner, _dataCollection.Configuration.TranslationCollection.GetTranslation("Summary"));
            TranslateControls();
        }

        private void TranslateControls()
        {
            TextBlockHeadlineGenericProperties.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineGenericProperties");
        }

        /// <summary>
        /// Set the entire form as readonly or not. If true, disables all controls except Windows EventHandlers like Scrolling.
        /// </summary>
        /// <param name="isReadOnly">Boolean value, setting this form to readonly or editable.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // Both editors receive the same message. IsReadOnly is recorded first, so a later
            // AugmentForm call sees it when it reaches SetReadOnly.
            IsReadOnly = isReadOnly;
            PropertyValueUserControlInstances.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            PropertyValueUserControlSummaries.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
        }

        /// <summary>
        /// Chooses editability per editor from the management type: Summary locks instance values
        /// and unlocks summary values, while Instance unlocks instance values and locks summary
        /// values unless isService is true.
        /// </summary>
        private void SetReadOnly(ArticleInstanceSummaryManagementType articleInstanceSummaryManagementType, bool isService = false)
        {
            if (articleInstanceSummaryManagementType != null && !IsReadOnly)
            {
                if (articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Summary)
                {
                    PropertyValueUserControlInstances.EnableReadOnlyForm(true, null);
                    PropertyValueUserControlSummaries.EnableReadOnlyForm(false, null);
                }
                else if (articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Instance)
                {
                    PropertyValueUserControlInstances.EnableReadOnlyForm(false, null);
                    // For a service both editors stay editable; for example, Instance with
                    // isService true passes false to both editors. Otherwise summary values are
                    // locked.
                    PropertyValueUserControlSummaries.EnableReadOnlyForm(isService == false, null);
                }
                else
                {
                    // Both leaves instance and summary values editable; any other type locks
                    // instance values and leaves summary values editable.
                    PropertyValueUserControlInstances.EnableReadOnlyForm(articleInstanceSummaryManagementType != ArticleInstanceSummaryManagementType.Both, null);
                    PropertyValueUserControlSummaries.EnableReadOnlyForm(false, null);
                }
            }
        }

        public void AugmentForm(ArticleSummary _summary, int ownerTypeType, ArticleManagementType managementType)
        {
            // This overload always treats the form as summary-only, so only Save(ArticleSummary)
            // writes anything back for it.
            _articleInstanceSummaryManagementType = ArticleInstanceSummaryManagementType.Summary;
            PropertyValueUserControlSummaries.AugmentForm(_summary, OwnerType.ArticleSummary, ownerTypeType);
            // The instance editor and its border are hidden before SetReadOnly and RefreshLayout
            // run. RefreshLayout may still change their visibility depending on what values the
            // editors hold.
            PropertyValueUserControlInstances.Visibility = Visibility.Collapsed;
            BorderInstanceSummaries.Visibility = Visibility.Collapsed;
            SetReadOnly(_articleInstanceSummaryManagementType);
            RefreshLayout();
        }

        public void AugmentForm(IPropertyValueHolder article, OwnerType ownerType, int ownerTypeType, ArticleInstanceSummaryManagementType articleInstanceSummaryManagementType, ArticleManagementType managementType, bool isService = false)
        {
            _articleInstanceSummaryManagementType = articleInstanceSummaryManagementType;
            // The cast yields null when article is not an ArticleInstance, and that null summary
            // is what the summary editor receives.
            PropertyValueUserControlSummaries.AugmentForm((article as ArticleInstance)?.Summary, OwnerType.ArticleSummary, ownerTypeType);

            // Mass articles get no instance editor: it is hidden and never loaded with the
            // article's values.
            if (managementType == ArticleManagementType.MassArticle)
            {
                PropertyValueUserControlInstances.Visibility = Visibility.Collapsed;
                BorderInstanceSummaries.Visibility = Visibility.Collapsed;
            }
            else
            {
                PropertyValueUserControlInstances.AugmentForm(article, OwnerType.ArticleInstance, ownerTypeType, -1);
            }

            SetReadOnly(articleInstanceSummaryManagementType, isService);
            RefreshLayout();

        }

        public void Save(ArticleSummary summary)
        {

            // Summary values are written for Summary or Both, and for services under any type.
            // summary.ArticleType is read only when neither type matches.
            if (_articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Summary || _articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Both || summary.ArticleType == ArticleType.Service)
            {
                PropertyValueUserControlSummaries.Save(summary);
            }
        }

        public void Save(ArticleInstance article)
        {
            // With Both, instance values are saved first and summary values second, both through
            // the same article.
            if (_articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Instance || _articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Both)
            {
                PropertyValueUserControlInstances.Save(article);
            }

            if (_articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Summary || _articleInstanceSummaryManagementType == ArticleInstanceSummaryManagementType.Both)
            {
                PropertyValueUserControlSummaries.Save(article);
            }
        }

        /// <summary>
        /// Sets the heights of LayoutRoot rows 1 and 3 and the editors' visibility from whether
        /// each editor holds any PropertyValues. For example, empty instance values with filled
        /// summary values give row 1 a height of 0 and give row 3 all the star space.
        /// </summary>
        private void RefreshLayout()
        {
            // Any exception, such as a RowDefinitions index out of range, is swallowed and leaves
            // the layout as far as it got.
            try
            {
                bool instanceFieldsVisible = PropertyValueUserControlInstances != null && PropertyValueUserControlInstances.PropertyValues != null && PropertyValueUserControlInstances.PropertyValues.Any();
                bool summaryFieldVisible = PropertyValueUserControlSummaries != null && PropertyValueUserControlSummaries.PropertyValues != null && PropertyValueUserControlSummaries.PropertyValues.Any();

                if (!instanceFieldsVisible && summaryFieldVisible)
                {
                    // In this branch the summary editor's visibility is left as it was.
                    LayoutRoot.RowDefinitions[1].Height = new GridLength(0);
                    BorderInstanceSummaries.Visibility = Visibility.Collapsed;

                    LayoutRoot.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
                    PropertyValueUserControlInstances.Visibility = Visibility.Collapsed;
                }
                else if (instanceFieldsVisible && !summaryFieldVisible)
                {
                    LayoutRoot.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                    LayoutRoot.RowDefinitions[3].Height = new GridLength(0);
                    BorderInstanceSummaries.Visibility = Visibility.Collapsed;
                    PropertyValueUserControlSummaries.Visibility = Visibility.Collapsed;
                    PropertyValueUserControlInstances.Visibility = Visibility.Visible;
                }
                else if (!instanceFieldsVisible && !summaryFieldVisible)
                {
                    LayoutRoot.RowDefinitions[1].Height = new GridLength(0);
                    LayoutRoot.RowDefinitions[3].Height = new GridLength(0);
                    BorderInstanceSummaries.Visibility = Visibility.Collapsed;
                    PropertyValueUserControlInstances.Visibility = Visibility.Collapsed;
                    PropertyValueUserControlSummaries.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // With values on both sides the rows share space equally, and the instance
                    // editor is shown even if AugmentForm hid it.
                    LayoutRoot.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                    LayoutRoot.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
                    BorderInstanceSummaries.Visibility = Visibility.Visible;
                    PropertyValueUserControlInstances.Visibility = Visibility.Visible;
                    PropertyValueUserControlSummaries.Visibility = Visibility.Visible;
                }
            }
            catch { }
        }
    }
}
