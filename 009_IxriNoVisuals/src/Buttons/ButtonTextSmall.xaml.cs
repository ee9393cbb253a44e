/*
 * Keeps no state of its own: Text reads and writes the XAML TextBlock, and tooltip, command and
 * click subscriptions act on the inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonTextSmall.xaml
    /// </summary>
    public partial class ButtonTextSmall : UserControl, IButton
    {
        public ButtonTextSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        /// <summary>
        /// A read throws if the inner Button's ToolTip was given a non-string object.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        public new RoutedEventHandler Click { set => Button.Click += value; }

    }
}
