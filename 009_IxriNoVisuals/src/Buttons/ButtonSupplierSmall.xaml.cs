/*
 * Code-behind for a small button control that passes its label to a TextBlock and its tooltip,
 * command and click handlers to a Button. It also offers a way to put keyboard focus on that
 * Button.
 */
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonSupplierSmall.xaml
    /// </summary>
    public partial class ButtonSupplierSmall : IButton
    {
        public string Text
        {
            get => this.TextBlock.Text;
            set => this.TextBlock.Text = value;
        }

        public void SetFocus()
        {
            // This focuses the inner Button rather than the user control itself, so keyboard input
            // goes to the button.
            this.Button.Focus();
        }

        public string ToolTip
        {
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
            // No getter exists, and each assignment adds one more handler to Click without
            // replacing earlier ones.
            set => this.Button.Click += value;
        }

        public ButtonSupplierSmall()
        {
            InitializeComponent();
        }
    }
}
