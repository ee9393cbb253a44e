/*
 * Exposes a labelled button's Text, ToolTip and Command by forwarding them to the TextBlock and
 * the inner Button. It offers no Click member, so Command is the only way this class gives for
 * reacting to a press.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonRun.xaml
    /// </summary>
    public partial class ButtonRun : UserControl, IButton
    {
        public ButtonRun()
        {
            InitializeComponent();
        }

        #region FromIButton
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        /// <summary>
        /// An assigned command's CanExecute also drives whether the inner Button is enabled.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        #endregion
    }
}
