/*
 * Wraps an inner button, text block and image, forwarding text, tooltip and command. An Enabled
 * switch also dims the image when the button is turned off.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    
    
    /// <summary>
    /// ButtonExchangeSmall
    /// </summary>
    public partial class ButtonExchangeSmall : UserControl, IButton
    {
        public ButtonExchangeSmall()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        /// <summary>
        /// Reads the inner button's effective IsEnabled. WPF can also force this to false through a
        /// disabled parent or a false CanExecute.
        /// </summary>
        public bool Enabled
        {
            get { return Button.IsEnabled; }
            set
            {
                Button.IsEnabled = value;
                // Only this setter changes the opacity: false gives 0.5 and true gives 1. A
                // command-driven disable leaves the image undimmed.
                if (value)
                {
                    Image.Opacity = 1d;
                    return;
                }
                Image.Opacity = 0.5;
            }
        }

        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }
    }
}
