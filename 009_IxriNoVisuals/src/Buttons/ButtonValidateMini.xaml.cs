/*
 * Code-behind for a WPF user control whose Command, ToolTip and Click properties write through to
 * its inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonValidateMini.xaml
    /// </summary>
    public partial class ButtonValidateMini : UserControl, IButton {

        /// <summary>
        /// Not forwarded to Button; the value lives only in this auto-property.
        /// </summary>
        public string Text {
            get;
            set;
        }

        public ICommand Command {
            get {
                return Button.Command;
            }
            set {
                Button.Command = value;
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
        /// Each set adds a handler; handlers cannot be read back or removed here.
        /// </summary>
        public RoutedEventHandler Click {
            set {

                Button.Click += value;
            }
        }

        public ButtonValidateMini() {

            InitializeComponent();
        }
    }
}
