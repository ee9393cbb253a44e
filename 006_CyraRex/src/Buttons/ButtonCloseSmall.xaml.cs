/*
 * Maps Text to the TextBlock and ToolTip, Command and Click to the inner Button, so every IButton
 * value ends up on an element built in the XAML.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonCloseSmall.xaml
    /// </summary>
    public partial class ButtonCloseSmall : UserControl, IButton
    {
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonCloseSmall()
        {
            // InitializeComponent creates the Button and TextBlock fields that every property
            // above reads and writes.
            InitializeComponent();
        }
    }
}
