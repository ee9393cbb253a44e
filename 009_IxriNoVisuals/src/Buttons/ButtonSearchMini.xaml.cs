/*
 * Wraps the inner XAML Button and passes command, tooltip and click handlers through to it; Text
 * is stored locally and drives no visible element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonSearchMini.xaml
    /// </summary>
    public partial class ButtonSearchMini : UserControl, IButton
    {
        public ButtonSearchMini()
        {
            InitializeComponent();
        }

        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// This property is write-only, and each set adds one more Click subscriber to the inner
        /// Button.
        /// </summary>
        public new RoutedEventHandler Click { set => Button.Click += value; }
    }
}
