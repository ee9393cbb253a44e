/*
 * Exposes the XAML TextBlock's text and the inner Button's tooltip and command; the class offers
 * no click member, so callers respond to presses through Command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonUnfinish.xaml
    /// </summary>
    public partial class ButtonUnfinish : UserControl, IButton
    {
        public ButtonUnfinish()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// The inner Button runs this command each time it is clicked.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }


    }
}
