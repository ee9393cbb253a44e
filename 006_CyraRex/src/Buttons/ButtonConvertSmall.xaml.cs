/*
 * Forwards Text to the XAML's TextBlock and ToolTip and Command to its Button; there is no Click
 * property here, so behaviour attaches only through Command.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonConvertSmall.xaml
    /// </summary>
    public partial class ButtonConvertSmall : UserControl, IButton
    {
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        /// <summary>
        /// Reading casts the Button's ToolTip to string, which throws InvalidCastException for
        /// non-string tooltip content.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        public ButtonConvertSmall()
        {
            InitializeComponent();
        }
    }
}
