/*
 * Small map button forwarding Text to a TextBlock and tooltip, command and click handlers to an
 * inner Button; IsEnabled and Opacity act on the whole control.
 */
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonMapSmall : IButton
    {
        public ButtonMapSmall()
        {
            InitializeComponent();
        }
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Write-only; each assignment adds another handler.
        /// </summary>
        public System.Windows.RoutedEventHandler Click { set => Button.Click += value; }

        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        double IButton.Opacity { get => Opacity; set => Opacity = value; }
    }
}
