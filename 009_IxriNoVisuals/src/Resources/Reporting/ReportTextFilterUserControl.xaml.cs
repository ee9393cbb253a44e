using System.ComponentModel;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter for a free text; {0} of the filter text receives the text as a quoted SQL
    /// literal's content (e.g. "x LIKE '%{0}%'").
    /// </summary>
    public partial class ReportTextFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _filterString = string.Empty;

        public string FilterString
        {
            get { return _filterString; }
            set
            {
                _filterString = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FilterString"));
            }
        }

        public ReportTextFilterUserControl()
        {
        }

        public ReportTextFilterUserControl(string labelTranslation)
        {
            InitializeComponent();
            this.DataContext = this;
            if (!string.IsNullOrEmpty(labelTranslation))
                TextLabel.Content = labelTranslation;
        }

        /// <summary>
        /// An empty text filters nothing and gives an empty string. Quotes and backslashes are
        /// escaped, because the text is placed inside a quoted literal.
        /// </summary>
        public string ModifyFilter(string input)
        {
            if (input == null || string.IsNullOrEmpty(FilterString)) return string.Empty;
            return string.Format(input, ExportFileController.EscapeSqlString(FilterString, true));
        }

        public void SetData(ReportFilterData data)
        {
            FilterString = data.Data1 ?? string.Empty;
        }

        public void GetData(ReportFilterData data)
        {
            data.Data1 = FilterString;
        }

        public void Reset()
        {
            FilterString = string.Empty;
        }
    }
}
