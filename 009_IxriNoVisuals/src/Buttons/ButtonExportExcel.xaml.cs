/*
 * Code-behind for a button control that passes Text to its TextBlock and passes ToolTip and
 * Command to its Button. Without a click-handler property, behaviour comes only from the bound
 * Command.
 */
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonExportExcel.xaml
    /// </summary>
    public partial class ButtonExportExcel:IButton
    {
        public string Text
        {
            get => this.TextBlock.Text;
            set => this.TextBlock.Text = value;
        }

        public string ToolTip
        {
            // The cast assumes the tooltip holds a string or null; any other tooltip object makes
            // this getter throw.
            get => (string)this.Button.ToolTip;
            set => this.Button.ToolTip = value;
        }

        public ICommand Command
        {
            get => this.Button.Command;
            set => this.Button.Command = value;
        }

        public ButtonExportExcel()
        {
            InitializeComponent();
        }
    }
}
