/*
 * Forwards Text to the XAML's TextBlock and ToolTip, Command and Click to its Button, so callers
 * configure the control only through IButton.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonSaveSmall.xaml
    /// </summary>
    public partial class ButtonSaveSmall : UserControl, IButton
    {
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonSaveSmall()
        {
            // Creates the TextBlock and Button fields that the forwarding properties above depend
            // on.
            InitializeComponent();
        }
    }
}
