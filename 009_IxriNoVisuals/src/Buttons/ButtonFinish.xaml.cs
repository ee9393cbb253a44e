/*
 * Code-behind for a finish button that forwards its label, tooltip and command to the TextBlock
 * and Button declared in its markup.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonFinish.xaml
    /// </summary>
    public partial class ButtonFinish : UserControl, IButton
    {
        public ButtonFinish()
        {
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
        /// Setting Command binds it to the inner Button, whose enabled state then follows the
        /// command's CanExecute.
        /// </summary>
        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }
    }
}
