/*
 * Connects the IButton members to the XAML elements: the caption to the TextBlock, and the
 * tooltip, command and click handlers to the Button.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonFinishSmall.xaml
    /// </summary>
    public partial class ButtonFinishSmall : UserControl, IButton
    {
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        /// <summary>
        /// The (string) cast throws InvalidCastException when read if the tooltip holds non-string
        /// content.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonFinishSmall()
        {
            InitializeComponent();
        }
    }
}
