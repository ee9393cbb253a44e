/*
 * Adapts a button to IButton by forwarding Text to an inner TextBlock and the command and tooltip
 * to an inner Button; Opacity through the interface sets the control's own Opacity.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonConfigurablePosition.xaml
    /// </summary>
    public partial class ButtonConfigurablePosition : UserControl, IButton
    {
        public ButtonConfigurablePosition()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The getter returns whatever the inner TextBlock currently holds.
        /// </summary>
        public string Text
        {
            set
            {
                TextBlock.Text = value;
            }
            get
            {
                return TextBlock.Text;
            }
        }

        public string ToolTip
        {
            get
            {
                return (string)Button.ToolTip;
            }
            set
            {
                Button.ToolTip = value;
            }
        }

        /// <summary>
        /// When a command is set, the inner Button's enabled state also follows that command's
        /// CanExecute, independently of IButton.IsEnabled.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return Button.Command;
            }
            set
            {
                Button.Command = value;
            }
        }

        /// <summary>
        /// IsEnabled through the interface applies to the whole control.
        /// </summary>
        bool IButton.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
    }
}
