using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.KpiReporting;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter for a range of whole months, as the KPI reports count them: {0} of the
    /// filter text receives the first day of the start month and {1} the last second of the end
    /// month, both as "yyyy-MM-dd HH:mm:ss". DateModeInvoiceDate tells whether turnover is dated
    /// by the invoice (rather than the delivery note).
    /// </summary>
    public partial class ReportDateMinMaxFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private DateTime? _start = new DateTime(DateTime.Today.Year, 1, 1);
        private DateTime? _end = DateTime.Today;

        public DateTime? Start
        {
            get { return _start; }
            set
            {
                _start = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Start"));
            }
        }

        public DateTime? End
        {
            get { return _end; }
            set
            {
                _end = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("End"));
            }
        }

        public bool DateModeInvoiceDate { get; set; }

        public ReportDateMinMaxFilterUserControl()
        {
        }

        public ReportDateMinMaxFilterUserControl(DataCollection dataCollection, bool dateModeInvoiceDate)
        {
            InitializeComponent();
            this.DataContext = this;
            DateModeInvoiceDate = dateModeInvoiceDate;
            LabelStart.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormFrom");
            LabelEnd.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormTo");
        }

        /// <summary>
        /// Without both dates the result is an empty string.
        /// </summary>
        public string ModifyFilter(string input)
        {
            if (input == null || Start == null || End == null) return string.Empty;
            KpiReportingBaseController.GetMinMaxSelectDates(Start.Value, End.Value, out DateTime minDate, out DateTime maxDate);
            return string.Format(input, minDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), maxDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        public void SetData(ReportFilterData data)
        {
            if (DateTime.TryParseExact(data.Data1, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start))
                Start = start;
            if (DateTime.TryParseExact(data.Data2, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end))
                End = end;
        }

        public void GetData(ReportFilterData data)
        {
            if (Start != null) data.Data1 = Start.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (End != null) data.Data2 = End.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public void Reset()
        {
            Start = new DateTime(DateTime.Today.Year, 1, 1);
            End = DateTime.Today;
        }
    }
}
