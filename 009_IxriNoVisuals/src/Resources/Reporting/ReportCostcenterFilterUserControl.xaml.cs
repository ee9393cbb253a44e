/*
 * Lets the user pick one cost center as a report filter, listing a blank placeholder ahead of the
 * cost centers sorted by number. The selected CostCenter fills filter templates in ModifyFilter,
 * and GetData stores it as its hashcode in Data1; SetData looks that hashcode up in the data
 * collection to restore the selection.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportCostcenterFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public CostCenter CostCenter { get; set; }

        public ReportCostcenterFilterUserControl()
        {
        }

        public ReportCostcenterFilterUserControl(DataCollection dataCollection)
        {
            this.InitializeComponent();

            this._dataCollection = dataCollection;
            // XAML bindings on this control resolve against its own properties.
            this.DataContext = this;
            var costCenters = new List<CostCenter>();
            costCenters.Add(new CostCenter
            {
                Hashcode = "",
                Number = "",
                Name = ""
            });
            costCenters.AddRange(dataCollection.CostCenters.OrderBy(c => c.Number));
            ComboBoxCostCenter.ItemsSource = costCenters;
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCostCenter");
        }

        public string ModifyFilter(string input)
        {
            // For hashcode c7, "cc = '{0}'" becomes "cc = 'c7'"; with no cost center the result is
            // an empty string, not the raw template.
            if (CostCenter != null)
                return string.Format(input, CostCenter.Hashcode);
            return string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            ComboBoxCostCenter.Dispatcher.Invoke((() => ComboBoxCostCenter.SelectedItem = _dataCollection.GetCostCenter(data.Data1)));
        }

        public void GetData(ReportFilterData data)
        {
            if (CostCenter != null)
                data.Data1 = CostCenter.Hashcode;
        }

        public void Reset()
        {
            // The property is cleared on the calling thread, and the combo box selection is then
            // cleared synchronously on its UI thread.
            CostCenter = null;
            this.ComboBoxCostCenter.Dispatcher.Invoke((() => ComboBoxCostCenter.SelectedItem = null));
        }
    }
}
