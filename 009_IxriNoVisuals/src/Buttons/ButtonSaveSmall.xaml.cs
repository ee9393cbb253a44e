/*
 * Code-behind for a WPF user control that exposes its TextBlock's text and its inner Button's
 * ToolTip, Command and Click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonSaveSmall.xaml
    /// </summary>
    public partial  class ButtonSaveSmall : UserControl,IButton{

        /// <summary>
        /// Backed by TextBlock.Text, so setting it changes the displayed text at once.
        /// </summary>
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


        public ICommand Command {

            get {
                return Button.Command;
            }
            set {
              
                Button.Command = value;
            }
        }

        /// <summary>
        /// Setting it twice subscribes two handlers, and both run on each click.
        /// </summary>
        public RoutedEventHandler Click {

            set {

                Button.Click += value;
            }
        }
       
        
        /// <summary>
        /// InitializeComponent assigns Button and TextBlock, which all properties use.
        /// </summary>
        public ButtonSaveSmall() {

            InitializeComponent();
        }
    }
}
