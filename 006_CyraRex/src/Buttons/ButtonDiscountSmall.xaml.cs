/*
 * Exposes an inner Button and TextBlock as one IButton control, forwarding Text, ToolTip and
 * Command to them and letting callers attach Click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonDiscountSmall.xaml
    /// </summary>
    public partial class ButtonDiscountSmall : UserControl, IButton
    {
        public ButtonDiscountSmall()
        {
            // Must run first, because it assigns the Button and TextBlock fields that the
            // properties use.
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
        /// Write-only and additive: each assignment adds one more handler to the inner Button's
        /// Click, so assigning twice runs both, and nothing here can remove one.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
