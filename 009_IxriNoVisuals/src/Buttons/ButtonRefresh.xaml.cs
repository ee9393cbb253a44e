/*
 * Code-behind for a WPF user control that routes Text to its TextBlock, and ToolTip, Command,
 * CommandTarget and Click to its inner Button, so each property reads or writes that element's
 * state directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonRefresh.xaml
    /// </summary>
    public partial class ButtonRefresh : UserControl, IButton {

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
        /// The element on which a routed command is raised; when it is null, WPF uses the element
        /// with keyboard focus.
        /// </summary>
        public IInputElement CommandTarget {

            get {
                return Button.CommandTarget;
            }

            set {
              
                Button.CommandTarget = value;
            }
        }

        public ICommand Command {

            get {
                return Button.Command;
            }
            set {
              
                Button.Command = value;
            }
        }

        /// <summary>
        /// Each set adds a handler; none are replaced.
        /// </summary>
        public RoutedEventHandler Click {

            set {

                Button.Click += value;
            }
        }

        public ButtonRefresh() {

            InitializeComponent();
        }
    }
}
