/*
 * Small edit button whose IButton members forward to inner parts: Text to a TextBlock, ToolTip,
 * Command and Click to the Button, and IsEnabled and Opacity to the control itself.
 */
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonEditSmall : IButton
    {
        public ButtonEditSmall()
        {
            InitializeComponent();
        }
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        /// <summary>
        /// Assigning adds a handler to the inner Button rather than replacing earlier ones.
        /// </summary>
        public RoutedEventHandler Click { get => null; set => Button.Click += value; }


        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        double IButton.Opacity { get => Opacity; set => Opacity = value; }
    }
}
