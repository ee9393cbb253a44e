using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Interfaces.Date;
using IxriNo.DataWarehouse.Models;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IxriNo.Visuals.Resources
{
    public partial class InitialSplashscreen : Window, ICommentedSplashscreen
    {
        public InitialSplashscreen(string productName, string versionName, string versionDate, string uriSource)
        {
            InitializeComponent();
            ProgressBar.Foreground = (Brush)FindResource("BackgroundBrush");

            try
            {
                Title = productName;
                DateTime currentDateTime = DateTime.Now;

                //Bereken eventuele dagen tot/na Pasen, en verander het icoon
                TimeSpan? daysToEaster = null;
                // Inner try so a failing Easter calculation only leaves daysToEaster null, which
                // skips the Easter branch without stopping the other date checks.
                try
                {
                    var easterDayCalculator = new EasterDayCalculator();
                    DateTime easterDay = easterDayCalculator.GetDate(currentDateTime.Year);
                    // Positive before Easter and negative after; both sides are dates at midnight,
                    // so Days is a whole day count.
                    daysToEaster = easterDay - currentDateTime.Date;
                }
                catch { }

                // The branches form one else-if chain, so at most one seasonal image replaces the
                // default, and earlier branches win where ranges meet.
                if (currentDateTime.Year == 2022 && currentDateTime.Month == 4 && currentDateTime.Day <= 29)
                {
                    BackgroundImage.Visibility = Visibility.Hidden;
                    //e.g. Jaarwisseling of feestdag
                    BackgroundImagePLS22.Visibility = Visibility.Visible;
                    VisibleText.Foreground = (Brush)new BrushConverter().ConvertFrom("#55575656");
                    Copyright.Foreground = (Brush)new BrushConverter().ConvertFrom("#55575656");
                }
                else if (currentDateTime.Month == 12 && (currentDateTime.Day >= 1 && currentDateTime.Day <= 27))
                {
                    BackgroundImage.Visibility = Visibility.Hidden;
                    //e.g. Jaarwisseling of feestdag
                    BackgroundImageXmas.Visibility = Visibility.Visible;

                    Version.Foreground = (Brush)new BrushConverter().ConvertFrom("#ffffff");
                    ProgressBar.Foreground = (Brush)new BrushConverter().ConvertFrom("#dd0808");
                    VisibleText.Foreground = (Brush)new BrushConverter().ConvertFrom("#dd0808");
                    Copyright.Foreground = (Brush)new BrushConverter().ConvertFrom("#dd0808");
                }
                else if ((currentDateTime.Month == 12 && currentDateTime.Day > 30) || (currentDateTime.Month == 1 && currentDateTime.Day <= 3))
                {
                    // Day > 30 in December matches only the 31st, so this covers December 31 to
                    // January 3.
                    BackgroundImage.Visibility = Visibility.Hidden;
                    //e.g. Jaarwisseling of feestdag
                    BackgroundImageNewYearsEve.Visibility = Visibility.Visible;

                    Version.Foreground = (Brush)new BrushConverter().ConvertFrom("#ffffff");
                }
                else if ((daysToEaster != null && daysToEaster.Value.Days >= -4 && daysToEaster.Value.Days <= 4))
                {
                    // Within four days either side: with Easter on April 9, April 5 gives Days 4
                    // and April 13 gives -4, and both match.
                    BackgroundImage.Visibility = Visibility.Hidden;
                    //e.g. Jaarwisseling of feestdag
                    BackgroundImageEaster.Visibility = Visibility.Visible;
                }
                else if ((currentDateTime.Month == 10 && (currentDateTime.Day >= 24 && currentDateTime.Day <= 31)) || currentDateTime.Date == new DateTime(2020, 11, 2))
                {
                    BackgroundImage.Visibility = Visibility.Hidden;
                    //e.g. Jaarwisseling of feestdag
                    BackgroundImageHalloween.Visibility = Visibility.Visible;
                }

                //En nog een leuke laten we meedoen; de 1e april!
                if (currentDateTime.Month == 4 && currentDateTime.Day == 1)
                {
                    // The image turns upside down only on the first splash of April 1; later
                    // starts that day see it normally, and any other day resets the flag for the
                    // next April 1.
                    if (!DataCollection.CurrentInstance.Configuration.SplashSeen)
                    {
                        RotateTransform rotateTransform = new RotateTransform(180);
                        // A centred origin makes the 180-degree turn rotate the image in place
                        // rather than around its top-left corner.
                        BackgroundImage.RenderTransformOrigin = new Point(0.5, 0.5);
                        BackgroundImage.RenderTransform = rotateTransform;
                    }
                    DataCollection.CurrentInstance.Configuration.SplashSeen = true;
                }
                else
                {
                    DataCollection.CurrentInstance.Configuration.SplashSeen = false;
                }
            }
            catch { }

            //Zet de versienummer
            Version.Text = $"{productName} v{versionName} ({versionDate})";
            // These texts are set outside the try block, so they appear even when the date logic
            // or configuration access failed.
            Copyright.Text = $"© {DateTime.Now.Year} {AppDataFiles.DISTRIBUTOR}";

            if (!string.IsNullOrEmpty(uriSource))
            {
                // Runs after the seasonal block, so the given relative image and white version
                // text override any seasonal choice.
                BackgroundImage.Source = new BitmapImage(new Uri(uriSource, UriKind.Relative));
                Version.Foreground = Brushes.White;
            }

            Topmost = false;
        }

        public void SetInfo(string info) { VisibleText.Text = info; }

        public void SetProgress(int currentStep, int maxStep, int animationSpeed)
        {
            // Maximum takes maxStep directly, so step 3 of 10 fills the bar to 30%.
            ProgressBar.Minimum = 0;
            ProgressBar.Maximum = maxStep;
            ProgressBar.Value = currentStep;
        }
    }
}
