/*
 * Lets a small WPF button be used through the IButton members by passing text, tooltip and command
 * straight to the TextBlock and Button named in its XAML.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonDefaultSmall.xaml
    /// </summary>
    public partial class ButtonDefaultSmall : UserControl, IButton
    {
        public ButtonDefaultSmall()
        {
            InitializeComponent();
        }
        public string Text { get { return TextBlock.Text; } set { TextBlock.Text = value; } }
        public string ToolTip { get { return (string)Button.ToolTip; } set { Button.ToolTip = value; } }
        public ICommand Command { get { return Button.Command; } set { Button.Command = value; } }
        /// <summary>
        /// Each assignment adds one more handler to Button.Click and keeps the earlier ones, and
        /// reading it always returns null.
        /// </summary>
        public RoutedEventHandler Click { get { return null; } set { Button.Click += value; } }
    }
}
