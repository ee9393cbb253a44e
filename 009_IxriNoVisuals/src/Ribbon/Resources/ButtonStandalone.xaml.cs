/*
 * An image button that dims to half opacity while the left mouse button is held down and goes back
 * to full opacity on release or when the mouse leaves. On release it runs the assigned Command, if
 * there is one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.Ribbon.Resources
{
    /// <summary>
    /// Interaction logic for ButtonStandalone.xaml
    /// </summary>
    public partial class ButtonStandalone : UserControl
    {
        public ButtonStandalone()
        {
            InitializeComponent();

            // The enabled state is copied only once, at construction, and this code does not pass
            // later changes to the inner controls.
            Button.IsEnabled = this.IsEnabled;
            Image.IsEnabled = this.IsEnabled;
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            Button.Opacity = 1;
        }

        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button.Opacity = 0.5;
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Button.Opacity = 1;
            // The command is run with a null parameter and without a CanExecute check. When
            // Command is null, the release only restores the opacity.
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

        // Behavior //
        public ICommand Command
        {
            set;
            get;
        }

        /// <summary>
        /// This property can only be set; it passes the image straight to the inner Image element.
        /// </summary>
        public ImageSource ImageSource
        {
            set
            {
                Image.Source = value;
            }
        }
    }
}
