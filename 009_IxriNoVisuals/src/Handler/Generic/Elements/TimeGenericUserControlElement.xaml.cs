using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for TimeGenericUserControlElement.xaml
    /// </summary>
    public partial class TimeGenericUserControlElement : UserControl,IGenericUserControlElement<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeGenericUserControlElement"/> class.
        /// </summary>
        public TimeGenericUserControlElement()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Gets or sets the width of the label.
        /// </summary>
        /// <value>
        /// The width of the label.
        /// </value>
        public double LabelWidth { get; set; } = 140;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value 
        {
            get
            {
                var hour = 0;
                var minute = 0;

                // A selection that does not parse leaves hour or minute at 0, e.g. "07" and "30"
                // give 07:30 while an unparsable hour gives 00:30.
                if (ComboBox.SelectedItem != null) Int32.TryParse(ComboBox.SelectedItem.ToString(), out hour);
                if (ComboBox2.SelectedItem != null) Int32.TryParse(ComboBox2.SelectedItem.ToString(), out minute);

                // Only hour and minute carry meaning; the date part is a fixed constant so that
                // equal times compare equal.
                return new DateTime(2000, 08, 23, hour, minute, 00);
            }
            set
            {
                // Non-DateTime values, including null, leave the current selection unchanged.
                if (value is DateTime)
                {
                    var parseValue = (DateTime)value;
                    // The selection only lands if the items are two-digit strings such as "07";
                    // items of another type or format will not match.
                    ComboBox.SelectedItem = parseValue.Hour.ToString("00");
                    ComboBox2.SelectedItem = parseValue.Minute.ToString("00");
                }
            }
        }

        public object DefaultValue { get; set; }

        public string LabelText { get; set; }
        public string BindingPath { get; set; }

        public void AugmentForm(object target)
        {
            var value = target.GetPropertyByPath(BindingPath);
            // A null source value does not change the selection, so DefaultValue is applied
            // afterwards; if it is not a DateTime either, the previous selection stays.
            Value = value;

            if (value == null)
                Value = DefaultValue;
        }

        public void Refresh()
        {
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }

        public void Save(object target)
        {
            target.SetPropertyByPath(BindingPath, Value);
        }

        public bool Validate(ref string errorMessage)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the items source combo box1.
        /// </summary>
        /// <value>
        /// The items source combo box1.
        /// </value>
        public IEnumerable ItemsSourceComboBox1 { get => ComboBox.ItemsSource; set => ComboBox.ItemsSource = value; }
        /// <summary>
        /// Gets or sets the items source combo box2.
        /// </summary>
        /// <value>
        /// The items source combo box2.
        /// </value>
        public IEnumerable ItemsSourceComboBox2 { get => ComboBox2.ItemsSource; set => ComboBox2.ItemsSource = value; }
        
        public void SetComboBox1SelectionChanged(SelectionChangedEventHandler eventHandler)
        {
            ComboBox.SelectionChanged += eventHandler;
        }

        public void SetComboBox2SelectionChanged(SelectionChangedEventHandler eventHandler)
        {
            ComboBox2.SelectionChanged += eventHandler;
        }
    }
}
