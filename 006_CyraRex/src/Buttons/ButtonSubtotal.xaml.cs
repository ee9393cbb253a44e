/*
 * Wraps an inner Button and TextBlock as one IButton control, forwarding Text to the TextBlock and
 * ToolTip and Command to the Button, keeping no state of its own.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonSubtotal.xaml
    /// </summary>
    public partial class ButtonSubtotal : UserControl, IButton
    {
        public ButtonSubtotal()
        {
            // Assigns the named Button and TextBlock, so no property may be used before this runs.
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            // Throws InvalidCastException when the inner tooltip holds anything other than a
            // string or null.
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
