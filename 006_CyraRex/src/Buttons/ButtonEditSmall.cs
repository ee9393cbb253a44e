/*
 * Adapts a XAML-defined button to IButton by forwarding the label, tooltip and command to its
 * inner TextBlock and Button. It also lets callers attach a click handler to that inner Button.
 */
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using System;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonEditSmall.xaml
    /// </summary>
    public partial class ButtonEditSmall : IButton
    {
        public ButtonEditSmall()
        {
            InitializeComponent();
        }

        public new String Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }


        public String ToolTip
        {
            get { return Button.ToolTip as String; }
            set { Button.ToolTip = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// Each assignment subscribes one more handler with +=, and handlers attached earlier stay
        /// attached. The getter always returns null, so it cannot report what is subscribed.
        /// </summary>
        public new RoutedEventHandler Click
        {
            get { return null; }
            set { Button.Click += value; }
        }

        /// <summary>
        /// Explicit IButton members act on the whole control rather than on the inner Button alone.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
    }
}
