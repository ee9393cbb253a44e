/*
 * Presents an inner button with a text label as an IButton. Text, tooltip and command map onto the
 * inner elements, and callers can hook the inner button's Click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    
    
    /// <summary>
    /// ButtonDefaultSmall
    /// </summary>
    public partial class ButtonDefaultSmall : UserControl, IButton
    {
        public ButtonDefaultSmall()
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

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// The setter adds a handler with +=, so assigning twice runs both handlers on each click.
        /// </summary>
        public RoutedEventHandler Click
        {
            get { return null; }
            set { Button.Click += value; }
        }
    }
}
