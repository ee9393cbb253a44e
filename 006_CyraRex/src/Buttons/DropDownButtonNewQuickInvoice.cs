/*
 * Makes a XAML drop-down button usable as an IButton. Its label is the TextBlock at child index 1
 * of the inner Button's Grid content, and the command and tooltip are assigned to the inner Button
 * itself.
 */
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for DropDownButtonNewQuickInvoice.xaml
    /// </summary>
    public partial class DropDownButtonNewQuickInvoice : IButton
    {
        public DropDownButtonNewQuickInvoice()
        {
            InitializeComponent();
        }

        public new String Text
        {
            // If Button.Content is not a Grid, or its second child is not a TextBlock, an as cast
            // yields null and the access throws.
            get => (((Button.Content as Grid).Children[1] as TextBlock).Text);
            set => (((Button.Content as Grid).Children[1] as TextBlock).Text) = value;
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        public String ToolTip
        {
            get { return Button.ToolTip as String; }
            set { Button.ToolTip = value; }
        }

        /// <summary>
        /// Setting IsEnabled here disables the whole control, including the inner Button, not only
        /// the command.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }

    }
}
