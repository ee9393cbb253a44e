/*
 * Code-behind for a small "new" button that forwards Text, ToolTip and Command to its named
 * TextBlock and Button, and attaches click handlers through Click.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonNewSmall.xaml
    /// </summary>
    public partial class ButtonNewSmall : UserControl, IButton
    {
        public ButtonNewSmall()
        {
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

        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        /// <summary>
        /// Reading Click always yields null, not the attached handlers; each assignment adds one
        /// more handler, so setting it twice makes a click call both.
        /// </summary>
        public System.Windows.RoutedEventHandler Click { get => null;
            set => Button.Click += value; }
    }
}
