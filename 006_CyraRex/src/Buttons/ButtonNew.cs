/*
 * Exposes a XAML-defined button through IButton. Text and tooltip reach the inner TextBlock and
 * Button, and a command set here runs when that inner Button is clicked.
 */
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using System;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonNew.xaml
    /// </summary>
    public partial class ButtonNew : IButton
    {
        public ButtonNew()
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
            // An as cast returns null when the tooltip holds anything other than a string.
            get { return Button.ToolTip as String; }
            set { Button.ToolTip = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        /// <summary>
        /// Opacity is set on the whole control, so the label and the inner Button fade together.
        /// </summary>
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
    }
}
