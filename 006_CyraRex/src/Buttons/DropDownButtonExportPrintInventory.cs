/*
 * Wraps a XAML drop-down button for IButton callers. The label is found at child index 1 of the
 * Grid that forms the inner Button's content, and the command and tooltip are forwarded to that
 * Button.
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
    /// Interaction logic for DropDownButtonExportPrintInventory.xaml
    /// </summary>
    public partial class DropDownButtonExportPrintInventory : IButton
    {
        public DropDownButtonExportPrintInventory()
        {
            InitializeComponent();
        }

        public new String Text
        {
            // Both accessors depend on that layout: a non-Grid content or a non-TextBlock second
            // child leaves a null and throws.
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
        /// Forwards to the control's own IsEnabled, so disabling it also disables the inner Button
        /// and every other child element.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }

    }
}
