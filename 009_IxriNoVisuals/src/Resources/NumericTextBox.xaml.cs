/*
 * Code-behind for a text box that edits a single decimal Value limited by MinValue, MaxValue and
 * Decimals. CoerceValue clamps the value into the range and rounds it. Changing either bound
 * re-runs that coercion. Changing Decimals rebinds the inner TextBoxValue's text to Value with a
 * matching display format. Key and paste handlers reject characters outside the allowed set, and
 * Return or losing focus pushes the typed text into Value and then rewrites the text from the
 * coerced result. A bubbling ValueChanged event is raised only when the value actually differs.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;

using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für NumericTextBox.xaml.
    /// </summary>
    public partial class NumericTextBox : UserControl
    {
        /// <summary>
        /// Bubbling event carrying the new and old decimal; raised from ValueProperty_Changed.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble,
            typeof(GenericRoutedEventHandler<decimal>), typeof(NumericTextBox));

        // -------------------------------------------------------------
        // DependencyProperty Implementations
        // -------------------------------------------------------------

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue",
            typeof(decimal), typeof(NumericTextBox), new PropertyMetadata(decimal.MaxValue, MaxValueProperty_Changed));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue",
            typeof(decimal), typeof(NumericTextBox), new PropertyMetadata(decimal.MinValue, MinValueProperty_Changed));

        /// <summary>
        /// Registered as a nullable int with a default of 5, while the Decimals wrapper and
        /// CoerceValue read it as int.
        /// </summary>
        public static readonly DependencyProperty DecimalsProperty = DependencyProperty.Register("Decimals",
            typeof(int?), typeof(NumericTextBox), new PropertyMetadata(5, DecimalsProperty_Changed));

        /// <summary>
        /// Defaults to zero, binds two-way by default, prohibits animation and updates its binding
        /// source on every change; every assigned value goes through CoerceValue before it is
        /// stored.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof(decimal), typeof(NumericTextBox),
            new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                ValueProperty_Changed, CoerceValue, true, UpdateSourceTrigger.PropertyChanged));

        // -------------------------------------------------------------
        // Events
        // -------------------------------------------------------------

        public event GenericRoutedEventHandler<decimal> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        // -------------------------------------------------------------
        // Properties
        // -------------------------------------------------------------
        #region properties

        public decimal MaxValue
        {
            get => (decimal)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        /// <summary>
        /// Re-runs CoerceValue on Value so the current value is pulled back inside the new maximum;
        /// failures are logged, not thrown.
        /// </summary>
        private static void MaxValueProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                d.CoerceValue(ValueProperty);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public decimal MinValue
        {
            get => (decimal)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        private static void MinValueProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                d.CoerceValue(ValueProperty);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public int Decimals
        {
            get => (int)GetValue(DecimalsProperty);
            set => SetValue(DecimalsProperty, value);
        }

        /// <summary>
        /// Builds a format with two fixed and the rest optional fraction digits, e.g. 3 gives
        /// "0.00#" and 1 gives "0.#", and rebinds the inner text box to the ancestor
        /// NumericTextBox's Value with it.
        /// </summary>
        private static void DecimalsProperty_Changed(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var decimals = (int)e.NewValue;

            var sb = new StringBuilder("0.");
            if (decimals >= 2)
            {
                sb.Append("00");
                decimals -= 2;
            }

            for (var i = 0; i < decimals; ++i)
                sb.Append("#");

            ((NumericTextBox)sender).TextBoxValue.SetBinding(TextBox.TextProperty, new Binding("Value")
            {
                StringFormat = sb.ToString(),
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(NumericTextBox), 1)
            });
        }

        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Convert.ToInt32 rounds a decimal half to even, so 2.5 reads as 2 and 3.5 as 4, and
        /// throws outside the int range; the setter widens to decimal and goes through coercion.
        /// </summary>
        public int IntValue
        {
            get => Convert.ToInt32(Value);
            set => Value = value;
        }

        /// <summary>
        /// Clamps first and rounds second: with MinValue 0, MaxValue 10 and Decimals 2, 12.345
        /// becomes 10 and 3.14159 becomes 3.14.
        /// </summary>
        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            try
            {
                var max = (decimal)d.GetValue(MaxValueProperty);
                var min = (decimal)d.GetValue(MinValueProperty);

                if ((decimal)baseValue > max)
                    baseValue = max;
                else if ((decimal)baseValue < min)
                    baseValue = min;

                // Math.Round with a digit count uses half-to-even, so 2.125 at two decimals
                // becomes 2.12.
                baseValue = Math.Round((decimal)baseValue, (int)d.GetValue(DecimalsProperty));
            }
            catch (Exception e)
            {
                e.Log();
            }

            // If reading a property or a cast throws, the exception is logged and the value is
            // returned as far as it got, possibly unclamped or unrounded.
            return baseValue;
        }

        private static void ValueProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (!(d is NumericTextBox numTB)) return;
                // Pushes the coerced value back to whatever Value is bound to, so the source also
                // gets the clamped or rounded number.
                numTB.GetBindingExpression(ValueProperty)?.UpdateSource();
                // The event is skipped when old and new are equal.
                if ((decimal)e.NewValue != (decimal)e.OldValue)
                    numTB.RaiseEvent(new RoutedEventArgs<decimal>(ValueChangedEvent,
                        (decimal)e.NewValue, (decimal)e.OldValue));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public TextBox TextBox => TextBoxValue;

        public bool IsReadOnly
        {
            get => TextBoxValue.IsReadOnly;
            set => TextBoxValue.IsReadOnly = value;
        }

        #endregion

        // -------------------------------------------------------------
        // Public Methods
        // -------------------------------------------------------------

        public NumericTextBox()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only single characters are checked against the allowed set; a hit marks the input
        /// handled so the character is dropped, and the order of signs and separators is not
        /// checked.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (Decimals > 0)
                e.Handled = Regex.IsMatch(e.Text, "[^-.,0-9]"); // only allow ',' , '.' and '-'
            else
                e.Handled = Regex.IsMatch(e.Text, "[^-0-9]"); // only allow '-'
        }

        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pastes that carry no string are cancelled outright.
            if (!e.DataObject.GetDataPresent(typeof(string)))
            {
                e.CancelCommand();
                return;
            }

            var txt = (string)e.DataObject.GetData(typeof(string));

            // A pasted string is either accepted whole or rejected whole; one disallowed character
            // cancels the entire paste.
            if (Decimals > 0)
            {
                if (Regex.IsMatch(txt, "[^-.,0-9]"))
                    e.CancelCommand();
            }
            else
            {
                if (Regex.IsMatch(txt, "[^-0-9]"))
                    e.CancelCommand();
            }
        }

        /// <summary>
        /// Up and Down run the ValueUp and ValueDown commands with this control as target.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
                Commands.ValueUp.Execute(null, this);
            if (e.Key == Key.Down)
                Commands.ValueDown.Execute(null, this);
            // UpdateSource parses the text into Value, where it is clamped and rounded;
            // UpdateTarget then rewrites the text from the coerced value in the current format.
            if (e.Key == Key.Return)
            {
                (sender as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                (sender as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
            }
        }

        /// <summary>
        /// Same source-then-target refresh as Return, so leaving the box always shows the coerced
        /// value.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            (sender as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
        }
    }
}
