using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonWarehouseSmall : UserControl, IButton
    {
        /// <summary>
        /// Small button with an icon followed by a label, laid out horizontally in one StackPanel
        /// inside the inner Button.
        /// </summary>
        public ButtonWarehouseSmall()
        {
            InitializeComponent();
        }

        #region public properties
        /// <summary>
        /// Text in    button
        /// </summary>
        public string Text { get => TextBlock.Text; set => TextBlock .Text = value; }

        /// <summary>
        /// Button enabled
        /// </summary>
        public bool Enabled
        {
            // Reads only the inner Button, so IButton.IsEnabled on the whole control is not
            // reflected here.
            get => Button.IsEnabled;
            set
            {
                // Disabling the inner Button alone does not grey out the image, so the opacity is
                // set by hand below.
                Button.IsEnabled = value;
                if (value)
                {
                    // Full opacity whenever enabled, so a value of 0.5 left by an earlier disable
                    // is undone.
                    Image.Opacity = 1;
                }
                else
                {
                    // Half opacity marks the icon as disabled; the label text keeps its own look.
                    Image.Opacity = 0.5;
                }
            }
        }

        /// <summary>
        /// Tooltip property
        /// </summary>
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// Execute command control.
        /// </summary>
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// The click event for the button
        /// </summary>
        public RoutedEventHandler Click { set => Button.Click += value; }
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
