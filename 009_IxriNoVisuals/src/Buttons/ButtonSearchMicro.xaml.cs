/*
 * Code-behind for a micro button without a visible label that forwards its command, tooltip and
 * click handlers to the inner Button element.
 */
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonSearchMicro.xaml
    /// </summary>
    public partial class ButtonSearchMicro:IButton
    {
        public ButtonSearchMicro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stored here; this class never puts it on the button.
        /// </summary>
        public string Text { get; set; }

        public ICommand Command
        {
            get => this.Button.Command;
            set => this.Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)this.Button.ToolTip;
            set => this.Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            // This has no getter, and each assignment adds another Click handler without removing
            // earlier ones.
            set => this.Button.Click += value;
        }
    }
}
