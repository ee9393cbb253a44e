/*
 * Exposes one check box as a report filter. Its state is stored as "1" or "0" in the filter data
 * and decides whether the filter text is applied at all.
 */
using System.ComponentModel;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter that is a switch: while checked the filter text is used as it is, unchecked
    /// it adds nothing.
    /// </summary>
    public partial class ReportCheckBoxFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // PropertyChanged fires on every assignment, even when the value is unchanged, so
                // bound controls follow SetData and Reset.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        public ReportCheckBoxFilterUserControl()
        {
        }

        public ReportCheckBoxFilterUserControl(string content, string toolTip)
        {
            InitializeComponent();
            // Bindings in the markup resolve against this control.
            this.DataContext = this;
            CheckBoxFilter.Content = content;
            if (!string.IsNullOrEmpty(toolTip))
                CheckBoxFilter.ToolTip = toolTip;
        }

        public string ModifyFilter(string input)
        {
            // A null input yields an empty string even while checked.
            return IsChecked && input != null ? input : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // Only the exact string "1" checks the box; null, "0" or anything else leaves it
            // unchecked.
            IsChecked = data.Data1 == "1";
        }

        public void GetData(ReportFilterData data)
        {
            data.Data1 = IsChecked ? "1" : "0";
        }

        public void Reset()
        {
            IsChecked = false;
        }
    }
}
