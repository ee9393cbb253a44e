using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonWrapSmall : UserControl, IButton
    {
        /// <summary>
        /// Like the small button, but the label wraps, so long translated text grows in height
        /// instead of cutting off.
        /// </summary>
        public ButtonWrapSmall()
        {
            // Named parts Button and TextBlock exist only after this call, so no property may be
            // set before it.
            InitializeComponent();
        }

        #region public properties
        /// <summary>
        /// Text in button
        /// </summary>
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        /// <summary>
        /// Tooltip property
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// Execute command control.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// The click event for the button
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }

        /// <summary>
        /// 'Enables' part of ibutton, direct transferd to enabled
        /// </summary>
        bool IButton.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }

        /// <summary>
        /// 'Opacity' part of ibutton, direct transferd to opacity
        /// </summary>
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
        #endregion
    }
}
