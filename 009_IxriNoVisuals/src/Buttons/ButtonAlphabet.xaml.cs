/*
 * Code-behind for a WPF user control whose properties forward Command, ToolTip and Click to the
 * inner Button declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonAlphabet.xaml
    /// </summary>
    public partial  class ButtonAlphabet : UserControl , IButton {

        /// <summary>
        /// Held only here; unlike the other properties, it is not passed to Button.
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
        /// Each set adds a handler rather than replacing one.
        /// </summary>
        public RoutedEventHandler Click {
            set {
                Button.Click += value;
            }
        }

        public ButtonAlphabet() {

            InitializeComponent();
           
        }
    }
}
