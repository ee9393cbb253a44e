/*
 * Forwards IButton members to a Button and TextBlock built by the markup. The owner sets label,
 * tooltip and command here and toggles IsEnabled and Opacity on the whole control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonExportEmail.xaml
    /// </summary>
    public partial class ButtonExportEmail : UserControl, IButton
    {
        public ButtonExportEmail()
        {
            InitializeComponent();
        }
        public string Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        /// <summary>
        /// The getter casts the Button's object tooltip to string: an unset tip gives null, and any
        /// non-string value makes the cast throw.
        /// </summary>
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
