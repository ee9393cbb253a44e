/*
 * Three export buttons for PDF and CSV share the IButton surface. The drop-down variant finds its
 * label inside the Button's Grid content, while the two Small variants use a named TextBlock
 * directly. In all three, ToolTip and Command forward to the inner Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for DropDownButtonExportPdfProcess.xaml
    /// </summary>
    public partial class DropDownButtonExportPdfProcess : IButton
    {
        public DropDownButtonExportPdfProcess()
        {
            InitializeComponent();
        }

        public string Text
        {
            // Depends on the XAML layout: reordering the Grid children or replacing the TextBlock
            // at index 1 makes both get and set fail with a cast or index exception.
            get => ((TextBlock)((Grid)Button.Content).Children[1]).Text;
            set => ((TextBlock)((Grid)Button.Content).Children[1]).Text = value;
        }


        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }
    }


    /// <summary>
    /// Interaction logic for ButtonExportPdfSmall.xaml
    /// </summary>
    public partial class ButtonExportPdfSmall : IButton
    {
        public ButtonExportPdfSmall()
        {
            InitializeComponent();
        }
        public string Text
        {
            // Unlike the drop-down, the label is a named element, so reordering the surrounding
            // layout does not affect these accessors.
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }
        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }
    }

    /// <summary>
    /// Interaction logic for ButtonExportCsvSmall.xaml
    /// </summary>
    public partial class ButtonExportCsvSmall : IButton
    {
        public ButtonExportCsvSmall()
        {
            InitializeComponent();
        }
        public string Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        public string ToolTip
        {
            // Reading returns null when no tooltip is set, but a non-string tooltip would throw on
            // the cast.
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }
        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }
    }
}
