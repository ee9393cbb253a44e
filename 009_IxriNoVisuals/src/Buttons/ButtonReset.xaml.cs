/*
 * Code-behind for a WPF user control whose Text maps to its TextBlock and whose ToolTip, Command
 * and Click map to its inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    /// <summary>
    /// Interaction logic for ButtonReset.xaml
    /// </summary>
    public partial  class ButtonReset : UserControl,IButton{

        public string Text  {

            get {
                return  TextBlock.Text ;
            }
            set {

                TextBlock.Text = value;
            }
        }

     
        /// <summary>
        /// The getter casts to string, so a non-string ToolTip object on Button throws.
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
        /// Write-only; every assignment adds one more Click handler.
        /// </summary>
        public RoutedEventHandler Click {

            set {

                Button.Click += value;
            }
        }

       
        public ButtonReset() {

            InitializeComponent();
        }
    }
}
