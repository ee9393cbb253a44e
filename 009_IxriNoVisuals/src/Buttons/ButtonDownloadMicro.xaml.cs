/*
 * Wraps an inner button, forwarding command and tooltip and allowing Click handlers to be
 * attached. Text is kept as a local value only.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    
    
    /// <summary>
    /// ButtonDownloadMicro
    /// </summary>
    public partial class ButtonDownloadMicro : UserControl, IButton
    {
        public ButtonDownloadMicro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stored in an auto-property. Nothing in this class hands it to an element.
        /// </summary>
        public string Text { get; set; }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        /// <summary>
        /// Write-only: each assignment subscribes one more handler to the inner button's Click.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
