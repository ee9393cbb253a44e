using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class DropDownButtonNewPerson : UserControl, IButton
    {
        /// <summary>
        /// Drop-down whose menu creates a new person, company, address or contact; its Text also
        /// relies on the TextBlock being the second child of the Grid.
        /// </summary>
        public DropDownButtonNewPerson()
        {
            // The menu buttons are public fields, so callers wire their clicks only after this
            // call has built them.
            InitializeComponent();
        }

        #region public properties
        /// <summary>
        /// Text in button
        /// </summary>
        public string Text { get => ((TextBlock)((Grid)Button.Content).Children[1]).Text; set => ((TextBlock)((Grid)Button.Content).Children[1]).Text = value; }

        /// <summary>
        /// Execute command control.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// Tooltip property
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// 'Enables' part of ibutton, direct transferd to enabled
        /// </summary>
        bool IButton.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }

        /// <summary>
        /// 'Opacity' part of ibutton, direct transferd to opacity
        /// </summary>
        double IButton.Opacity { get => this.Opacity; set => this.Opacity = value; }
        #endregion
    }
}
