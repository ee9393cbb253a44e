/*
 * Code-behind for a micro "new" button with no label element: Text is only stored, while Command,
 * ToolTip and Click go to the inner Button.
 */
using System.Windows.Controls;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonNewMicro.xaml
    /// </summary>
    public partial class ButtonNewMicro : UserControl, IButton
    {
        public ButtonNewMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        /// <summary>
        /// The getter always returns null; each set adds another handler to the inner Button with
        /// +=.
        /// </summary>
        public System.Windows.RoutedEventHandler Click { get => null;
            set => Button.Click += value; }

    }
}
