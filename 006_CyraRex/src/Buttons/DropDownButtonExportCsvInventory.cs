/*
 * Adapts a XAML drop-down button to IButton. The label is a TextBlock nested in the inner Button's
 * Grid content, while the command and tooltip go straight to the inner Button.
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
    /// Interaction logic for DropDownButtonExportCsvInventory.xaml
    /// </summary>
    public partial class DropDownButtonExportCsvInventory : IButton
    {
        public DropDownButtonExportCsvInventory()
        {
            InitializeComponent();
        }

        public new String Text
        {
            // Both accessors assume Button.Content is a Grid whose second child is a TextBlock.
            // Other content turns a cast into null and the access throws, and a Grid with fewer
            // than two children throws on the index.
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
        /// Disabling the whole control also blocks access to the
        /// drop-down items.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }

    }
}
