/*
 * Presents a decimal spin control by forwarding the bounds, value, read-only flag and decimal
 * count to an inner numeric text box, which holds all of the state. Mouse-wheel turns become the
 * ValueUp and ValueDown routed commands. Their CanExecute handlers refuse a step when the control
 * is read-only or already at a bound. The inner box's value changes are re-raised as ValueChanged
 * unless PauseValueChangedEvent is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Resources
{
    public partial class NumericUpDownDecimal : UserControl
    {
        /// <summary>
        /// The callback runs only on a change, so while Decimals keeps its default of 5 the inner
        /// box keeps its own decimal count.
        /// </summary>
        public static readonly DependencyProperty DecimalsDependencyProperty = DependencyProperty.Register("Decimals", typeof(int), typeof(NumericUpDownDecimal), new PropertyMetadata(5, DecimalsProperty_Changed));

        public event EventHandler<decimal> ValueChanged;

        public decimal MaxValue { get => NumericTextBox.MaxValue; set { NumericTextBox.MaxValue = value; } }
        public decimal MinValue { get => NumericTextBox.MinValue; set { NumericTextBox.MinValue = value; } }

        public int Decimals
        {
            get => (int)GetValue(DecimalsDependencyProperty);
            set => SetValue(DecimalsDependencyProperty, value);
        }

        private static void DecimalsProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var numericUpDown = (NumericUpDownDecimal)sender;
            numericUpDown.NumericTextBox.Decimals = (int)e.NewValue;
        }


        public TextBox TextBox => NumericTextBox.TextBox;

        public decimal Value
        {
            get { return NumericTextBox.Value; }
            set { NumericTextBox.Value = value; }
        }

        public bool IsReadOnly
        {
            get => NumericTextBox.IsReadOnly;
            set => NumericTextBox.IsReadOnly = value;
        }


        public NumericUpDownDecimal()
        {
            InitializeComponent();

            // The handlers are bound on this control itself, so the commands that the wheel
            // handler executes against this control reach them.
            CommandBindings.Add(new CommandBinding(Commands.ValueUp, ValueUp_Executed, ValueUp_CanExecute));
            CommandBindings.Add(new CommandBinding(Commands.ValueDown, ValueDown_Executed, ValueDown_CanExecute));

            MouseWheel += NumericUpDownInt_MouseWheel;
        }

        /// <summary>
        /// A positive delta steps up, a negative one steps down and zero does nothing. The event is
        /// marked handled in every case, so the wheel does not bubble further.
        /// </summary>
        private void NumericUpDownInt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                Commands.ValueUp.Execute(null, this);
            }
            else if (e.Delta < 0)
            {
                Commands.ValueDown.Execute(null, this);
            }

            e.Handled = true;
        }

        private void ValueUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && Value < MaxValue;
        }

        /// <summary>
        /// A boxed int parameter sets the step size, and any other parameter or null gives 1. For
        /// example, parameter 5 on a value of 2.5 gives 7.5.
        /// </summary>
        private void ValueUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var arg = (e.Parameter as int?) ?? 1;

            Value += arg;
        }

        private void ValueDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && Value > MinValue;
        }

        private void ValueDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var arg = (e.Parameter as int?) ?? 1;

            Value -= arg;
        }

        /// <summary>
        /// While this is true, values still reach the inner box but subscribers get no
        /// ValueChanged.
        /// </summary>
        public bool PauseValueChangedEvent { get; set; } = false;

        /// <summary>
        /// Passes on the inner box as the sender with its new value. A subscriber's exception is
        /// logged here instead of propagating into the inner box.
        /// </summary>
        private void NumericTextBox_ValueChanged(object sender, DataWarehouse.Models.RoutedEventArgs<decimal> e)
        {
            try
            {
                if (!PauseValueChangedEvent)
                    ValueChanged?.Invoke(sender, e.Value);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
    }
}
