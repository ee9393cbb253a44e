/*
 * Wraps a Button and a TextBlock declared in the XAML so the upload button can be driven through
 * IButton. Text, tooltip and command go to the inner controls, while enabled state and opacity act
 * on the whole user control.
 */
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;
using System.Windows;


namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonUpload.xaml
    /// </summary>
    public partial class ButtonUpload : UserControl, IButton
    {
        public ButtonUpload()
        {
            InitializeComponent();
        }
        #region IButton Members

        public string Text
        {
            get { return TextBlock.Text; }
            set
            {
                TextBlock.Text = value;
            }
        }
        /// <summary>
        /// This string property hides the inherited ToolTip and targets the inner Button instead;
        /// the cast throws if that Button holds a tooltip that is not a string.
        /// </summary>
        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }
        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }


        /// <summary>
        /// Reads and sets the inherited UserControl property.
        /// </summary>
        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set { IsEnabled = value; }
        }


        #endregion

        #region IButton Members

        double IButton.Opacity
        {
            get
            {
                return Opacity;
            }
            set
            {
                Opacity = value;
            }
        }

        #endregion
    }
}
