/*
 * Forwards command, tooltip and click handlers to an inner Button through the IButton interface,
 * while IsEnabled and Opacity act on the whole control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonArrowLeftDoubleMicro.xaml
    /// </summary>
    public partial class ButtonArrowLeftDoubleMicro : UserControl, IButton
    {
        public ButtonArrowLeftDoubleMicro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stored here; nothing in this class passes it to an element.
        /// </summary>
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

        public new RoutedEventHandler Click
        {
            
            // Reading always gives null; each assignment adds one more handler to the inner
            // Button's Click event rather than replacing the earlier ones.
            get { return null; }
            set
            {
                Button.Click += value;                
            }
        }

        bool IButton.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
    }
}
