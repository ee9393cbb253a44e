/*
 * Wraps a XAML button so it can be used through IButton: Text reads and writes the inner
 * TextBlock, while ToolTip and Command are passed straight to the inner Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonCrewBooking.xaml
    /// </summary>
    public partial class ButtonCrewBooking : UserControl, IButton
    {
        public ButtonCrewBooking()
        {
            InitializeComponent();
        }
        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }
        /// <summary>
        /// Hides the inherited ToolTip and reads the inner Button's tooltip instead; the direct
        /// cast throws if a non-string tooltip was assigned.
        /// </summary>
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
