/*
 * Code-behind for a button user control whose Text, ToolTip and Command pass straight through to
 * its inner TextBlock and Button, keeping no state of its own.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    
    
    /// <summary>
    /// ButtonConvert
    /// </summary>
    public partial class ButtonConvert : UserControl, IButton
    {
        public ButtonConvert()
        {
            // Creates TextBlock and Button, which every property below reads or writes.
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }
    }
}
