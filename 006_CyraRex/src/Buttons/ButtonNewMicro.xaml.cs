/*
 * Exposes a Button from the markup through IButton. Text is held as a plain stored value instead
 * of being forwarded, and a Click property attaches handlers beside the Button's Command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonNewMicro.xaml
    /// </summary>
    public partial class ButtonNewMicro : UserControl, IButton
    {
        public ButtonNewMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string) Button.ToolTip;
            set => Button.ToolTip = value;
        }

        /// <summary>
        /// Each assignment adds another handler to the Button's Click rather than replacing one,
        /// and the getter always yields null.
        /// </summary>
        public RoutedEventHandler Click
        {
            get => null;
            set => Button.Click += value;
        }

        bool IButton.IsEnabled
        {
            get => this.IsEnabled;
            set => this.IsEnabled = value;
        }

        double IButton.Opacity
        {
            get => Opacity;
            set => Opacity = value;
        }
    }
}
