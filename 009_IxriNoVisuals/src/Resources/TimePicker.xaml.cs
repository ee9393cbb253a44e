/*
 * Picks an hour and a minute with two combo boxes whose items are two-digit strings, "00"–"23" and
 * "00"–"59". Setting a time selects the matching strings, and the selection handlers parse them
 * back into Hour and Minute and raise TimeChanged, so GetTime reflects the current selections.
 * EnableTextInput makes both boxes editable and attaches numeric range validation.
 */
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for TimePicker.xaml
    /// </summary>
    public partial class TimePicker : UserControl
    {
        /// <summary>
        /// Defaults to false; every change runs EnableTextInputChanged.
        /// </summary>
        public static readonly DependencyProperty EnableTextInputProperty
            = DependencyProperty.Register("EnableTextInput", typeof(bool),
                typeof(TimePicker), new PropertyMetadata(false, EnableTextInputChanged));

        public static void EnableTextInputChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                TimePicker tp = (TimePicker)sender;
                if ((bool)e.NewValue)
                {
                    tp.ComboBoxHours.IsEditable = true;
                    tp.ComboBoxMinutes.IsEditable = true;
                    // Typed hours are validated against 0–23 and minutes against 0–59, with "00"
                    // as the format.
                    ValidationController.EnableComboBoxValidationPositiveNumeric(tp.ComboBoxHours, 0, 23, "00");
                    ValidationController.EnableComboBoxValidationPositiveNumeric(tp.ComboBoxMinutes, 0, 59, "00");
                }
                else
                {
                    tp.ComboBoxHours.IsEditable = false;
                    tp.ComboBoxMinutes.IsEditable = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public bool EnableTextInput
        {
            get { return (bool)GetValue(EnableTextInputProperty); }
            set { SetValue(EnableTextInputProperty, value); }
        }

        /// <summary>
        /// Raised once per box that changes, so SetTime changing both hour and minute raises it
        /// twice; the sender is the combo box.
        /// </summary>
        public event EventHandler TimeChanged;

        /// <summary>
        /// Written only by the selection handlers.
        /// </summary>
        public int Hour { get; private set; }
        public int Minute { get; private set; }

        public TimePicker()
        {
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {
            ComboBoxHours.ItemsSource = GetHours();
            ComboBoxMinutes.ItemsSource = GetMinutes();
            Reset();
        }

        public void Reset()
        {
            // The default time is 07:00.
            SetComboBoxValue(ComboBoxHours, 7);
            SetComboBoxValue(ComboBoxMinutes, 0);
        }

        public void SetTime(DateTime? dateTime)
        {
            if (dateTime.HasValue)
            {
                SetTime(dateTime.Value.Hour, dateTime.Value.Minute);
            }
            else
            {
                // A null date selects 00:00.
                SetComboBoxValue(ComboBoxHours, 0);
                SetComboBoxValue(ComboBoxMinutes, 0);
            }
        }

        public void SetTime(TimeSpan time)
        {
            // Only the Hours component is used, so a span of 1.02:30 sets 02:30.
            SetTime(time.Hours, time.Minutes);
        }

        public void SetTime(int hours, int minutes)
        {
            // A value outside the lists, such as 25, matches no item, and the selection silently
            // stays as it was.
            SetComboBoxValue(ComboBoxHours, hours);
            SetComboBoxValue(ComboBoxMinutes, minutes);
        }

        public TimeSpan GetTime()
        {
            // Seconds are always zero.
            return new TimeSpan(Hour, Minute, 0);
        }

        private void ComboBoxHours_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A null selection converts to 0, because Convert.ToInt32 returns 0 for a null
                // string.
                Hour = Convert.ToInt32((string)ComboBoxHours.SelectedItem);
                TimeChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxMinutes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Minute = Convert.ToInt32((string)ComboBoxMinutes.SelectedItem);
                TimeChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SetComboBoxValue(ComboBox comboBox, int value)
        {
            // Items are strings, so the value is formatted the same way: 7 becomes "07".
            if (comboBox != null && comboBox.ItemsSource != null && comboBox.Items.Contains(value.ToString("00")))
            {
                comboBox.SelectedItem = value.ToString("00");
            }
        }

        private List<string> GetHours()
        {
            List<string> hours = new List<string>();

            for (int i = 0; i < 24; i++)
            {
                hours.Add(i.ToString("00"));
            }

            return hours;
        }

        private List<string> GetMinutes()
        {
            List<string> minutes = new List<string>();

            for (int i = 0; i < 60; i++)
            {
                minutes.Add(i.ToString("00"));
            }

            return minutes;
        }
    }
}
