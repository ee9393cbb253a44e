/*
 * Presents an inner Button and TextBlock as one IButton control whose Text, ToolTip and Command
 * properties read and write those elements directly.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonText.xaml
    /// </summary>
    public partial class ButtonText : UserControl, IButton
    {
        public ButtonText()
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

        /// <summary>
        /// Setting a command also makes the inner Button follow that command's CanExecute for its
        /// enabled state.
        /// </summary>
        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }
    }
}
