/*
 * Forwards command, tooltip, click handlers and Uid to the inner Button, while Text stays in an
 * auto-property of its own.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    public partial class ButtonEditMicro : UserControl, IButton
    {
        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        /// <summary>
        /// The getter always returns null; the setter adds handlers to the Button with +=.
        /// </summary>
        public RoutedEventHandler Click { get => null; set => Button.Click += value; }
        /// <summary>
        /// This hides UIElement.Uid, so code holding the control as a UIElement reads the
        /// UserControl's own Uid instead.
        /// </summary>
        public string Uid { get => Button.Uid; set => Button.Uid = value; }

        public ButtonEditMicro()
        {
            InitializeComponent();
        }
    }
}
