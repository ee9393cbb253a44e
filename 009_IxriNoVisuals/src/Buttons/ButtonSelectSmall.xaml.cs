/*
 * Delegates Text to the XAML TextBlock, and tooltip, command and click handlers to the inner
 * Button, keeping no state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonSelectSmall.xaml
    /// </summary>
    public partial class ButtonSelectSmall : UserControl, IButton
    {
        public ButtonSelectSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// Once a command is assigned, the inner Button runs it on click and disables itself while
        /// CanExecute returns false.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        public new RoutedEventHandler Click { set => Button.Click += value; }
    }
}
