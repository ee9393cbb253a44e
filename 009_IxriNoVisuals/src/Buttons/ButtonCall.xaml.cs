/*
 * Connects an inner Button to IButton, forwarding command, tooltip and click handlers, with
 * IsEnabled and Opacity applied to the whole control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
	/// <summary>
	/// Interaktionslogik für ButtonCall.xaml
	/// </summary>
	public partial class ButtonCall : UserControl, IButton
    {
        public ButtonCall()
        {
            this.InitializeComponent();
        }

        
        /// <summary>
        /// Auto-property: the value is kept here and not handed to any element by this class.
        /// </summary>
        public string Text { get; set; }

        public string ToolTip
        {
            get
            {
                return (string)Button.ToolTip;
            }
            set
            {
                Button.ToolTip = value;
            }
        }

        public ICommand Command
        {
            get
            {
                return Button.Command;
            }
            set
            {
                Button.Command = value;
            }
        }

        /// <summary>
        /// Has no getter; each assignment subscribes another handler to the inner Button.
        /// </summary>
        public RoutedEventHandler Click
        {
            set
            {
                Button.Click += value;
            }
        }

        bool IButton.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
    }
}
