/*
 * Export button that forwards its label to a TextBlock and its tooltip and command to an inner
 * Button, with IsEnabled and Opacity applied to the control as a whole.
 */
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonExportCsv : IButton
    {
        public ButtonExportCsv()
        {
            InitializeComponent();
        }
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        double IButton.Opacity { get => Opacity; set => Opacity = value; }
    }
}
