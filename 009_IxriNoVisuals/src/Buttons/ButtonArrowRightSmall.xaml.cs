/*
 * Adapts a button to IButton by forwarding Text to an inner TextBlock and command, tooltip and
 * click handlers to an inner Button, with IsEnabled and Opacity set on the whole control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonArrowRightSmall.xaml
    /// </summary>
    public partial class ButtonArrowRightSmall : UserControl, IButton
    {
        /// <summary>
        /// InitializeComponent has to run first, since every property below reaches into the inner
        /// elements it creates.
        /// </summary>
        public ButtonArrowRightSmall()
        {
            InitializeComponent();
        }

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
                return (string) Button.ToolTip;
            }
            set { 
                Button.ToolTip = value;
            }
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

        /// <summary>
        /// Write-only: each assignment subscribes one more handler.
        /// </summary>
        public RoutedEventHandler Click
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
