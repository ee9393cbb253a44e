/*
 * Code-behind for a small payment button that forwards Text, ToolTip and Command to its named
 * TextBlock and Button, and exposes a write-only Click for attaching handlers.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonPaymentSmall.xaml
    /// </summary>
    public partial class ButtonPaymentSmall : UserControl, IButton
    {
        public ButtonPaymentSmall()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        /// <summary>
        /// Handlers can only be added: each set appends with +=, and with no getter they cannot be
        /// read or removed through this property.
        /// </summary>
        public System.Windows.RoutedEventHandler Click
        {
            set => Button.Click += value;
        }
    }
}
