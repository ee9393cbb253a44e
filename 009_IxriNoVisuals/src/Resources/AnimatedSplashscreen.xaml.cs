using System.Threading;
using System.Windows;
using System.Windows.Media;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für AnimatedSplashscreen.xaml
    /// </summary>
    public partial class AnimatedSplashscreen : Window, ICommentedSplashscreen
    {
        public AnimatedSplashscreen()
        {
            try
            {
                InitializeComponent();
                // Only this constructor assigns an owner; the one taking the info text does not.
                Owner = Application.Current.MainWindow;

                // Refresh SplashScreen colors according to ixrinos pallete
                ProgressBar.Foreground = (Brush)FindResource("BackgroundBrush");

                // In case it covers other windows, to which we don't have control
                Topmost = true;
            }
            catch { }
        }

        public AnimatedSplashscreen(string info)
        {
            try
            {
                InitializeComponent();
                // Must follow InitializeComponent, because VisibleText exists only after it.
                SetInfo(info);
                
                // Refresh SplashScreen colors according to ixrinos pallete
                ProgressBar.Foreground = (Brush)FindResource("BackgroundBrush");

                // In case it covers other windows, to which we don't have control
                Topmost = true;
            }
            catch { }
        }

        public void SetInfo(string info)
        {
            VisibleText.Text = info;
        }

        public void SetProgress(int currentStep, int maxStep, int animationSpeed = 200)
        {
            ProgressBar.Visibility = Visibility.Visible;
            ProgressBar.Minimum = 0;
            // The bar runs from 0 to maxStep, so step 3 of 6 shows half full.
            ProgressBar.Maximum = maxStep;
            ProgressBar.SetValueAnimated(currentStep, animationSpeed);

            // Only when the final step is reached does this block the calling thread for 100 ms
            // before returning.
            if (currentStep == maxStep)
            {
                Thread.Sleep(100);
            }
        }
    }
}
