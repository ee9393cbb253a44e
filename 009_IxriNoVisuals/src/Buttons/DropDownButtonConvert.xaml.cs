using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class DropDownButtonConvert : UserControl, IButton
    {
        /// <summary>
        /// Large variant: icon above a centred label, with the same menu entries as the small
        /// drop-down but no TranslateControls, so the caller must set every label.
        /// </summary>
        public DropDownButtonConvert()
        {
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
