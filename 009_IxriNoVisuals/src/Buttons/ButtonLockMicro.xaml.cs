/*
 * Forwards IButton members to the Button element that InitializeComponent builds from the XAML;
 * Text is a plain auto-property that is not tied to any element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonLockMicro.xaml
    /// </summary>
    public partial class ButtonLockMicro : UserControl, IButton
    {
        public ButtonLockMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string CustomUid
        {
            get => Button.Name; set => Button.Name = value;
        }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        /// <summary>
        /// Each assignment adds a handler with +=, so repeated sets stack more handlers and none
        /// can be removed here; reading always yields null.
        /// </summary>
        public new RoutedEventHandler Click { get => null; set => Button.Click += value; }
    }
}
