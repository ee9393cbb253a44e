/*
 * Wraps an inner Button and TextBlock as one IButton control, passing Text, ToolTip and Command
 * straight through to them and keeping no state of its own.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonBarGraphSmall.xaml
    /// </summary>
    public partial class ButtonBarGraphSmall : UserControl, IButton
    {
        public ButtonBarGraphSmall()
        {
            // Assigns the named Button and TextBlock fields, so no property below may be used
            // before this runs.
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
        /// Once a command is set, the inner Button enables itself only while that command's
        /// CanExecute returns true.
        /// </summary>
        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }
    }
}
