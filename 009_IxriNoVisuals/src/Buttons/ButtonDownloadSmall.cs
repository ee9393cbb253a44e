/*
 * Exposes a labelled button's Text, ToolTip, Command and Click by forwarding each to the TextBlock
 * or the inner Button.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonDownloadSmall.xaml
    /// </summary>
    public partial class ButtonDownloadSmall : UserControl, IButton
    {
        /// <summary>
        /// InitializeComponent has to run first, because every accessor dereferences the Button and
        /// TextBlock elements it creates.
        /// </summary>
        public ButtonDownloadSmall()
        {
            InitializeComponent();
        }

        #region FromIButton
        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        /// <summary>
        /// The getter always yields null, and the setter only adds handlers.
        /// </summary>
        public RoutedEventHandler Click { get => null; set => Button.Click += value; }
        #endregion
    }
}
