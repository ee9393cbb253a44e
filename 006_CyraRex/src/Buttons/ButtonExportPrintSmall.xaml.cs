/*
 * Exposes a XAML-defined print export button through IButton: Text reads and writes the named
 * TextBlock, while ToolTip and Command pass straight to the inner Button.
 */
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonExportPrintSmall.xaml
    /// </summary>
    public partial class ButtonExportPrintSmall : IButton
    {
        public ButtonExportPrintSmall()
        {
            InitializeComponent();
        }
        public string Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        public string ToolTip
        {
            // The cast returns null when no tooltip is set, but throws if the tooltip holds a
            // non-string object.
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }
        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }
    }
}
