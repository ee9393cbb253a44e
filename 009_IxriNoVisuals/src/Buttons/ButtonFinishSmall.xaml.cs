/*
 * Code-behind for a small finish button that forwards Text, ToolTip and Command to its named
 * TextBlock and Button, and lets callers attach click handlers through a write-only Click
 * property.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonFinishSmall.xaml
    /// </summary>
    public partial class ButtonFinishSmall : UserControl, IButton
    {
        public ButtonFinishSmall()
        {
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

        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        /// <summary>
        /// Each assignment adds a handler with +=, so assigning twice leaves both attached; there
        /// is no getter and no way to detach here.
        /// </summary>
        public System.Windows.RoutedEventHandler Click
        {
            set => Button.Click += value;
        }
    }
}
