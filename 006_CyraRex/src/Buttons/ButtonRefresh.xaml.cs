/*
 * Exposes an inner Button and TextBlock as one IButton control, forwarding Text, ToolTip, Command
 * and CommandTarget to them and letting callers add Click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonRefresh.xaml
    /// </summary>
    public partial class ButtonRefresh : UserControl, IButton
    {
        public ButtonRefresh()
        {
            // Assigns the Button and TextBlock fields that every property below dereferences.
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

        /// <summary>
        /// Takes effect only when Command is a RoutedCommand, choosing the element on which that
        /// command is raised; other commands ignore it.
        /// </summary>
        public IInputElement CommandTarget
        {
            get { return Button.CommandTarget; }
            set { Button.CommandTarget = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// Each assignment adds another handler rather than replacing one, so setting it twice
        /// makes both run on every click.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
