/*
 * Edits a time-of-day property as an hour and a minute picked from two combo boxes. The
 * constructor fills the boxes before AugmentForm can run, so the stored value can be matched
 * against existing entries. GetParameterValue builds a TimeSpan from the two selections and
 * marshals it to a string, and Validate and Save both use it. Seconds are always zero in what this
 * control writes.
 */
namespace IxriNo.Visuals.Resources.STM
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using DataWarehouse.Controller;
    using DataWarehouse.Models.STM.DynamicConfiguration;
    using Controller;
    using DataWarehouse;
    using Models;

    /// <summary>
    /// Interaction logic for TimeSpanPropertyUserControl.xaml
    /// </summary>
    public partial class TimeSpanPropertyUserControl : UserControl, IStorableHandlerUserControl<Context>
    {
        private Context _storable;

        public TimeSpanPropertyUserControl()
        {
            InitializeComponent();
            FillComboBoxes();
        }

        /// <summary>
        /// Items are two-digit strings, "00".."23" and "00".."59", and AugmentForm selects entries
        /// by that same formatting; the start value is 00:15.
        /// </summary>
        private void FillComboBoxes()
        {
            List<string> hours = new List<string>();
            for (int i = 0; i < 24; i++)
            {
                hours.Add(i.ToString("00"));
            }
            ComboBoxHours.ItemsSource = hours;

            List<string> minutes = new List<string>();
            for (int i = 0; i < 60; i++)
            {
                minutes.Add(i.ToString("00"));
            }
            ComboBoxMinutes.ItemsSource = minutes;

            ComboBoxHours.SelectedIndex = 0;
            // Index 15 of the minutes list is "15".
            ComboBoxMinutes.SelectedIndex = 15;
        }

        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }

        public Context CurrentStorable => _storable;

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            ComboBoxHours.IsEnabled = !readOnly;
            ComboBoxMinutes.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }

        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }

        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;

            return Saved;
        }

        /// <summary>
        /// Both combo boxes always have a selection, since one is set at construction; for example
        /// "07" and "30" give 07:30:00 before marshalling.
        /// </summary>
        private string GetParameterValue()
        {
            TimeSpan time = new TimeSpan(((string)ComboBoxHours.SelectedItem).ToInt(), ((string)ComboBoxMinutes.SelectedItem).ToInt(), 0);
            return _storable.Marshaller.ToString(time);
        }

        public void AugmentForm(Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);

            // With no stored value the boxes keep 00:15. Only Hours and Minutes are read back, so
            // any days or seconds in the stored span are not shown.
            if (_storable.Parameter.Value != null)
            {
                TimeSpan time = (TimeSpan)storable.Marshaller.FromString(storable.Parameter.Value);
                ComboBoxHours.SelectedItem = time.Hours.ToString("00");
                ComboBoxMinutes.SelectedItem = time.Minutes.ToString("00");
            }
        }
    }
}
