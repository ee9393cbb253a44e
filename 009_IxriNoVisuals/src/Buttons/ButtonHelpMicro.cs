/*
 * Wraps an inner Button whose Command, ToolTip and Click are reachable through forwarding
 * properties, while Text is kept on the control but shown nowhere here.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonHelpMicro.xaml
    /// </summary>
    public partial class ButtonHelpMicro : UserControl, IButton
    {
        public ButtonHelpMicro()
        {
            InitializeComponent();
        }

        #region FromIButton
        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        /// <summary>
        /// Write-only, and every assignment subscribes one more handler to the Button's Click.
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }
        #endregion
    }
}
