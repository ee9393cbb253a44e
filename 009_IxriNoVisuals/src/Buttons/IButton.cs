/*
 * Common contract for the button controls, so callers can set text, enabled state, command,
 * tooltip and opacity without knowing the concrete control.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public interface IButton
    {
        string Text { get; set; }

        bool IsEnabled { get; set; }

        ICommand Command { get; set; }

        string ToolTip { get; set; }

        double Opacity { get; set; }
    }
}
