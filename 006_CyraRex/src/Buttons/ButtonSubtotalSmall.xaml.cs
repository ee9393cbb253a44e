/*
 * Exposes an inner Button and TextBlock as one IButton control, forwarding Text, ToolTip and
 * Command and letting callers attach Click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonSubtotalSmall.xaml
    /// </summary>
    public partial class ButtonSubtotalSmall : UserControl, IButton
    {
        public ButtonSubtotalSmall()
        {
            // Builds the content and assigns the fields that each property below dereferences.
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
        /// Each assignment adds one more handler to the inner Button's Click, so assigning the same
        /// handler twice makes it run twice per click.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
