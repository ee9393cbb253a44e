/*
 * Mirrors IButton onto its XAML parts: Text goes to the TextBlock, while tooltip, command and
 * click handlers go to the inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonTestSmall.xaml
    /// </summary>
    public partial class ButtonTestSmall : UserControl, IButton
    {
        public ButtonTestSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        /// <summary>
        /// Reading returns null even after handlers have been added; writing appends each handler
        /// with +=.
        /// </summary>
        public new RoutedEventHandler Click { get => null; set => Button.Click += value; }
    }
}
