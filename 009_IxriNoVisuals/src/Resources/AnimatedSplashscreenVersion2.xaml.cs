namespace IxriNo.Visuals.Resources
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Threading;
    using System.Windows.Threading;
    using IxriNo.Visuals.Controller;

    /// <summary>
    /// Provides methods to interact with the splash screen version 2.
    /// </summary>
    public partial class AnimatedSplashscreenV2 : Window, ICommentedSplashscreen
    {
        #region Fields

        private List<BitmapImage> _images;
        private IEnumerator<BitmapImage> _imageEnum;
        private bool _showImmediately;
        private bool _justLoaded;

        #endregion

        #region Methods

        #region Public
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimatedSplashscreenV2" /> class.
        /// </summary>
        /// <param name="info">The information which will be displayed inside the splash screen.</param>
        /// <param name="showImmediately">If set to false the loading animation will wait for 500ms. Therefore animation will not be displayed if show finishes within 500ms.</param>
        public AnimatedSplashscreenV2(string info, bool showImmediately)
        {
            this.InitializeComponent();

            _showImmediately = showImmediately;

            this.SetInfo(info);

            try
            {
                // Applying the brush is best effort: if the resource is missing, FindResource
                // throws, and the progress bar keeps its default color.
                ProgressBar.Foreground = (System.Windows.Media.Brush)FindResource("BackgroundBrush");
            }
            catch { }

            this.Topmost = true;

            // _images is always null here, because it is a per-instance field and this is the
            // constructor, so 110 frames are loaded every time a splash screen is created.
            if (_images == null)
            {
                _images = new List<BitmapImage>();
                // The frames run from 0 to 109 inclusive.
                for (var i = 0; i <= 109; i++)        
                {
                    var num = "";
                    
                    num = i.ToString();
                    // The number is padded with zeros to five digits, so 7 becomes 00007 and 42
                    // becomes 00042. Numbers with four or more digits would be left as they are,
                    // but the loop never reaches them.
                    if (num.Length == 1)
                    {
                        num = "0000" + num;
                    }
                    else if (num.Length == 2)
                    {
                        num = "000" + num;
                    }
                    else if (num.Length == 3)
                    {
                        num = "00" + num;
                    }
                    BitmapImage image = new BitmapImage(new Uri(String.Format("pack://application:,,,/IxriNo.Visuals;component/Images/Sequence/IxrinoLoading-150x150_{0}.png", num), UriKind.Absolute));
                    _images.Add(image);
                }
            }
        }

        #endregion

        #region ICommentedSplashscreen
        /// <summary>
        /// Sets the information.
        /// </summary>
        /// <param name="info">The information.</param>
        public void SetInfo(string info)
        {
            VisibleText.Text = info;
        }

        /// <summary>
        /// Sets the progress.
        /// </summary>
        /// <param name="currentStep">The current step.</param>
        /// <param name="maxStep">The maximum step.</param>
        /// <param name="animationSpeed">Animation speed.</param>
        public void SetProgress(int currentStep, int maxStep, int animationSpeed = 200)
        {
            AnimationImage.Visibility = Visibility.Visible;
            ProgressBar.Visibility = Visibility.Visible;
            VisibleText.Visibility = Visibility.Visible;
            ProgressBar.Minimum = 0;
            ProgressBar.Maximum = maxStep;
            (this.ProgressBar).SetValueAnimated(currentStep, animationSpeed);
            // On the last step, the UI thread sleeps for 100 ms.
            if (currentStep == maxStep)
            {
                Thread.Sleep(100);
            }
        }
        #endregion
        #endregion
        #endregion

        #region EventTriggered

        /// <summary>
        /// Timer Tick.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // On the first tick after loading, a delayed splash sleeps on the UI thread for 490 ms
            // before it shows any frame.
            if (this._justLoaded)
            {
                this._justLoaded = false;
                if (_showImmediately == false)
                {
                    System.Threading.Thread.Sleep(490);
                }
            }

            // When the sequence is exhausted, a new enumerator starts it again at the first frame,
            // so the animation loops.
            if (this._imageEnum == null || (!this._imageEnum.MoveNext()))
            {
                this._imageEnum = this._images.GetEnumerator();
                this._imageEnum.MoveNext();
            }
            AnimationImage.Source = _imageEnum.Current;
        }

        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this._justLoaded = true;

            var timer = new DispatcherTimer();
            // A frame every 30 ms runs the 110 frames in about 3.3 seconds per loop. The timer is
            // only stopped when the dispatcher or window goes away.
            timer.Interval = TimeSpan.FromMilliseconds(30);

            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }
        #endregion
    }
}
