/*
 * Lets the user pick an article group for a report and turns that choice into a filter condition.
 * Initialize fills a hierarchical combo box from the data collection, optionally limited to given
 * article types, and the selection handler keeps ArticleGroup in step with the combo box.
 * ModifyFilter expands the chosen group to itself plus all its children. GetData and SetData store
 * and restore the choice as the group's Hashcode in Data1, and Reset clears both the property and
 * the combo box.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Data;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Interaktionslogik für ReportArticleGroupFilterUserControl.xaml
    /// </summary>
    public partial class ReportArticleGroupFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        /// <summary>
        /// Kept from Initialize because SetData later resolves a stored hashcode through it, so
        /// Initialize must run before SetData.
        /// </summary>
        private DataCollection _dataCollection;

        public ArticleGroup ArticleGroup { get; set; }

        public ReportArticleGroupFilterUserControl()
        {

        }

        public ReportArticleGroupFilterUserControl(DataCollection dataCollection, List<ArticleType> filterTypes = null)
        {
            InitializeComponent();

            Initialize(dataCollection, filterTypes);
        }

        public void Initialize(DataCollection dataCollection, List<ArticleType> filterTypes = null)
        {
            _dataCollection = dataCollection;

            this.DataContext = this;

            List<BaseArticleGroup> groups = _dataCollection.ArticleGroups.ToList<BaseArticleGroup>();

            // A null filterTypes keeps every group, while an empty list leaves the combo box with
            // none.
            if (filterTypes != null)
                groups = _dataCollection.ArticleGroups.Where(ag => filterTypes.Contains(ag.ArticleType)).ToList<BaseArticleGroup>();

            ComboBoxArticleGroup.AugmentHierachicalComboBoxByGroups(groups, false, true);
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormArticleGroup");
        }

        public string ModifyFilter(string input)
        {
            if (ArticleGroup != null)
            {
                List<BaseArticleGroup> articleGroups = BaseArticleGroupController.GetAllChildrenOfGroup(ArticleGroup);

                // The selected group is appended after its children so the filter matches the
                // whole subtree.
                articleGroups.Add(ArticleGroup);

                // Each hashcode is wrapped in single quotes and the results are joined with
                // commas; for hashcodes a, b and c and the template "g IN ({0})", the result is "g
                // IN ('a','b','c')".
                string hashCodeString = string.Format("'{0}'", string.Join("','", articleGroups.Select(a => a.Hashcode)));

                return string.Format(input, hashCodeString);
            }

            // With no group selected, an empty string is returned instead of a condition.
            return string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // Dispatcher.Invoke runs the selection on the control's UI thread, so this method may
            // be called from another thread.
            ComboBoxArticleGroup.Dispatcher.Invoke(new Action(() => ComboBoxArticleGroup.SelectComboBoxItemByGroup(_dataCollection.GetArticleGroup(data.Data1))));
        }

        public void GetData(ReportFilterData data)
        {
            if (ArticleGroup != null)
            {
                data.Data1 = ArticleGroup.Hashcode;
            }
        }

        public void Reset()
        {
            ArticleGroup = null;
            ComboBoxArticleGroup.Dispatcher.Invoke(() => ComboBoxArticleGroup.SelectedItem = null);
        }

        private void ComboBoxArticleGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ComboBoxArticleGroup.SelectedItem != null)
            {
                ComboBoxItem item = (this.ComboBoxArticleGroup.SelectedItem as ComboBoxItem);
                // Items are ComboBoxItem wrappers that hold the group in their DataContext; a
                // DataContext that is not an ArticleGroup gives null.
                this.ArticleGroup = item.DataContext as ArticleGroup;
            }
            else
            {
                this.ArticleGroup = null;
            }
        }
    }
}
