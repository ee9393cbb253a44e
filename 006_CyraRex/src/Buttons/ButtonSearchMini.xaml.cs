/*
 * Gives the Button from the XAML its command, tooltip and click handlers through IButton, and
 * keeps Text in a plain auto-property that no element reads.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    public partial class ButtonSearchMini : UserControl, IButton
    {
        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// Setter only: handlers are appended with +=, never replaced.
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonSearchMini()
        {
            InitializeComponent();
        }
    }
}
