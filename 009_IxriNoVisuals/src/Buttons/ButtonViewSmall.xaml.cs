/*
 * Ties Text to the XAML TextBlock, and tooltip, command and click handlers to the inner Button,
 * keeping no state beyond those elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonViewSmall.xaml
    /// </summary>
    public partial class ButtonViewSmall : UserControl, IButton
    {
        public ButtonViewSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Handlers are added with +=, so each set stacks one more; the getter always returns null.
        /// </summary>
        public new RoutedEventHandler Click { get => null; set => Button.Click += value; }
    }
}
