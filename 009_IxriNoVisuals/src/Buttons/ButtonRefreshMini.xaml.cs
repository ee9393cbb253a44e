/*
 * Code-behind for a WPF user control that exposes its inner Button's Command, ToolTip and Click
 * through CLR properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonRefreshMini.xaml
    /// </summary>
    public partial class ButtonRefreshMini : UserControl, IButton {

        /// <summary>
        /// Kept in this property alone; this class does not pass it to Button.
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
        /// Assigning subscribes the handler to Button.Click, and repeated assignments stack.
        /// </summary>
        public RoutedEventHandler Click {

            set {

                Button.Click += value;
            }
        }

        public ButtonRefreshMini() {

            InitializeComponent();
        }
    }
}
