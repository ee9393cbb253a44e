/*
 * Lets callers drive a XAML-defined button through IButton. The label goes to the inner TextBlock,
 * and the tooltip and command go to the inner Button. Enabled state and opacity apply to the whole
 * control.
 */
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using System;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonArticle.xaml
    /// </summary>
    public partial class ButtonArticle : IButton
    {
        public ButtonArticle()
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
            // The getter uses an as cast, so a tooltip that was set elsewhere to non-string
            // content reads back as null.
            get { return Button.ToolTip as String; }
            set { Button.ToolTip = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// These forward to the control's own inherited properties, so disabling through IButton
        /// also disables the inner Button.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
    }
}
