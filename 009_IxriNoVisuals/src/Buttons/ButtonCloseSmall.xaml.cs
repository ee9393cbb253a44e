/*
 * A small close button control that passes its text, tooltip and command straight through to the
 * inner TextBlock and Button from its markup. IsEnabled and Opacity required by IButton come from
 * the inherited UserControl members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonCloseSmall.xaml
    /// </summary>
    public partial class ButtonCloseSmall : UserControl, Buttons.IButton
    {
        public ButtonCloseSmall()
        {
            this.InitializeComponent();
        }

        public string Text
        {
            get { return this.TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            get { return (string)this.Button.ToolTip; }
            set { this.Button.ToolTip = value; }
        }

        public System.Windows.Input.ICommand Command
        {
            get { return this.Button.Command; }
            set { this.Button.Command = value; }
        }

        public RoutedEventHandler Click
        {
            // Each assignment adds another handler instead of replacing one, so earlier handlers
            // stay attached.
            set { this.Button.Click += value; }
        }
    }
}
