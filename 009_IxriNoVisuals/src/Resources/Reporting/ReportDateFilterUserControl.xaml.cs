/*
 * Holds a date range for a report and writes it into filter text as timestamps covering whole
 * days. Start and End both start at today and raise PropertyChanged, so the bound pickers follow
 * changes made in code by SetData or Reset. Stored data keeps only the days, as "yyyy-MM-dd" in
 * Data1 and Data2. ModifyFilter widens them to full days only when it formats the text.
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
    /// Report filter for a date range; {0} of the filter text receives the first day at 00:00:00
    /// and {1} the last day at 23:59:59, both as "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public partial class ReportDateFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nullable because a picker can be emptied; a null date makes ModifyFilter return an empty
        /// string.
        /// </summary>
        private DateTime? _start = DateTime.Today;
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

        public ReportDateFilterUserControl()
        {
        }

        public ReportDateFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            // Lets the XAML bind the pickers to Start and End.
            this.DataContext = this;
            LabelStart.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormFrom");
            LabelEnd.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormTo");
        }

        /// <summary>
        /// Without both dates the result is an empty string.
        /// </summary>
        public string ModifyFilter(string input)
        {
            // A half-filled range produces no condition at all, never an open-ended one.
            if (input == null || Start == null || End == null) return string.Empty;
            // .Date drops any time part. The end moves to one second before the next midnight, so
            // a start day D and end day E become "D 00:00:00" and "E 23:59:59". The invariant
            // culture keeps this format under any user locale. The code does not check that Start
            // comes before End.
            return string.Format(input, Start.Value.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                End.Value.Date.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        public void SetData(ReportFilterData data)
        {
            // A missing or malformed string fails TryParseExact and leaves the current date
            // unchanged instead of clearing it.
            if (DateTime.TryParseExact(data.Data1, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start))
                Start = start;
            if (DateTime.TryParseExact(data.Data2, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end))
                End = end;
        }

        public void GetData(ReportFilterData data)
        {
            // Only the day is stored; a null date leaves the previous Data field untouched.
            if (Start != null) data.Data1 = Start.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (End != null) data.Data2 = End.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public void Reset()
        {
            // Resets to today rather than null, matching the initial field values.
            Start = DateTime.Today;
            End = DateTime.Today;
        }
    }
}
