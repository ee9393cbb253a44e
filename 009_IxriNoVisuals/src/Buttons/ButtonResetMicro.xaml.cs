/*
 * Exposes the inner XAML Button's command, name and tooltip through IButton and subscribes click
 * handlers to it; Text only lives in this control's own auto-property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonResetMicro.xaml
    /// </summary>
    public partial class ButtonResetMicro : UserControl, IButton
    {
        public ButtonResetMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        /// <summary>
        /// CustomUid reads and writes the inner Button's Name, not any property of this control.
        /// </summary>
        public string CustomUid
        {
            get => Button.Name; set => Button.Name = value;
        }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public new RoutedEventHandler Click { get => null; set => Button.Click += value; }
    }
}
