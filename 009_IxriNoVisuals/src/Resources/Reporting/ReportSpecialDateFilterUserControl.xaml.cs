/*
 * A report filter control for choosing a date range relative to today, such as today itself, from
 * a combo box. The chosen SpecialDate always produces filter text: its start and end, formatted as
 * timestamps, fill two placeholders. Only its numeric value is saved in ReportFilterData.Data1.
 * SpecialDate raises PropertyChanged so the combo box can follow changes made in code; Reset goes
 * back to Today.
 */
using System.ComponentModel;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportSpecialDateFilterUserControl : UserControl, IReportFilterModifier,  IReportFilterDataHolder, INotifyPropertyChanged
    {
        #region member variables

        private DataCollection _dataCollection;
        /// <summary>
        /// Backing field for SpecialDate; assigning it directly would skip the change notice.
        /// </summary>
        private SpecialDateRelativeToToday _specialDate;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public ReportSpecialDateFilterUserControl()
        {
        }

        public ReportSpecialDateFilterUserControl(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            ComboBoxSpecialDate.ItemsSource = SpecialDateRelativeToToday.GetSpecialDates();
            // Defaults to Today, so the filter has a range before the user picks one.
            SpecialDate = SpecialDateRelativeToToday.Today;
            TranslateControls();
        }

        public void TranslateControls()
        {
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormSpecialDate");
        }

        public SpecialDateRelativeToToday SpecialDate
        {
            get => _specialDate;
            set
            {
                _specialDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SpecialDate"));
            }
        }

        public string ModifyFilter(string input)
        {
            // {0} gets the range start and {1} the end, each as year-month-day and 24-hour time;
            // unlike the other filters this never returns an empty string.
            return string.Format(input, SpecialDate.GetStart(null).ToString("yyyy-MM-dd HH:mm:ss"), SpecialDate.GetEnd(null).ToString("yyyy-MM-dd HH:mm:ss"));
        }

        public void SetData(ReportFilterData data)
        {
            // Sets the property instead of the combo box, so change notice, not the dispatcher,
            // carries the new value to the view.
            SpecialDate = SpecialDateRelativeToToday.GetSpecialDate(data.Data1.ToInt());
        }

        public void GetData(ReportFilterData data)
        {
            // "0" is written when no range is set.
            data.Data1 = SpecialDate != null  ? SpecialDate.NumericValue.ToString() : "0";
        }

        public void Reset()
        {
            SpecialDate = SpecialDateRelativeToToday.Today;
            // Also selects Today in the combo box on its thread, matching the property.
            ComboBoxSpecialDate.Dispatcher.Invoke(() => ComboBoxSpecialDate.SelectedItem = SpecialDate);
        }
    }
}
