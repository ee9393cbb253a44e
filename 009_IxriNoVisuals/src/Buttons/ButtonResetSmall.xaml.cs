/*
 * Code-behind for a WPF user control that maps Text to its TextBlock, and ToolTip, Command and
 * Click to its inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonResetSmall.xaml
    /// </summary>
    public partial  class ButtonResetSmall : UserControl,IButton{

        public string Text  {

            get {
                return  TextBlock.Text ;
            }
            set {

                TextBlock.Text = value;
            }
        }

     
        /// <summary>
        /// Null passes through the cast; a non-string object throws.
        /// </summary>
        public string ToolTip {

            get {
                return (string)Button.ToolTip;
            }
            set {

                Button.ToolTip = value;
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
        /// Only the setter has an effect: it adds a handler to Button.Click, while the getter
        /// always returns null rather than the handlers added.
        /// </summary>
        public RoutedEventHandler Click {

            get {
                return null;
            }
            set {

                Button.Click += value;
            }
        }

       
        public ButtonResetSmall() {

            InitializeComponent();
        }
    }
}
