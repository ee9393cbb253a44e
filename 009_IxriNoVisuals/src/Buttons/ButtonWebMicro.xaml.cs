using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonWebMicro : UserControl, IButton
    {
        /// <summary>
        /// Icon-only button: the layout holds just an Image and no TextBlock, so Text is a plain
        /// stored property that nothing on screen shows.
        /// </summary>
        public ButtonWebMicro()
        {
            // Must run before any property is used, because every wrapper reads or writes the
            // named Button, which is null until the XAML is loaded.
            InitializeComponent();
        }

        #region public properties
        /// <summary>
        /// Text in button
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Execute command control.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Tooltip property
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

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
