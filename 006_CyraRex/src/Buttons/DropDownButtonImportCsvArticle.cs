/*
 * Presents a XAML drop-down button as an IButton. The label sits at child index 1 of the Grid
 * inside the inner Button, and the command and tooltip pass directly to the inner Button.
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
    /// Interaction logic for DropDownButtonImportCsvArticle.xaml
    /// </summary>
    public partial class DropDownButtonImportCsvArticle : IButton
    {
        public DropDownButtonImportCsvArticle()
        {
            InitializeComponent();
        }

        public new String Text
        {
            // This only works while Button.Content is a Grid with at least two children and the
            // second is a TextBlock. Otherwise it throws.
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
        /// Both members act on the whole control, so its inner Button and other children are
        /// disabled or faded with it.
        /// </summary>
        bool IButton.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }

    }
}
