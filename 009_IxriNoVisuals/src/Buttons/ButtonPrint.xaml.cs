/*
 * Code-behind for a WPF user control that maps Text to its inner TextBlock, and ToolTip and
 * Command to its inner Button; it has no Click property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {

    /// <summary>
    /// Interaction logic for ButtonPrint.xaml
    /// </summary>
    public partial class ButtonPrint : UserControl, IButton {

        public string Text {

            get {
                return TextBlock.Text;
            }
            set {

                TextBlock.Text = value;
            }
        }

        public string ToolTip {

            get {
                return (string)Button.ToolTip;
            }
            set {

                Button.ToolTip = value;
            }
        }

        /// <summary>
        /// With a command set, clicking Button executes it, and Button is disabled while CanExecute
        /// returns false.
        /// </summary>
        public ICommand Command {
            get {
                return Button.Command;
            }
            set {

                Button.Command = value;
            }
        }

        public ButtonPrint() {

            InitializeComponent();
        }
    }
}
