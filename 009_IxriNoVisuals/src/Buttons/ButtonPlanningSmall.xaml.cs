/*
 * Forwards text to the XAML TextBlock, and tooltip, command and click handlers to the inner
 * Button; it can also move keyboard focus onto that Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonPlanningSmall.xaml
    /// </summary>
    public partial class ButtonPlanningSmall : UserControl, IButton
    {
        public ButtonPlanningSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        /// <summary>
        /// The getter casts to string, so it throws if the inner Button's ToolTip holds an object
        /// of another type.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        public new RoutedEventHandler Click { set => Button.Click += value; }
        public void SetFocus()
        {
            Button.Focus();
        }
    }
}
