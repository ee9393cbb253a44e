/*
 * Code-behind for a WPF user control that exposes its inner TextBlock's text, and its inner
 * Button's ToolTip and Command, as plain properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonCalculatorSmall.xaml
    /// </summary>
    public partial  class ButtonCalculatorSmall : UserControl,IButton{

        public string Text  {

            get {
                return  TextBlock.Text ;
            }
            set {

                TextBlock.Text = value;
            }
        }

     
        /// <summary>
        /// The cast throws when Button's ToolTip holds something other than a string; null passes
        /// through.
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
        /// InitializeComponent assigns Button and TextBlock, which every property dereferences.
        /// </summary>
        public ButtonCalculatorSmall() {

            InitializeComponent();
        }
    }
}
