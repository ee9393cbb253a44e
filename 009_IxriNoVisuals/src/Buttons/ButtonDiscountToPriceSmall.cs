/*
 * Forwards text, tooltip, command and click settings to an inner Button and TextBlock, and adds an
 * Enabled switch that also dims the Image to show the disabled state.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media.Effects;


namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonDiscountToPriceSmall.xaml
    /// </summary>
    public partial class ButtonDiscountToPriceSmall : UserControl, IButton
    {
        public ButtonDiscountToPriceSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        /// <summary>
        /// Setting false disables the Button and drops the Image to half opacity (0.5), and setting
        /// true restores full opacity (1). The getter reads only Button.IsEnabled, so changing
        /// IsEnabled elsewhere leaves the opacity as it was.
        /// </summary>
        public bool Enabled 
        {
            get => Button.IsEnabled;
            set 
            { Button.IsEnabled = value; 
                if (value)
                {
                    Image.Opacity = 1;
                }
                else
                {
                    Image.Opacity = 0.5;
                }
            }
        }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public RoutedEventHandler Click { set => Button.Click += value; }
    }
}
