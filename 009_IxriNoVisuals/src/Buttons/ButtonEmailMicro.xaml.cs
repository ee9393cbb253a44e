/*
 * Email button wrapping an inner Button; Text is only held in the property, while command, tooltip
 * and click handlers reach the Button and IsEnabled and Opacity act on the whole control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonEmailMicro : IButton
    {
        public ButtonEmailMicro()
        {
            InitializeComponent();
        }
        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }


        /// <summary>
        /// Write-only: each assignment adds another handler.
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }

        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        double IButton.Opacity { get => Opacity; set => Opacity = value; }
    }
}
