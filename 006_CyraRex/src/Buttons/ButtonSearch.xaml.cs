/*
 * Presents an inner Button and TextBlock as one IButton control, passing Text, ToolTip, Command
 * and CommandTarget through to them and adding caller-supplied Click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonSearch.xaml
    /// </summary>
    public partial class ButtonSearch : UserControl, IButton
    {
        public ButtonSearch()
        {
            // Must run before any property is touched, because it assigns the Button and TextBlock
            // they use.
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        /// <summary>
        /// Shares its name with the inherited FrameworkElement.ToolTip, so code holding this
        /// control as a FrameworkElement reaches the outer control's tooltip, not the Button's.
        /// </summary>
        public string ToolTip
        {
            get { return (string) Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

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
        /// Write-only and additive: handlers pile up on the inner Button and cannot be removed
        /// here.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
