/*
 * Code-behind for a large ribbon button. A left press halves its opacity, and releasing or leaving
 * restores it. On release it runs Command if one is set. Text and ImageSource are write-only and
 * pass straight into the headline and the image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.Ribbon.Resources
{
    /// <summary>
    /// Interaction logic for ButtonLarge.xaml
    /// </summary>
    public partial class ButtonLarge : UserControl
    {
        public ButtonLarge()
        {
            InitializeComponent();
            // IsEnabled is copied to the child elements once, here; later changes to it are not
            // passed on by this code.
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
            // Restores full opacity, so a press dragged off the button does not stay dimmed.
            Button.Opacity = 1;
        }

        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button.Opacity = 0.5;
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Button.Opacity = 1;
            // Execute gets a null parameter, and CanExecute is not consulted; without a Command,
            // the release only restores opacity.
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
        public string Text { set { this.HeadlineTextBlock.Text = value; } }
        public ImageSource ImageSource { set { this.Image.Source = value; } }
        #endregion Public properties
    }
}
