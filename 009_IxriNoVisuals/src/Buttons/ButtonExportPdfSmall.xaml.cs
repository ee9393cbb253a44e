/*
 * Code-behind for a small PDF export button. Its IButton members pass straight through to the
 * TextBlock and Button named in its markup, so no state is kept here.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonExportPdfSmall.xaml
    /// </summary>
    public partial class ButtonExportPdfSmall : UserControl, IButton
    {
        public ButtonExportPdfSmall()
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
            // The cast throws if the inner Button's ToolTip holds an object that is not a string.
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
