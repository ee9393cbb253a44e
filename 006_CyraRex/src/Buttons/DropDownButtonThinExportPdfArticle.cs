/*
 * Adapts a XAML drop-down button to IButton. Text is read from and written to the TextBlock at
 * child index 1 of the inner Button's Grid content, while the command and tooltip are set on the
 * inner Button.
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
    /// Interaction logic for DropDownButtonThinExportPdfArticle.xaml
    /// </summary>
    public partial class DropDownButtonThinExportPdfArticle : IButton
    {
        public DropDownButtonThinExportPdfArticle()
        {
            InitializeComponent();
        }

        public new String Text
        {
            // Requires Button.Content to be a Grid whose second child is a TextBlock. A different
            // layout throws on the null cast or on the index.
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
        /// Forwarded to the control's own properties, so the whole control is disabled or faded,
        /// not just the inner Button.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }

    }
}
