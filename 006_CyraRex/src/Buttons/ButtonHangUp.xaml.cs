/*
 * Sends tooltip, command and click handlers on to the Button defined in the XAML; Text is only
 * stored in this class and reaches no element.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonHangUp.xaml
    /// </summary>
    public partial class ButtonHangUp : UserControl, IButton
    {
        public string Text { get; set; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Each assignment subscribes one more handler to the Button's Click, so handlers
        /// accumulate over repeated sets.
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }

        public ButtonHangUp()
        {
            InitializeComponent();
        }
    }
}
