/*
 * Code-behind for a small print export button; Text, ToolTip and Command read and write the named
 * TextBlock and Button and keep no state of their own.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonExportPrintSmall.xaml
    /// </summary>
    public partial class ButtonExportPrintSmall : UserControl, IButton
    {
        /// <summary>
        /// InitializeComponent must run first, because the named TextBlock and Button are null
        /// until it does.
        /// </summary>
        public ButtonExportPrintSmall()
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

        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }
    }
}
