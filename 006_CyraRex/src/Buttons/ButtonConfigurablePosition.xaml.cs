/*
 * Presents an inner Button and TextBlock as one IButton control, with Text, ToolTip and Command
 * each reading or writing one of those elements directly.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonConfigurablePosition.xaml
    /// </summary>
    public partial class ButtonConfigurablePosition : UserControl, IButton
    {
        public ButtonConfigurablePosition()
        {
            // Builds the content and assigns the Button and TextBlock fields that every property
            // below dereferences.
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            // The hard cast throws InvalidCastException if the inner tooltip holds a non-string
            // object, while a null tooltip reads as null.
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
