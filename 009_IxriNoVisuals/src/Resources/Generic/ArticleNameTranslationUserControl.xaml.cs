/*
 * Wraps a list of ArticleSummaryText entries in ArticleSummaryTextValue items and shows them in
 * the ItemsControl sorted by Language. Initialize rebuilds the list from scratch and renders it.
 * ReRenderItemsControl can be called again after entries change, to re-sort and redraw them.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.Generic
{
    /// <summary>
    /// Interaction logic for ArticleNameTranslationUserControl.xaml
    /// </summary>
    public partial class ArticleNameTranslationUserControl : UserControl
    {
        private IList<ArticleSummaryTextValue> _nameTranslations;
        public IList<ArticleSummaryTextValue> NameTranslations
        {
            get
            {
                return _nameTranslations;
            }
        }

        public ArticleNameTranslationUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(List<ArticleSummaryText> NameTranslations)
        {
            _nameTranslations = new List<ArticleSummaryTextValue>();
            foreach (var nameTranslation in NameTranslations)
            {
                _nameTranslations.Add(new ArticleSummaryTextValue() { ArticleSummaryText = nameTranslation });
            }
            ReRenderItemsControl();
        }

        public void ReRenderItemsControl()
        {
            // OrderBy is deferred, so ItemsSource is a sorted view over the same list that
            // Items.Refresh re-enumerates. If Initialize has not run, NameTranslations is null and
            // OrderBy throws.
            ItemsControl.ItemsSource = (NameTranslations).OrderBy(nt => nt.Language);
            ItemsControl.Items.Refresh();
        }
    }
}
