/*
 * Forwards IButton members to elements built in the XAML: Text goes to the TextBlock, while
 * ToolTip, Command and Click handlers go to the inner Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonCalendarSmall.xaml
    /// </summary>
    public partial class ButtonCalendarSmall : UserControl, IButton
    {
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Setter only: each assignment adds one more handler to the inner Button's Click, so
        /// assigning twice runs both handlers and none can be removed here.
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonCalendarSmall()
        {
            InitializeComponent();
        }
    }
}
