/*
 * Code-behind for a hang-up button. ToolTip and Command forward to the inner Button, Click
 * attaches handlers to it, and Text is only stored.
 */
using System.Windows.Controls;
using IxriNo.Visuals.Models.Enums;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonHangUp.xaml
    /// </summary>
    public partial class ButtonHangUp : UserControl, IButton
    {
        public ButtonHangUp()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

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
        /// Write-only: each assignment adds another handler to the inner Button's Click rather than
        /// replacing one.
        /// </summary>
        public System.Windows.RoutedEventHandler Click
        {
            set => Button.Click += value;
        }
    }
}
