/*
 * Adapts a Button whose content is a Grid to IButton. Text reaches into that Grid for its label,
 * while the other members forward to the Button or to the control itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for DropDownButtonNewArticle.xaml
    /// </summary>
    public partial class DropDownButtonNewArticle : UserControl, IButton
    {
        public DropDownButtonNewArticle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Depends on the markup layout: Button.Content must be a Grid whose second child is a
        /// TextBlock. Otherwise the casts or the index throw, for both reading and writing.
        /// </summary>
        public string Text
        {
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

        bool IButton.IsEnabled
        {
            get => this.IsEnabled;
            set => this.IsEnabled = value;
        }

        double IButton.Opacity
        {
            get => Opacity;
            set => Opacity = value;
        }
    }
}
