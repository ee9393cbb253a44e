/*
 * Forwards Text to the XAML TextBlock and ToolTip, Command and Click to the inner Button, so the
 * control behaves like that Button through IButton.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonValidateSmall.xaml
    /// </summary>
    public partial class ButtonValidateSmall : UserControl, IButton
    {
        public ButtonValidateSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// This property is setter-only, and repeated sets stack handlers on the inner Button.
        /// </summary>
        public new RoutedEventHandler Click { set => Button.Click += value; }
    }
}
