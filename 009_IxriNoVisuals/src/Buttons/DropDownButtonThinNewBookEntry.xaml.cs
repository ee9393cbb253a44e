using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Drop-down with a new debtor and a new creditor book entry; callers set the commands of the
    /// two public entries directly.
    /// </summary>
    public partial class DropDownButtonThinNewBookEntry : UserControl, IButton
    {
        public DropDownButtonThinNewBookEntry()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
    }
}
