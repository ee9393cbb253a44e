/*
 * Code-behind for a CSV import button that passes Text, ToolTip and Command through to the
 * TextBlock and Button named in its markup.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonImportCsv.xaml
    /// </summary>
    public partial class ButtonImportCsv : UserControl, IButton
    {
        public ButtonImportCsv()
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
            // Reading throws an InvalidCastException if the inner Button's tooltip was set to
            // something other than a string.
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
