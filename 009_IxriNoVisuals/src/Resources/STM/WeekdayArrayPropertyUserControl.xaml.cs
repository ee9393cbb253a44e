/*
 * Edits a set of weekdays with seven check boxes and stores it as a marshalled array of day
 * numbers. The constructor translates the seven day labels, and AugmentForm later ticks each box
 * whose day number is in the stored array. GetParameterValue turns the ticked boxes back into the
 * array, and Validate and Save share it. Numbers follow DayOfWeek, where Sunday is 0 and Saturday
 * is 6.
 */
namespace IxriNo.Visuals.Resources.STM
{
    using System;
    using System.Linq;
    using System.Windows.Controls;
    using DataWarehouse.Controller;
    using DataWarehouse.Models.STM.DynamicConfiguration;
    using Controller;
    using DataWarehouse;
    using Models;

    /// <summary>
    /// Interaction logic for WeekdayArrayPropertyUserControl.xaml
    /// </summary>
    public partial class WeekdayArrayPropertyUserControl : UserControl, IStorableHandlerUserControl<Context>
    {
        /// <summary>
        /// Set only by AugmentForm, so Validate and Save need it to have run first.
        /// </summary>
        private Context _storable;
        public WeekdayArrayPropertyUserControl()
        {
            InitializeComponent();
            TranslateControls();
        }

        /// <summary>
        /// Label captions come from fixed resource codes, so they are translated once here, unlike
        /// the property label in the other controls.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelMonday, "FormMonday");
            controlTranslator.TranslateLabel(LabelTuesday, "FormTuesday");
            controlTranslator.TranslateLabel(LabelWednesday, "FormWednesday");
            controlTranslator.TranslateLabel(LabelThursday, "FormThursday");
            controlTranslator.TranslateLabel(LabelFriday, "FormFriday");
            controlTranslator.TranslateLabel(LabelSaturday, "FormSaturday");
            controlTranslator.TranslateLabel(LabelSunday, "FormSunday");
        }

        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }

        public Context CurrentStorable => _storable;

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            CheckBoxMonday.IsEnabled = !readOnly;
            CheckBoxTuesday.IsEnabled = !readOnly;
            CheckBoxWednesday.IsEnabled = !readOnly; ;
            CheckBoxThursday.IsEnabled = !readOnly; ;
            CheckBoxFriday.IsEnabled = !readOnly; ;
            CheckBoxSaturday.IsEnabled = !readOnly; ;
            CheckBoxSunday.IsEnabled = !readOnly; ;
            IsReadOnly = readOnly;
        }

        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }


        /// <summary>
        /// Validation is left to the caller; Saved is set true on every call.
        /// </summary>
        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }

        /// <summary>
        /// Days are added in DayOfWeek order, whatever order the boxes are shown in, so Monday and
        /// Friday ticked give [1, 5]. A null IsChecked counts as unticked, and with no box ticked
        /// an empty array is marshalled.
        /// </summary>
        private string GetParameterValue()
        {
            var days = new System.Collections.Generic.List<int>();
            if (CheckBoxSunday.IsChecked.GetValueOrDefault()) days.Add((int)DayOfWeek.Sunday);
            if (CheckBoxMonday.IsChecked.GetValueOrDefault()) days.Add((int)DayOfWeek.Monday);
            if (CheckBoxTuesday.IsChecked.GetValueOrDefault()) days.Add((int)DayOfWeek.Tuesday);
            if (CheckBoxWednesday.IsChecked.GetValueOrDefault()) days.Add((int)DayOfWeek.Wednesday);
            if (CheckBoxThursday.IsChecked.GetValueOrDefault()) days.Add((int)DayOfWeek.Thursday);
            if (CheckBoxFriday.IsChecked.GetValueOrDefault()) days.Add((int)DayOfWeek.Friday);
            if (CheckBoxSaturday.IsChecked.GetValueOrDefault()) days.Add((int)DayOfWeek.Saturday);
            return _storable.Marshaller.ToString(days.ToArray());
        }

        public void AugmentForm(Context storable)
        {
            _storable = storable;

            // With no stored value every box keeps its initial state. Otherwise each box is set
            // from membership alone, so repeated or out-of-range numbers in the array change
            // nothing.
            if (_storable.Parameter.Value != null)
            {
                int[] days = (int[])storable.Marshaller.FromString(storable.Parameter.Value);

                CheckBoxSunday.IsChecked = days.Contains((int)DayOfWeek.Sunday);
                CheckBoxMonday.IsChecked = days.Contains((int)DayOfWeek.Monday);
                CheckBoxTuesday.IsChecked = days.Contains((int)DayOfWeek.Tuesday);
                CheckBoxWednesday.IsChecked = days.Contains((int)DayOfWeek.Wednesday);
                CheckBoxThursday.IsChecked = days.Contains((int)DayOfWeek.Thursday);
                CheckBoxFriday.IsChecked = days.Contains((int)DayOfWeek.Friday);
                CheckBoxSaturday.IsChecked = days.Contains((int)DayOfWeek.Saturday);
            }
        }
    }
}
