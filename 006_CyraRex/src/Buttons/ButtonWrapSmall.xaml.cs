/*
 * Presents an inner Button and TextBlock as one IButton control, forwarding Text, ToolTip and
 * Command and letting callers add Click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonWrapSmall.xaml
    /// </summary>
    public partial class ButtonWrapSmall : UserControl, IButton
    {
        public ButtonWrapSmall()
        {
            // Assigns the Button and TextBlock fields that each property below dereferences.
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

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// Write-only and additive: every assignment adds one more handler to the inner Button's
        /// Click, so repeated assignments make several handlers run on each click.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
