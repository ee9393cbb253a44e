/*
 * Code-behind for a "new" button that forwards its text, tooltip and command to the TextBlock and
 * Button defined in its markup.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonNew.xaml
    /// </summary>
    public partial class ButtonNew : UserControl, IButton
    {
        public ButtonNew()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        /// <summary>
        /// Writes to the inner Button's tooltip, not to this control's own ToolTip.
        /// </summary>
        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }
    }
}
