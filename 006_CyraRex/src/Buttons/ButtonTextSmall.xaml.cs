/*
 * Wraps an inner Button and TextBlock as one IButton control, forwarding Text, ToolTip and Command
 * to them and adding caller-supplied Click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonTextSmall.xaml
    /// </summary>
    public partial class ButtonTextSmall : UserControl, IButton
    {
        public ButtonTextSmall()
        {
            // Assigns the Button and TextBlock fields, so no property works before it runs.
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
        /// Additive rather than replacing: two assignments leave two handlers attached, and nothing
        /// here detaches either.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
