/*
 * Wraps an inner Button for the IButton contract: command, tooltip, click handlers and Uid go to
 * that Button, while IsEnabled and Opacity apply to the whole control.
 */
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonEditMicro : IButton
    {
        public ButtonEditMicro()
        {
            InitializeComponent();
        }
        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }


        /// <summary>
        /// Each assignment subscribes one more handler to the inner Button, and reading returns
        /// null.
        /// </summary>
        public RoutedEventHandler Click { get => null; set => Button.Click += value; }
        public string Uid { get => Button.Uid; set => Button.Uid = value; }

        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        double IButton.Opacity { get => Opacity; set => Opacity = value; }
    }
}
