/*
 * Lets the user pick an article type for a report and inserts its numeric value into a filter
 * template. The combo box is filled with ArticleType.GetTypes(false). The chosen type is stored in
 * Data1 as the text of its NumericValue, and on restore it is selected again by matching that
 * number.
 */
using System.CodeDom.Compiler;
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
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Interaktionslogik für ReportArticleTypeFilterUserControl.xaml
    /// </summary>
    public partial class ReportArticleTypeFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        public ArticleType ArticleType { get; set; }

        public ReportArticleTypeFilterUserControl()
        {

        }

        public ReportArticleTypeFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();


            // DataContext points at the control itself, so bindings in the XAML resolve against
            // this control's properties.
            this.DataContext = this;

            ComboBoxArticleTypes.ItemsSource = ArticleType.GetTypes(false);
            TextLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormArticleType");
        }

        public string ModifyFilter(string input)
        {
            if (ArticleType != null)
            {
                // For example, a type whose NumericValue is 3 turns "t = {0}" into "t = 3"; with
                // nothing selected, the result is an empty string.
                return string.Format(input, ArticleType.NumericValue);
            }

            return string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            if (!string.IsNullOrEmpty(data.Data1))
            {
                int val;

                // An empty or non-numeric Data1 leaves the current selection untouched, and a
                // number that matches no type clears the selection because FirstOrDefault returns
                // null.
                if(int.TryParse(data.Data1,out val))
                { 
                    // The item is looked up by NumericValue rather than by reference.
                    ComboBoxArticleTypes.Dispatcher.Invoke(() => ComboBoxArticleTypes.SelectedItem = ArticleType.GetTypes(false).FirstOrDefault(a=>a.NumericValue == val));
                }
            }
        }

        public void GetData(ReportFilterData data)
        {
            // With no type chosen, Data1 keeps whatever value it already had.
            if (ArticleType != null)
            {
                data.Data1 = ArticleType.NumericValue.ToString();
            }
        }

        public void Reset()
        {
            ArticleType = null;
            ComboBoxArticleTypes.Dispatcher.Invoke(() => ComboBoxArticleTypes.SelectedItem = null);
        }
    }
}
