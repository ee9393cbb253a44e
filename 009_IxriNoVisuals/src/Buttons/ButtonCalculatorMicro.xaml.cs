/*
 * Forwards command, tooltip and click handlers to an inner Button via IButton, and applies
 * IsEnabled and Opacity to the whole control; Text is only stored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonCalculatorMicro.xaml
    /// </summary>
    public partial class ButtonCalculatorMicro : UserControl, IButton
    {
        /// <summary>
        /// Must run before any property is used, since they all reach into inner elements.
        /// </summary>
        public ButtonCalculatorMicro()
        {
            InitializeComponent();
        }

        public string Text
        {
            set;get;
        }
        public ICommand Command
        {
            get
            {
                return Button.Command;
            }
            set { 
                Button.Command = value;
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
        /// Write-only; each set adds a handler to the inner Button's Click event, and none is
        /// removed through this property.
        /// </summary>
        public new RoutedEventHandler Click
        {
            set
            {
                Button.Click += value;                
            }
        }

        bool IButton.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
    }
}
