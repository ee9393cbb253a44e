/*
 * A report filter control for choosing one process variation from the variations the user may
 * select. The numeric value of the chosen variation fills the filter text and is saved in
 * ReportFilterData.Data1; SetData maps a saved number back to a variation, and Reset clears both
 * the property and the combo box.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportProcessVariationFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        #region member variables

        private DataCollection _dataCollection;

        #endregion

        public ReportProcessVariationFilterUserControl()
        {
        }

        public ReportProcessVariationFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            // Only user-selectable variations are offered.
            List<ProcessVariation> processVariations = ProcessVariation.GetObjectsUserSelectable();
            ComboBoxProcessVariation.ItemsSource = processVariations;
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormProcessVariation");
        }

        public ProcessVariation ProcessVariation { get; set; }

        public string ModifyFilter(string input)
        {
            // Undefined and no choice both give an empty fragment.
            return ProcessVariation != null && ProcessVariation != ProcessVariation.Undefined ? string.Format(input, ProcessVariation.NumericValue) : string.Empty;
        }
        
        public void SetData(ReportFilterData data)
        {
            // An empty Data1 clears the selection; other values are turned into an int and looked
            // up.
            if (!string.IsNullOrEmpty(data.Data1))
                ComboBoxProcessVariation.Dispatcher.Invoke(() => ComboBoxProcessVariation.SelectedItem = ProcessVariation.GetObject(data.Data1.ToInt()));
            else
                ComboBoxProcessVariation.Dispatcher.Invoke(() => ComboBoxProcessVariation.SelectedItem = null);
        }

        public void GetData(ReportFilterData data)
        {
            // The numeric value is kept as text to match what SetData parses.
            if (ProcessVariation != null) data.Data1 = ProcessVariation.NumericValue.ToString();
        }

        public void Reset()
        {
            ProcessVariation = null;
            ComboBoxProcessVariation.Dispatcher.Invoke(() => ComboBoxProcessVariation.SelectedItem = null);
        }
    }
}
