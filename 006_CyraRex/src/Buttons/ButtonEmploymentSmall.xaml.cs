using IxriNo.Visuals.Buttons;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonEmploymentSmall.xaml
    /// </summary>
    public partial class ButtonEmploymentSmall : UserControl, IButton
    {
        /// <summary>
        /// The caption is the TextBlock beside the image. This control exposes no click hook, so
        /// actions must come through Command.
        /// </summary>
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        /// <summary>
        /// The cast throws if Button.ToolTip holds a non-string object.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        public ButtonEmploymentSmall()
        {
            InitializeComponent();
        }
    }
}
