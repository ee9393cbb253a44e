/*
 * Code-behind for a WPF user control that forwards Text to its TextBlock, and ToolTip,
 * CommandTarget and Command to its inner Button; it offers no Click property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonReportSmall.xaml
    /// </summary>
    public partial  class ButtonReportSmall : UserControl,IButton{

        public string Text  {

            get {
                return  TextBlock.Text ;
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
        /// Sets where a routed command executes; a null target makes WPF use the focused element.
        /// </summary>
        public IInputElement CommandTarget {

            get {
                return Button.CommandTarget;
            }

            set {
              
                Button.CommandTarget = value;
            }
        }

        /// <summary>
        /// Button disables itself while the command's CanExecute is false.
        /// </summary>
        public ICommand Command {

            get {
                return Button.Command;
            }
            set {
              
                Button.Command = value;
            }
        }
       
        
        /// <summary>
        /// InitializeComponent creates the Button and TextBlock that every property uses.
        /// </summary>
        public ButtonReportSmall() {

            InitializeComponent();
        }
    }
}
