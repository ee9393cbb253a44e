/*
 * Wraps the print export drop-down button, forwarding its label, tooltip and command to the inner
 * Button for IButton callers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for DropDownButtonExportPrintProcess.xaml
    /// </summary>
    public partial class DropDownButtonExportPrintProcess : IButton
    {
        public DropDownButtonExportPrintProcess()
        {
            InitializeComponent();
        }

        public string Text
        {
            // Text lives in the second child of the Grid that forms Button.Content, so an index or
            // cast exception is raised here if that layout changes.
            get => ((TextBlock)((Grid)Button.Content).Children[1]).Text;
            set => ((TextBlock)((Grid)Button.Content).Children[1]).Text = value;
        }


        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }
    }
}
