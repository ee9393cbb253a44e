/*
 * Wraps an inner Button and TextBlock as one IButton control, forwarding Text to the TextBlock and
 * ToolTip and Command to the Button, with no state held here.
 */
using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonWrap.xaml
    /// </summary>
    public partial class ButtonWrap : UserControl, IButton
    {
        public ButtonWrap()
        {
            // Must run before any property is used, because it assigns the Button and TextBlock
            // fields.
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        /// <summary>
        /// A set command also drives the inner Button's enabled state through its CanExecute.
        /// </summary>
        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

    }
}
