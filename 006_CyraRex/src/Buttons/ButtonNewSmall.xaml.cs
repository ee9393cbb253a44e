/*
 * Forwards IButton members to a Button and its TextBlock label, and adds a Click property so
 * callers can hook plain click handlers as well as a Command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonNewSmall.xaml
    /// </summary>
    public partial class ButtonNewSmall : UserControl, IButton
    {
        public ButtonNewSmall()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        /// <summary>
        /// The setter subscribes with +=, so setting it twice attaches two handlers, and both run
        /// on each click alongside any Command. The getter always returns null.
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
