/*
 * Provides a serial entry box, an optional quantity box and a detect button, and reports their
 * contents through the EnterText event as the trimmed serial and the quantity cast to decimal. Key
 * and click handlers are attached on Loaded and detached on Unloaded, so they exist only while the
 * control is in the visual tree. Initialize supplies the DataCollection used for translation, and
 * that collection also switches exception logging on. After EnableScannerTimerCheck, a key in the
 * serial box that follows a pause clears the box first, so each fast scanner burst replaces the
 * previous value.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using UserControl = System.Windows.Controls.UserControl;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    ///     Interaction logic for BarcodeInputUserControl.xaml
    /// </summary>
    public partial class BarcodeInputUserControl : UserControl
    {
        /// <summary>
        /// Stays null until Initialize runs, and the catch blocks only log while it is set.
        /// </summary>
        private DataCollection _dataCollection { get; set; }

        /// <summary>
        /// Off by default. When true, TextBox_KeyDown clears the serial box after a gap of more
        /// than 50 ms between keys.
        /// </summary>
        public bool ScannerTimerEnabled = false;

        public event Action<BarcodeInputUserControl, string, decimal> EnterText;

        public BarcodeInputUserControl()
        {
            InitializeComponent();
            // Handlers are attached in Loaded rather than here, and each one attached there is
            // removed again in Unloaded.
            Loaded += BarcodeInputUserControl_Loaded;
            Unloaded += BarcodeInputUserControl_Unloaded;
        }

        public void EnableScannerTimerCheck()
        {
            ScannerTimerEnabled = true;
        }

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            TranslateControls();
        }

        private void BarcodeInputUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DetectButton.Click += Button_Click;
            TextBoxSerialNewQuick.KeyDown += TextBox_KeyDown;
            // Return in the quantity box raises EnterText too, through the same handler as the
            // serial box.
            TextBoxSerialNewQuickQuantity.TextBoxValue.KeyDown += TextBox_KeyDown;
        }

        private void BarcodeInputUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DetectButton.Click -= Button_Click;
            TextBoxSerialNewQuick.KeyDown -= TextBox_KeyDown;
            TextBoxSerialNewQuickQuantity.TextBoxValue.KeyDown -= TextBox_KeyDown;
        }

        public void DisableQuantityInput()
        {
            // The collapsed box is still read when EnterText is raised, so its current value is
            // still passed as the quantity.
            TextBoxSerialNewQuickQuantity.Visibility = Visibility.Collapsed;
        }

        public void Clear()
        {
            TextBoxSerialNewQuick.Text = string.Empty;
        }

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator.Instance(_dataCollection).TranslateLabel(LabelSerialNewQuick, "LabelFastEnter");
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            TextBoxSerialNewQuick.IsReadOnly = isReadOnly;
            TextBoxSerialNewQuickQuantity.IsReadOnly = isReadOnly;
            DetectButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Starts at construction time, so with the check on, the first key pressed more than 50 ms
        /// later clears the box.
        /// </summary>
        private DateTime LastKeyPress = DateTime.Now;

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Only keys in the serial box are timed, and the quantity box is never cleared.
                // Example: scanner keys 5 ms apart keep the text, but a key 300 ms after the last
                // one empties the box before that key's character is added.
                if (ScannerTimerEnabled && ReferenceEquals(sender, TextBoxSerialNewQuick))
                {
                    // detects scanner input instead of typing manually the message in
                    // if it takes longer than, 50ms the scanner did not type in the see message
                    if((DateTime.Now - LastKeyPress).TotalMilliseconds > 50)
                    {
                        TextBoxSerialNewQuick.Text = string.Empty;
                    }
                }

                // Updated for every key in either box, so a key in the quantity box also resets
                // the gap.
                LastKeyPress = DateTime.Now;

                // Return passes through the timing check first, so with the check on, an Enter
                // pressed more than 50 ms after the previous key sends an empty serial.
                if (e.Key == Key.Return)
                {
                    // Marking the key handled stops the Return from being processed further by the
                    // text box.
                    e.Handled = true;

                    EnterText?.Invoke(this, TextBoxSerialNewQuick.Text.Trim(), (decimal)TextBoxSerialNewQuickQuantity.FloatValue);

                    // Focus goes back to the serial box so the next scan lands there, even when
                    // Return was pressed in the quantity box.
                    TextBoxSerialNewQuick.Focus();
                }
            }
            catch (Exception ex)
            {
                // Before Initialize has run, the exception is swallowed without being logged.
                if (_dataCollection != null)
                {
                    ex.Log();
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends the same payload as the Return path, but without any timing check.
                EnterText?.Invoke(this, TextBoxSerialNewQuick.Text.Trim(), (decimal)TextBoxSerialNewQuickQuantity.FloatValue);
            }
            catch (Exception ex)
            {
                if (_dataCollection != null)
                {
                    ex.Log();
                }
            }
        }
    }
}
