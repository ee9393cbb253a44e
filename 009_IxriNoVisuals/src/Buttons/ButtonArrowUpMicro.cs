/*
 * Passes Command, ToolTip and Click through to an inner Button so callers configure it without
 * touching the child, and keeps Text as a stored value only.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonArrowUpMicro.xaml
    /// </summary>
    public partial class ButtonArrowUpMicro : UserControl, IButton
    {
        public ButtonArrowUpMicro()
        {
            InitializeComponent();
        }

        #region FromIButton
        /// <summary>
        /// The value is stored only, and no element in this class reads it.
        /// </summary>
        public string Text { get; set; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        /// <summary>
        /// Reading always gives null, so attached handlers can't be inspected, and every write
        /// subscribes one more handler.
        /// </summary>
        public RoutedEventHandler Click { get => null; set => Button.Click += value; }
        #endregion
    }
}
