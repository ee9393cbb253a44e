/*
 * Hands command, tooltip and click handlers to the inner XAML Button; Text is held in an
 * auto-property with no link to any element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonViewMicro.xaml
    /// </summary>
    public partial class ButtonViewMicro : UserControl, IButton
    {
        public ButtonViewMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        /// <summary>
        /// A read throws if the inner Button's ToolTip is not a string.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public new RoutedEventHandler Click { set => Button.Click += value; }

    }
}
