using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using System;
using System.Windows.Controls;
using System.Windows.Markup;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// A date picker and a time picker for one point in time; without a date it holds no value.
    /// </summary>
    public partial class DateTimePicker : UserControl
    {
        /// <summary>
        /// Raised when the date or the time is changed.
        /// </summary>
        public event EventHandler DateTimeChanged;

        public DateTimePicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null clears the date and sets the time to 00:00.
        /// </summary>
        public void SetDateTime(DateTime? dateTime)
        {
            DatePicker.SelectedDate = dateTime?.Date;
            TimePicker.SetTime(dateTime);
        }

        /// <summary>
        /// Changes the date and keeps the time.
        /// </summary>
        public void SetDate(DateTime? date)
        {
            DatePicker.SelectedDate = date?.Date;
        }

        /// <summary>
        /// Changes the time (hours and minutes) and keeps the date.
        /// </summary>
        public void SetTime(DateTime? time)
        {
            TimePicker.SetTime(time);
        }

        /// <summary>
        /// The selected date plus the selected time, or null while no date is selected.
        /// </summary>
        public DateTime? GetDateTime()
        {
            if (!DatePicker.SelectedDate.HasValue)
                return null;
            return DatePicker.SelectedDate.Value.Date + TimePicker.GetTime();
        }

        /// <summary>
        /// Shows the date in the configured language and date format.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            var culture = CultureControls.GetInitializedCulture(dataCollection.Configuration);
            DatePicker.Language = XmlLanguage.GetLanguage(culture.IetfLanguageTag);
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            DateTimeChanged?.Invoke(this, EventArgs.Empty);
        }

        private void TimePicker_TimeChanged(object sender, EventArgs e)
        {
            DateTimeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
