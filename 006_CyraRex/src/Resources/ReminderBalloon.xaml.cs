using System.Windows.Controls;
using Hardcodet.Wpf.TaskbarNotification;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ReminderBalloon.xaml
    /// </summary>
    public partial class ReminderBalloon : UserControl
    {
        public ReminderBalloon()
        {
            InitializeComponent();
            // Registered on this control so closing goes through OnBalloonClosing and the
            // slide-out animation plays.
            TaskbarIcon.AddBalloonClosingHandler(this, this.OnBalloonClosing);
        }

        /// <summary>
        /// Set once closing starts; it is never reset, because a closing balloon does not reopen.
        /// </summary>
        private bool isClosing;

        private void me_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //Starting the fade in animation
            var storyboard = (System.Windows.Media.Animation.Storyboard)this.FindResource("StoryboardSwipeInRightToLeft");
            storyboard.Begin();
        }

        private void OnBalloonClosing(object sender, System.Windows.RoutedEventArgs e)
        {
            //play fade out animation before closing
            e.Handled = true;//suppresses the popup from being closed immediately
            isClosing = true;
            var storyboard = (System.Windows.Media.Animation.Storyboard)this.FindResource("StoryboardSwipeOutLeftToRight");
            storyboard.Begin();
        }
    }
}
