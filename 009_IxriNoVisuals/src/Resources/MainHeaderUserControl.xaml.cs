/*
 * Application header with background images, logo and an initial-loading spinner and progress bar.
 * Each constructor stores itself in a static field, so the static SetLogo and progress handler act
 * on the latest header, and SetLogo needs one to exist. The spinner and bar hide once
 * InitialLoading reports everything loaded.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Events;
using System;
using System.Windows.Controls;
using System.Windows.Forms.Design;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IxriNo.Visuals.Resources
{
    public partial class MainHeaderUserControl : UserControl
    {
        private static MainHeaderUserControl _mainHeaderUserControl;

        public MainHeaderUserControl()
        {
            InitializeComponent();
            _mainHeaderUserControl = this;
            SpinnerLabel.Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForLoad");
            ProgressLoading.Foreground = (Brush)FindResource("BackgroundBrush");

            // CheckLoaded gets a check returning AllLoaded and a callback, which goes through
            // Dispatcher.Invoke so hiding happens on this control's thread.
            InitialLoading.CheckLoaded(null, new Func<bool>(() => { return InitialLoading.AllLoaded; }), new Action(() =>
            {
                Dispatcher.Invoke(() => { SpinnerLabel.Visibility = System.Windows.Visibility.Hidden; ProgressLoading.Visibility = System.Windows.Visibility.Hidden; });
            }));
        }

        public void SetHeaderBackgroundLeft(BitmapImage image)
        {
            HeaderBackgroundLeft.Source = image;
        }

        public void SetHeaderBackgroundCenter(BitmapImage image)
        {
            // The centre image fills the grid as a brush, while the left and right images are
            // image sources.
            GridBackground.Background = new ImageBrush(image);
        }

        public void SetHeaderBackgroundRight(BitmapImage image)
        {
            HeaderBackgroundRight.Source = image;
        }
        public static void SetLogo(BitmapImage image)
        {
            _mainHeaderUserControl.Logo.Source = image;
        }
        private void HeaderBackground_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clicking the header moves keyboard focus to Label, taking it out of any input
                // field; failures are ignored.
                Keyboard.ClearFocus();
                Label.Focus();
            }
            catch { }
        }

        public static void StoringProcessor_LoadingProgress(object sender, InitialLoadingProgressEventArgs e)
        {
            try
            {
                // Static so it can be attached as a progress handler; it does nothing before a
                // header exists, updates through the header's dispatcher and logs exceptions
                // instead of throwing.
                if (_mainHeaderUserControl != null)
                    _mainHeaderUserControl.Dispatcher.Invoke(() =>
                    {
                        _mainHeaderUserControl.ProgressLoading.Maximum = e.MaxSteps;
                        _mainHeaderUserControl.ProgressLoading.Value = e.CurrentStep;
                    });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
