/*
 * Wraps a XAML button so it can be used through IButton. Text goes to the inner TextBlock, and
 * ToolTip and Command go to the inner Button; Enabled also dims the image.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonExchangeSmall.xaml
    /// </summary>
    public partial class ButtonExchangeSmall : UserControl, IButton
    {
        public ButtonExchangeSmall()
        {
            InitializeComponent();
        }
        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }
        public bool Enabled
        {
            get { return Button.IsEnabled; }
            // Setting false disables the Button and drops the Image opacity to 0.5, and setting
            // true restores 1; the getter reads Button.IsEnabled only.
            set
            {
                Button.IsEnabled = value;
                if (value == true)
                    Image.Opacity = 1;
                else
                    Image.Opacity = 0.5;
            }
        }
        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }
        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }
    }
}
