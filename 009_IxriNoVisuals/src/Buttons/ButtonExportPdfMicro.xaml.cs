/*
 * Micro export button wrapping an inner Button and Image; besides the IButton members, which
 * forward to the Button or the whole control, it offers Enabled, which toggles the Button and dims
 * the Image.
 */
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonExportPdfMicro : IButton
    {
        public ButtonExportPdfMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        /// <summary>
        /// Acts on the inner Button only, unlike IButton.IsEnabled; true sets the Image to full
        /// opacity, false to 0.5, and the getter reads the Button's state.
        /// </summary>
        public bool Enabled
        {
            get => Button.IsEnabled;
            set
            {
                Button.IsEnabled = value;
                if (value)
                {
                    Image.Opacity = 1;
                }
                else
                {
                    Image.Opacity = .5;
                }


            }
        }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }


        public RoutedEventHandler Click { get => null; set => Button.Click += value; }
        public string Uid { get => Button.Uid; set => Button.Uid = value; }

        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        double IButton.Opacity { get => Opacity; set => Opacity = value; }
    }
}
