/*
 * Holds one date for a report and formats it as a day into filter text. Date starts at today and
 * raises PropertyChanged, so the bound date picker follows SetData and Reset. The constructor can
 * narrow the picker's displayed range to the given bounds. ModifyFilter, SetData and GetData all
 * use the same invariant "yyyy-MM-dd" form, so stored values and formatted values agree.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter for one day (a key date); {0} of the filter text receives it as
    /// "yyyy-MM-dd". The picker offers only days between minValue and maxValue when given.
    /// </summary>
    public partial class ReportSingleDateFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nullable because the picker can be emptied, which makes ModifyFilter return an empty
        /// string.
        /// </summary>
        private DateTime? _date = DateTime.Today;

        public DateTime? Date
        {
            get { return _date; }
            set
            {
                _date = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Date"));
            }
        }

        public ReportSingleDateFilterUserControl()
        {
        }

        public ReportSingleDateFilterUserControl(DataCollection dataCollection, DateTime? minValue = null, DateTime? maxValue = null)
        {
            InitializeComponent();
            this.DataContext = this;
            // A null bound leaves that side open. The bounds limit only the picker; SetData and
            // ModifyFilter do not check them, so a restored date outside them is still used.
            DatePickerDate.DisplayDateStart = minValue;
            DatePickerDate.DisplayDateEnd = maxValue;
            TextLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormDate");
        }

        /// <summary>
        /// Without a date the result is an empty string.
        /// </summary>
        public string ModifyFilter(string input)
        {
            if (input == null || Date == null) return string.Empty;
            // Only the day goes into the text, with no time part.
            return string.Format(input, Date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        public void SetData(ReportFilterData data)
        {
            // A missing or malformed Data1 leaves the current date as it is.
            if (DateTime.TryParseExact(data.Data1, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                Date = date;
        }

        public void GetData(ReportFilterData data)
        {
            if (Date != null) data.Data1 = Date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public void Reset()
        {
            // Back to today rather than null, the same as the initial value.
            Date = DateTime.Today;
        }
    }
}
