/*
 * Code-behind for a WPF user control that hands Command, ToolTip and Click to its inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonRefreshMicro.xaml
    /// </summary>
    public partial class ButtonRefreshMicro : UserControl, IButton {

        /// <summary>
        /// Plain auto-property; unlike Command and ToolTip, it is not forwarded to Button.
        /// </summary>
        public string Text { get; set; }

        public ICommand Command {

            get {
                return Button.Command;
            }
            set {

                Button.Command = value;
            }
        }

        /// <summary>
        /// The getter casts, so a non-string ToolTip on Button throws InvalidCastException.
        /// </summary>
        public string ToolTip {

            get {
                return (string)Button.ToolTip;
            }
            set {

                Button.ToolTip = value;
            }
        }

        public RoutedEventHandler Click {

            set {

                Button.Click += value;
            }
        }

        public ButtonRefreshMicro() {

            InitializeComponent();
        }
    }
}
