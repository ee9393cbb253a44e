/*
 * Wraps a XAML button so it can be used through IButton: Text maps onto the inner TextBlock, while
 * ToolTip and Command are handed to the inner Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonImportCsvSmall.xaml
    /// </summary>
    public partial class ButtonImportCsvSmall : UserControl, IButton
    {
        public ButtonImportCsvSmall()
        {
            InitializeComponent();
        }
        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }
        /// <summary>
        /// Hides the inherited ToolTip; a null tooltip reads back as null, but a non-string tooltip
        /// object makes the cast throw.
        /// </summary>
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
