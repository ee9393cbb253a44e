/*
 * Exposes an inner Button and TextBlock as one IButton control, passing Text, ToolTip and Command
 * through and attaching caller-supplied Click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonValidateSmall.xaml
    /// </summary>
    public partial class ButtonValidateSmall : UserControl, IButton
    {
        public ButtonValidateSmall()
        {
            // Assigns the named Button and TextBlock that every property below dereferences.
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            // The hard cast fails with InvalidCastException if the inner tooltip holds a
            // non-string object.
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// Each assignment adds one more handler to the inner Button's Click, and handlers set here
        /// cannot be removed.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
