/*
 * A spin box that keeps a number typed in txtNum between MinValue and MaxValue, in either
 * whole-number or five-decimal mode. Typing, the up and down buttons and the mouse wheel all lead
 * to GetValue. GetValue parses the text into the shared _numValue and _floatValue fields, clamps
 * it to the range and, when asked, rewrites the text. The text box handlers are attached only once
 * the control is Loaded and are removed on Unloaded, so text set earlier is parsed only when a
 * getter or a later event reads it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : UserControl, IReadOnlyUserControl
    {
        /// <summary>
        /// Switching modes swaps the validation on txtNum, decimal with five places when true and
        /// whole numbers when false, and decides whether GetValue parses the text as float or int.
        /// </summary>
        public bool EnableFloat
        {
            get => _enableFloat; set
            {
                _enableFloat = value;
                if (_enableFloat)
                {
                    ValidationController.DisableTextBoxValidationNumeric(txtNum);
                    ValidationController.EnableTextBoxValidationDecimalN5(txtNum);
                }
                else
                {
                    ValidationController.DisableTextBoxValidationDecimalN5(txtNum);
                    ValidationController.EnableTextBoxValidationNumeric(txtNum);
                }
            }
        }


        public TextBox TextBoxValue
        {
            get => txtNum; set => txtNum = value;
        }

        public int MaxLength
        {
            get { return txtNum.MaxLength; }
            set { txtNum.MaxLength = value; }
        }
        public int NumValue
        {
            // Running the text handler first parses the current text, so the result reflects
            // typing even before the handlers are attached; the handler does not use the null
            // arguments.
            get { txtNum_TextChanged(null, null); return _numValue; }
            // Once the control is loaded, setting Text fires TextChanged, which parses the text
            // back and clamps anything above MaxValue.
            set { _numValue = value; txtNum.Text = value.ToString(); }
        }

        public float FloatValue
        {
            get { txtNum_TextChanged(null, null); return _floatValue; }
            set { _floatValue = value; txtNum.Text = value.ToString(); }
        }

        public decimal MaxValue { get => _maxValue; set => _maxValue = value; }
        public decimal MinValue { get => _minValue; set => _minValue = value; }

        /// <summary>
        /// _numValue and _floatValue are both written on every successful parse, whatever the mode.
        /// _currenText is the last text GetFloatValue wrote, restored when the text does not parse.
        /// </summary>
        private int _numValue = 1;
        private decimal _maxValue = 1000;
        private decimal _minValue;
        private float _floatValue = 1;
        private string _currenText = string.Empty;
        private bool _enableFloat = false;


        public NumericUpDown()
        {
            InitializeComponent();
            // Going through the setter installs whole-number validation on txtNum; assigning the
            // field alone would install none.
            EnableFloat = false;
            txtNum.Text = _numValue.ToString();

            this.Loaded += NumericUpDown_Loaded;
            this.Unloaded += NumericUpDown_Unloaded;

        }


        private void NumericUpDown_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Subscribing here pairs each Loaded with a removal on Unloaded, so a control that
                // is loaded again does not get the handlers twice.
                txtNum.LostFocus += txtNum_LostFocus;
                txtNum.TextChanged += txtNum_TextChanged;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The finalizer repeats the Unloaded removal and logs any exception instead of letting it
        /// escape.
        /// </summary>
        ~NumericUpDown()
        {
            try
            {
                txtNum.LostFocus -= txtNum_LostFocus;
                txtNum.TextChanged -= txtNum_TextChanged;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericUpDown_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txtNum.LostFocus -= txtNum_LostFocus;
                txtNum.TextChanged -= txtNum_TextChanged;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private bool _isReadOnly;
        /// <summary>
        /// Read-only also disables both buttons; the click and wheel handlers check _isReadOnly as
        /// well.
        /// </summary>
        public bool IsReadOnly { get { return _isReadOnly; } set { txtNum.IsReadOnly = value; cmdDown.IsEnabled = !value; cmdUp.IsEnabled = !value; _isReadOnly = value; } }

        private void cmdUp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEnabled)
                {
                    if (!_isReadOnly)
                    {
                        // NumValue re-parses the text, so the test uses what is typed now. At or
                        // above MaxValue the step is skipped, but GetValue still runs.
                        if (NumValue < _maxValue)
                        {
                            if (EnableFloat)
                                FloatValue = FloatValue + 1;
                            else
                                NumValue = NumValue + 1;
                        }

                        // GetValue(true) clamps the new value, and in float mode it rewrites the
                        // text in N5 form.
                        GetValue(true);

                        // Focus returns to the text box only if the button had taken it, so typing
                        // can continue.
                        if (cmdUp.IsFocused)
                        {
                            txtNum.Focus();
                        }
                    }

                }

            }
            catch (Exception ex)
            {

                ex.Log();
            }


        }

        private void cmdDown_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEnabled)
                {
                    if (!_isReadOnly)
                    {
                        if (NumValue > _minValue)
                        {
                            // The step goes through NumValue, whose setter writes the integer as
                            // text.
                            NumValue = NumValue - 1;
                        }

                        GetValue(true);
                        if (cmdDown.IsFocused)
                        {
                            txtNum.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                ex.Log();
            }


        }
        private void txtNum_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                GetValue(true);
                // Text below MinValue is clamped here rather than while typing, so a partial entry
                // such as 1 on the way to 15, with a minimum of 10, stands until focus leaves. An
                // inverted range skips the clamp.
                if (MaxValue >= MinValue && MinValue > txtNum.Text.ToDecimal())
                    NumValue = (int) MinValue;
                // Puts the caret after the last character when the text has been replaced.
                txtNum.Select(txtNum.Text.Length, 0);
            }
            catch (Exception ex)
            {
                ex.Log();
            }


        }
        /// <summary>
        /// This runs on every keystroke and also from the NumValue and FloatValue getters. It
        /// updates the stored numbers without rewriting the text, then clamps text above the
        /// maximum. Text below the minimum is clamped when focus leaves the text box.
        /// </summary>
        private void txtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Passing false updates only the stored numbers; rewriting the text here would
                // fire this handler again from inside itself.
                GetValue(false);
                txtNum.Select(txtNum.Text.Length, 0);
                if(MaxValue >= MinValue)
                {
                    // Setting NumValue rewrites the text and runs this handler again; the clamped
                    // text is no longer above MaxValue, so that second run stops.
                    if (MaxValue < txtNum.Text.ToDecimal())
                        NumValue = (int) MaxValue;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// With setText false, only _numValue and _floatValue are refreshed. With true, the text is
        /// also rewritten, or restored from _currenText when it does not parse.
        /// </summary>
        private void GetValue(bool setText)
        {
            if (EnableFloat)
                GetFloatValue(setText);
            else
                GetIntValue(setText);
        }
        private void GetFloatValue(bool setText)
        {
            float rv = 0;
            if (float.TryParse(txtNum.Text, out rv))
            {
                // The postfix steps compare the parsed value with the minimum and the value minus
                // one with the maximum, leaving rv at the parsed value when neither test holds.
                // With MinValue 0 and MaxValue 1000, 0 or less is stored as 0, 1001 is stored as
                // 1000, and 1000.5 gives 999.5 and is stored unchanged.
                if (rv-- <= (float)_minValue || rv++ >= (float)_maxValue)
                {
                    // The inner tests continue from where the outer steps left rv, so each branch
                    // matches the outer test that held.
                    if (rv-- <= (float)_minValue)
                    {
                        _numValue = (int) _minValue;
                        _floatValue = (float)_minValue;
                    }
                    else if (rv++ >= (float)_maxValue)
                    {
                        _numValue = (int)_maxValue;
                        _floatValue = (float)_maxValue;
                    }
                }
                else
                {
                    _numValue = (int)rv;
                    _floatValue = rv;
                }
                if (setText)
                {
                    // This is reached only in float mode, so N5 applies: five decimals with the
                    // culture's group separators, so 1234.5 becomes 1,234.50000 under en-US.
                    txtNum.Text = EnableFloat ? _floatValue.ToString("N5") : _floatValue.ToString("N0");
                    _currenText =  EnableFloat ? _floatValue.ToString("N5") : _floatValue.ToString("N0");
                }
            }
            else
            {
                // Text that does not parse is replaced by the last text written here, which is
                // empty until the first rewrite.
                if (setText)
                    txtNum.Text = _currenText;
            }
        }
        private void GetIntValue(bool setText)
        {
            // Forcing setText to false means integer mode only updates the stored numbers and
            // never writes txtNum.Text or _currenText.
            setText = false;
            int rv = 0;
            if (int.TryParse(txtNum.Text, out rv))
            {
                // These are the same postfix tests as in GetFloatValue; for integers the upper
                // test amounts to rv > MaxValue, so 1001 with a maximum of 1000 stores 1000.
                if (rv-- <= _minValue || rv++ >= _maxValue)
                {
                    if (rv-- <= _minValue)
                    {
                        _numValue = (int)_minValue; ;
                        _floatValue = (float) _minValue;
                    }
                    else if (rv++ >= _maxValue)
                    {
                        _numValue = (int) _maxValue;
                        _floatValue = (float) _maxValue;
                    }
                }
                else
                {
                    _numValue = rv;
                    _floatValue = rv;
                }
                if (setText)
                {
                    txtNum.Text = EnableFloat ? _floatValue.ToString("N5") : _floatValue.ToString("N0");
                    _currenText = EnableFloat ? _floatValue.ToString("N5") : _floatValue.ToString("N0");
                }
            }
            else
            {
                if (setText)
                    txtNum.Text = _currenText;
            }
        }

        private void cmdUp_MouseWheel_1(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (IsEnabled)
                {
                    if (!_isReadOnly)
                    {
                        // A positive Delta, a turn away from the user, steps up; zero or a
                        // negative Delta steps down.
                        if (e.Delta > 0)
                            cmdUp_Click(null, null);
                        else
                            cmdDown_Click(null, null);
                    }
                }

                // Marking the event handled in every case stops it bubbling to a parent, so an
                // enclosing view does not also scroll.
                e.Handled = true;
            }
            catch (Exception ex)
            {

                ex.Log();
            }

        }
    }
}
