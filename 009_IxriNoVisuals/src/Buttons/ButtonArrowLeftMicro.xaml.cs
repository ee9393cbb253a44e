/*
 * Code-behind for a micro arrow button with no visible label. Its command, tooltip and click
 * handlers are passed straight to the inner Button element.
 */
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonArrowLeftMicro.xaml
    /// </summary>
    public partial class ButtonArrowLeftMicro:IButton
    {
        public ButtonArrowLeftMicro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is only a stored value: nothing in this class shows it on the button.
        /// </summary>
        public string Text { get; set; }

        public ICommand Command
        {
            get => this.Button.Command;
            set => this.Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)this.Button.ToolTip;
            set => this.Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            get => null;
            // Each set adds one more handler, and the getter always returns null.
            set => this.Button.Click += value;
        }
    }
}
