using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Shows one splash screen during long work. The window runs on its own UI thread, so it keeps
    /// animating while the caller's thread is busy. Show and stop calls nest: the window closes
    /// when every show has been stopped, or at once when stopping is forced.
    /// </summary>
    public class SplashScreenFactory
    {
        /// <summary>
        /// The kind of splash screen. Default shows the text with a progress bar, LoadingIndicator
        /// adds the loading animation; the other names are the callers' names for these two.
        /// </summary>
        public enum SplashScreenType
        {
            Default,
            LoadingIndicator,

            Standard = Default, StandardSplashScreen = Default, StaticSplashScreen = Default, SplashScreen = Default,
            Regular = Default, General = Default, Generic = Default, Simple = Default, Other = Default, Empty = Default,
            Text = Default, Message = Default, InformationMessage = Default, Information = Default, Description = Default,
            StateInfo = Default, Localizable = Default, CUSTOM_SYSTEM_TEXT = Default, CustomSplashScreen = Default,
            Progress = Default, ProgressBarMessageOnly = Default, DelayedProgressBar = Default, TimerDataBar = Default,
            Action = Default, ExecutionStart = Default, OperationRunning = Default, Processing = Default,
            ProcessingData = Default, Saving = Default, SaveScreen = Default, SaveData = Default, UpdateData = Default,
            WorkingOnUpdatingArticleDataSplashScreen = Default, Validating = Default, Search = Default,
            Export = Default, WaitingExportData = Default, Transfer = Default, Order = Default, NETWORK = Default,
            Blocking = Default, Short = Default, Centered = Default, DropShadow = Default, MainWindow = Default,
            WindowDesign_3IL = Default, DebugPreview = Default, OpenStorableSuitableSplashScreen = Default,
            DefaultLongloadNothingToCancel = Default,

            LoadingAnimation = LoadingIndicator, WithAnimation = LoadingIndicator, Spinner = LoadingIndicator,
            CircleWithMessage = LoadingIndicator, POINTS = LoadingIndicator, Pizza = LoadingIndicator,
            PotratoFull = LoadingIndicator, Hurray = LoadingIndicator, Indeterminate1 = LoadingIndicator,
            IndeterminateDimScreen = LoadingIndicator, Loading = LoadingIndicator, DefaultLoading = LoadingIndicator,
            LoadingScreen = LoadingIndicator, loadingScreen = LoadingIndicator, Load = LoadingIndicator,
            BasicLoad = LoadingIndicator, LoadingData = LoadingIndicator, LoadingInformations = LoadingIndicator,
            LoadingControls = LoadingIndicator, DisplayLoading = LoadingIndicator, ErpLoading = LoadingIndicator,
            FetchingData = LoadingIndicator, Busy = LoadingIndicator, Wait = LoadingIndicator,
            WaitCursor = LoadingIndicator, WaitScreen = LoadingIndicator, PleaseWait = LoadingIndicator,
            Please_Wait = LoadingIndicator,
        }

        private const int AnimationSpeed = 200;

        private static readonly object _lock = new object();
        private static Window _splashScreen;
        private static int _showCount;
        private static int _currentStep;
        private static int _maxStep;

        /// <summary>
        /// Shows the splash screen, or counts one more show while it is already up (a given info
        /// text then replaces the current one). With a product name the start-up splash screen
        /// with product and version is shown. If showImmediately is false, the loading animation
        /// waits a moment, so it does not flash for short work.
        /// </summary>
        public static void ShowSplashScreen(SplashScreenType type = SplashScreenType.Default, string infoMessage = null,
            string productName = null, string versionName = null, string versionDate = null, bool showImmediately = false)
        {
            lock (_lock)
            {
                _showCount++;
                if (_splashScreen != null)
                {
                    if (infoMessage != null)
                    {
                        SetCurrentStateInfo(infoMessage);
                    }
                    return;
                }

                _currentStep = 0;
                _maxStep = 0;
                var shown = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    try
                    {
                        Window window;
                        if (productName != null)
                        {
                            window = new InitialSplashscreen(productName, versionName, versionDate, null);
                            ((ICommentedSplashscreen)window).SetInfo(infoMessage);
                        }
                        else if (type == SplashScreenType.LoadingIndicator)
                        {
                            window = new AnimatedSplashscreenV2(infoMessage, showImmediately);
                        }
                        else
                        {
                            window = new AnimatedSplashscreen(infoMessage);
                        }
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        window.ShowInTaskbar = false;
                        window.Closed += (sender, e) => window.Dispatcher.InvokeShutdown();
                        window.Show();
                        _splashScreen = window;
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                        return;
                    }
                    finally
                    {
                        shown.Set();
                    }
                    Dispatcher.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Name = "SplashScreen";
                thread.Start();
                shown.Wait();
            }
        }

        /// <summary>
        /// Stops one show of the splash screen; the window closes when no show is left. Forced, it
        /// closes at once. A stop without a show does nothing. The given window is brought to the
        /// front afterwards.
        /// </summary>
        public static void StopSplashScreen(bool force = false, Window topMostWindow = null)
        {
            Window window = null;
            lock (_lock)
            {
                _showCount = force ? 0 : Math.Max(0, _showCount - 1);
                if (_showCount == 0)
                {
                    window = _splashScreen;
                    _splashScreen = null;
                }
            }

            if (window != null)
            {
                window.Dispatcher.BeginInvoke(new Action(window.Close));
            }
            if (topMostWindow != null)
            {
                topMostWindow.Dispatcher.BeginInvoke(new Action(() => topMostWindow.Activate()));
            }
        }

        /// <summary>
        /// Sets the text telling what is being done.
        /// </summary>
        public static void SetCurrentStateInfo(string info)
        {
            Invoke(splashScreen => splashScreen.SetInfo(info));
        }

        /// <summary>
        /// Shows the progress as currentStep out of maxStep, for example 3 of 10.
        /// </summary>
        public static void SetProgress(int currentStep, int maxStep)
        {
            lock (_lock)
            {
                _currentStep = currentStep;
                _maxStep = maxStep;
            }
            Invoke(splashScreen => splashScreen.SetProgress(currentStep, maxStep, AnimationSpeed));
        }

        /// <summary>
        /// Shows the progress as currentStep out of the last given maximum.
        /// </summary>
        public static void SetProgress(int currentStep)
        {
            SetProgress(currentStep, _maxStep);
        }

        /// <summary>
        /// Moves the progress on by one step.
        /// </summary>
        public static void IncrementProgress()
        {
            SetProgress(_currentStep + 1, _maxStep);
        }

        private static void Invoke(Action<ICommentedSplashscreen> action)
        {
            var window = _splashScreen;
            if (window is ICommentedSplashscreen splashScreen)
            {
                window.Dispatcher.BeginInvoke(new Action(() => action(splashScreen)));
            }
        }
    }
}
