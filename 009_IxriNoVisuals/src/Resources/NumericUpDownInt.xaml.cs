/*
 * Presents a decimal-based inner numeric box as an integer up/down control. Its properties pass
 * through to that box and convert the box's bounds and value to int. Up/down commands, also fired
 * by the mouse wheel, change the value by a step and are disabled while read-only or at the
 * matching bound. Value changes from the inner box are raised again as int ValueChanged events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.Visuals.Resources
{
    public partial class NumericUpDownInt : System.Windows.Controls.UserControl
    {
        public event EventHandler<int> ValueChanged;

        public int MaxValue
        {
            get
            {
                return Convert.ToInt32(this.NumericTextBox.MaxValue);
            }
            set
            {
                this.NumericTextBox.MaxValue = value;
            }
        }

        public int MinValue
        {
            get
            {
                return Convert.ToInt32(this.NumericTextBox.MinValue);
            }
            set
            {
                this.NumericTextBox.MinValue = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.NumericTextBox.IsReadOnly;
            }
            set
            {
                this.NumericTextBox.IsReadOnly = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return this.NumericTextBox.TextBox.MaxLength;
            }
            set
            {
                this.NumericTextBox.TextBox.MaxLength = value;
            }
        }

        public int Value
        {
            get
            {
                return this.NumericTextBox.IntValue;
            }
            set
            {
                this.NumericTextBox.IntValue = value;
            }
        }

        public TextBox TextBox
        {
            get
            {
                return NumericTextBox.TextBox;
            }
        }

        public NumericUpDownInt()
        {
            InitializeComponent();

            // Zero decimals makes the inner box hold whole numbers, matching the int view that the
            // getters give.
            this.NumericTextBox.Decimals = 0;

            // The bounds default to the full int range, so Convert.ToInt32 in the bound getters
            // always fits.
            this.MaxValue = int.MaxValue;
            this.MinValue = int.MinValue;
            this.CommandBindings.Add(new CommandBinding(Commands.ValueUp, ValueUp_Executed, ValueUp_CanExecute));
            this.CommandBindings.Add(new CommandBinding(Commands.ValueDown, ValueDown_Executed, ValueDown_CanExecute));

            this.MouseWheel += NumericUpDownInt_MouseWheel;
        }

        private void NumericUpDownInt_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive delta means the wheel rolled away from the user, which steps up. A zero
            // delta changes nothing but is still marked handled.
            if (e.Delta > 0)
            {
                Commands.ValueUp.Execute(null, this);
            }
            else if (e.Delta < 0)
            {
                Commands.ValueDown.Execute(null, this);
            }

            // Marking the event handled stops an enclosing scroll container from also scrolling on
            // the same wheel turn.
            e.Handled = true;
        }

        // CanExecuteRoutedEventHandler
        private void ValueUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Up is offered only below MaxValue, so at 100 with a max of 100 it is disabled.
            e.CanExecute = !IsReadOnly && this.Value < this.MaxValue;
        }

        // ExecutedRoutedEventHandler
        private void ValueUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only a boxed int parameter sets the step. A string such as "5" or a null parameter
            // falls back to 1.
            int step = (e.Parameter as int?) ?? 1;
            this.Value += step;
        }
        // CanExecuteRoutedEventHandler
        private void ValueDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && this.Value > this.MinValue;
        }

        // ExecutedRoutedEventHandler
        private void ValueDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int step = (e.Parameter as int?) ?? 1;
            this.Value -= step;
        }

        private void NumericTextBox_ValueChanged(object sender, RoutedEventArgs<decimal> e)
        {
            try
            {
                // Convert.ToInt32 rounds a decimal to the nearest even (2.5 gives 2) and throws
                // outside the int range. In that case the catch logs the error and no event is
                // raised.
                ValueChanged?.Invoke(this, Convert.ToInt32(e.Value));             
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
