/*
 * Lets a XAML drop-down button serve as an IButton. The label is the TextBlock at child index 1
 * inside the inner Button's Grid content, and the command and tooltip are forwarded to that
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
    /// Interaction logic for DropDownButtonThinExportPrintArticle.xaml
    /// </summary>
    public partial class DropDownButtonThinExportPrintArticle : IButton
    {
        public DropDownButtonThinExportPrintArticle()
        {
            InitializeComponent();
        }

        public new String Text
        {
            // Both accessors break if the content is not a Grid, if child 1 is missing, or if it
            // is not a TextBlock. Each of these cases throws.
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
        /// IsEnabled and Opacity act on the whole control, so its inner Button and other children
        /// follow.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }

    }
}
