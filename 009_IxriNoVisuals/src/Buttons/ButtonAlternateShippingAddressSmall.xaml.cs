/*
 * Code-behind for a small button control that forwards its text, tooltip, command and click
 * handlers to the TextBlock and Button elements that InitializeComponent creates from the XAML.
 * These properties work only once the constructor has run.
 */
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonAlternateShippingAddressSmall.xaml
    /// </summary>
    public partial class ButtonAlternateShippingAddressSmall : IButton
    {
        public string Text
        {
            get => this.TextBlock.Text;
            set => this.TextBlock.Text = value;
        }

        public string ToolTip
        {
            // The cast needs the tooltip to hold a string or null; any other tooltip object makes
            // this getter throw.
            get => (string)this.Button.ToolTip;
            set => this.Button.ToolTip = value;
        }

        public ICommand Command
        {
            get => this.Button.Command;
            set => this.Button.Command = value;
        }

        public RoutedEventHandler Click
        {
            get => null;
            // Each assignment adds another handler instead of replacing the previous one. Reading
            // the property always gives null.
            set => this.Button.Click += value;
        }

        public ButtonAlternateShippingAddressSmall()
        {
            InitializeComponent();
        }
    }
}
