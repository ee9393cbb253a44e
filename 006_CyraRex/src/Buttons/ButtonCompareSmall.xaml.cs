/*
 * Routes the caption to the XAML's TextBlock and the tooltip, command and click handlers to its
 * Button, giving callers one IButton surface over both elements.
 */
using IxriNo.Visuals.Buttons;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonCompareSmall.xaml
    /// </summary>
    public partial class ButtonCompareSmall : UserControl, IButton
    {
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        /// <summary>
        /// Handlers are only added, never replaced: setting this twice leaves both subscribed to
        /// the Button's Click event.
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonCompareSmall()
        {
            InitializeComponent();
        }
    }
}
