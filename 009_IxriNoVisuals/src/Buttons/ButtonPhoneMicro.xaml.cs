/*
 * Code-behind for a WPF user control whose Command, ToolTip and Click properties write straight
 * through to its inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {

    /// <summary>
    /// Interaction logic for ButtonPhoneMicro.xaml
    /// </summary>
    public partial class ButtonPhoneMicro : UserControl, IButton {

        /// <summary>
        /// Not tied to any element here, unlike the other properties.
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

        public string ToolTip {

            get {
                return (string)Button.ToolTip;
            }
            set {

                Button.ToolTip = value;
            }
        }

        /// <summary>
        /// Write-only: each set subscribes one more Click handler, and this property offers no way
        /// to unsubscribe it.
        /// </summary>
        public RoutedEventHandler Click {

            set {

                Button.Click += value;
            }
        }

        public ButtonPhoneMicro() {

            InitializeComponent();
        }
    }
}
