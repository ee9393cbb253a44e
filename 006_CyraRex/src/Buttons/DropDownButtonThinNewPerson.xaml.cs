using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Thin drop-down for a new customer, supplier or crew member, as DropDownButtonThinNewArticle
    /// is for articles.
    /// </summary>
    public partial class DropDownButtonThinNewPerson : UserControl, IButton
    {
        /// <summary>
        /// Command and ToolTip go to the toolkit drop-down button. The three creation buttons
        /// inside its content keep their own commands.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        /// <summary>
        /// Stored only. The drop-down button shows no caption from it.
        /// </summary>
        public string Text { get; set; }
        
        public DropDownButtonThinNewPerson()
        {
            InitializeComponent();
        }
    }
}
