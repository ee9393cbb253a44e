/*
 * Medium-size counterpart of ButtonLarge with the same logic: a left press dims the button to half
 * opacity, mouse leave and left release bring it back to full, and the release executes Command
 * when one is set. The right-button and mouse-enter handlers do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Ribbon.Resources
{
    /// <summary>
    /// Interaction logic for ButtonMedium.xaml
    /// </summary>
    public partial class ButtonMedium : UserControl
    {
        public ButtonMedium()
        {
            InitializeComponent();
            // The enabled state is read once at construction and copied to the button, image and
            // headline.
            Button.IsEnabled = IsEnabled;
            Image.IsEnabled = IsEnabled;
            HeadlineTextBlock.IsEnabled = IsEnabled;
        }

        #region Events methods
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            Button.Opacity = 1;
        }

        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opacity 0.5 marks the pressed state until release or leave.
            Button.Opacity = 0.5;
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Button.Opacity = 1;
            // Fires on release, not on press, with a null parameter; a null Command makes the
            // click do nothing beyond the opacity reset.
            if (Command != null)
            {
                Command.Execute(null);
            }
        }

        private void Button_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Button_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion Events methods

        #region Public properties
        public ICommand Command { set; get; }
        /// <summary>
        /// Setters only: with no getter, a caption set here cannot be read back through Text.
        /// </summary>
        public string Text { set { this.HeadlineTextBlock.Text = value; } }
	    public ImageSource ImageSource { set { this.Image.Source = value; } }
	    #endregion Public properties
    }
}
