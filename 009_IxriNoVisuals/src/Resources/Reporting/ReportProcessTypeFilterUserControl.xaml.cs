/*
 * A report filter control for choosing one process type, offering either the current user's
 * allowed types or a list the caller passes in. Both constructors share Initialize for the combo
 * box, data context and label. The type's numeric value is what the filter text and
 * ReportFilterData.Data1 hold; SetData converts it back, and Reset clears the property and
 * selection.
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
    public partial class ReportProcessTypeFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        #region member variables

        private DataCollection _dataCollection;

        #endregion

        public ReportProcessTypeFilterUserControl()
        {
        }

        public ReportProcessTypeFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            // The choice is limited to the process types the current user has rights to.
            Initialize(dataCollection, dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes());
        }
        
        /// <summary>
        /// Lets the caller choose which process types are offered, in place of the user's rights.
        /// </summary>
        public ReportProcessTypeFilterUserControl(DataCollection dataCollection, List<ProcessType> allowedProcessTypes)
        {
            InitializeComponent();
            Initialize(dataCollection, allowedProcessTypes);
        }

        private void Initialize(DataCollection dataCollection, List<ProcessType> allowedProcessTypes)
        {
            this._dataCollection = dataCollection;
            DataContext = this;
            ComboBoxProcessType.ItemsSource = allowedProcessTypes;
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormProcessType");
        }

        public ProcessType ProcessType { get; set; }

        public string ModifyFilter(string input)
        {
            // Undefined is treated like no choice, so both give an empty fragment; otherwise the
            // numeric value fills {0}.
            return ProcessType != null && ProcessType != ProcessType.Undefined ? string.Format(input, ProcessType.NumericValue) : string.Empty;
        }
        
        public void SetData(ReportFilterData data)
        {
            // An empty Data1 clears the selection; otherwise it is turned into an int and mapped
            // back to its process type.
            if (!string.IsNullOrEmpty(data.Data1))
                ComboBoxProcessType.Dispatcher.Invoke(() => ComboBoxProcessType.SelectedItem = ProcessType.GetObject(data.Data1.ToInt()));
            else
                ComboBoxProcessType.Dispatcher.Invoke(() => ComboBoxProcessType.SelectedItem = null);
        }

        public void GetData(ReportFilterData data)
        {
            // Stored as a string so SetData can parse it back; Undefined is stored too, although
            // ModifyFilter ignores it.
            if (ProcessType != null) data.Data1 = ProcessType.NumericValue.ToString();
        }

        public void Reset()
        {
            ProcessType = null;
            // The combo box is cleared on its own thread.
            ComboBoxProcessType.Dispatcher.Invoke(() => ComboBoxProcessType.SelectedItem = null);
        }
    }
}
