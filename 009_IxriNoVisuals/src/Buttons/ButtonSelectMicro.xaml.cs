/*
 * Passes IButton's command, tooltip and click handlers, plus a name through CustomUid, straight to
 * the inner XAML Button; Text is a standalone auto-property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonSelectMicro.xaml
    /// </summary>
    public partial class ButtonSelectMicro : UserControl, IButton
    {
        public ButtonSelectMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string CustomUid
        {
            get => Button.Name; set => Button.Name = value;
        }

        /// <summary>
        /// The cast to string means a read throws if the inner Button's ToolTip holds a non-string
        /// object.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public new RoutedEventHandler Click { get => null; set => Button.Click += value; }
    }
}
