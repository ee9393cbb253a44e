/*
 * Forwards Text to the TextBlock and ToolTip, Command and Click to the inner Button, so outside
 * code sets up the button without touching its child elements.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonHidePrices.xaml
    /// </summary>
    public partial class ButtonHidePrices : UserControl, IButton
    {
        public ButtonHidePrices()
        {
            InitializeComponent();
        }

        #region FromIButton
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        /// <summary>
        /// Sets the inner Button's tooltip instead of the UserControl's inherited ToolTip, which
        /// this string member hides.
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public RoutedEventHandler Click { set => Button.Click += value; }
        #endregion
    }
}
