/*
 * Passes tooltip, command and click handlers through to the inner Button from the XAML, while Text
 * lives only in its own auto-property and is not written to any element.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonCall.xaml
    /// </summary>
    public partial class ButtonCall : UserControl, IButton
    {
        public string Text { get; set; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Each assignment appends a handler with +=, so repeated assignments stack.
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonCall()
        {
            InitializeComponent();
        }
    }
}
