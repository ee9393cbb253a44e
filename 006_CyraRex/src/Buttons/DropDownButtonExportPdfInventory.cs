/*
 * Exposes a XAML drop-down button through IButton. The inner Button's Grid content holds the label
 * TextBlock at child index 1, and the tooltip and command are set directly on that Button.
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
    /// Interaction logic for DropDownButtonExportPdfInventory.xaml
    /// </summary>
    public partial class DropDownButtonExportPdfInventory : IButton
    {
        public DropDownButtonExportPdfInventory()
        {
            InitializeComponent();
        }

        public new String Text
        {
            // Reading or writing fails if the content is not a Grid or child 1 is not a TextBlock,
            // because the as casts then give null. Fewer than two children makes the index throw.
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
        /// Disabling the whole control also disables the items in the
        /// drop-down list.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }

    }
}
