/*
 * Window that hosts ReminderGanttUserControl and can redraw its data on a timer. Setup renders
 * once and applies the stored row font size. It subscribes to the control's auto-refresh checkbox
 * and interval box. The timer first starts only after the window has a real size. Interval changes
 * and the row font size are written back into the shared configuration. On close the window
 * removes its event handlers, stops the timer and reactivates its owner.
 */
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse;
using System;
using System.Windows;
using System.Windows.Input;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using System.Windows.Threading;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ReminderGanttHandler.xaml
    /// </summary>
    public partial class ReminderGanttHandler : Window
    {
        #region Fields

        private DataCollection _dataCollection;

        /// <summary>
        /// Created lazily by the first StartAutoRefresh and reused afterwards, so at most one Tick
        /// subscription exists.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        #endregion

        #region Commands

        /// <summary>
        /// Shared by the Cancel button and the Escape key gesture, so both close the window.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        #endregion


        public ReminderGanttHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        #region Public Methods

        /// <summary>
        /// Needs CancelButton, so it runs after InitializeComponent; calling it again would add a
        /// second binding.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(commandBindingCancel);
            this.CancelButton.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Order matters: controls must exist before translation and bindings, and the user control
        /// must be initialized before RenderData and the Gantt settings are used.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();

            _dataCollection = dataCollection;
            TranslateControls();
            HandleCommandBindings();
            this.ReminderGanttUserControl.Initialize(_dataCollection, this);
            this.ReminderGanttUserControl.RenderData();
            this.ReminderGanttUserControl.GanttControl.RowFontSize = _dataCollection.Configuration.RowFontSize;
            // Row height is twice the font size; a stored font size of 12 gives a slider value of
            // 24.
            this.ReminderGanttUserControl.GanttControl.RowHeightSlider.Value = _dataCollection.Configuration.RowFontSize * 2;
            this.ReminderGanttUserControl.CheckBoxAutoRefresh.Checked += CheckBoxAutoRefresh_Checked;
            this.ReminderGanttUserControl.CheckBoxAutoRefresh.Unchecked += CheckBoxAutoRefresh_Unchecked;
            this.ReminderGanttUserControl.NumericUpDownAutoRefreshInterval.ValueChanged += NumericUpDownAutoRefreshInterval_ValueChanged;
            // Starting the timer is deferred to the first layout pass in which the window has
            // non-zero size.
            this.LayoutUpdated += OnLayoutUpdated;
        }

        private void CheckBoxAutoRefresh_Checked(object sender, RoutedEventArgs e)
        {
            StartAutoRefresh();
        }

        private void CheckBoxAutoRefresh_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_dispatcherTimer != null)
                _dispatcherTimer.Stop();
        }

        private void OnLayoutUpdated(object o, object e)
        {
            try
            {
                if (this.ActualHeight > 0 && this.ActualWidth > 0)
                {
                    // Unsubscribing first makes this handler run its start logic only once.
                    this.LayoutUpdated -= OnLayoutUpdated;
                    if (this.ReminderGanttUserControl.CheckBoxAutoRefresh.IsChecked.Value == true)
                    {
                        StartAutoRefresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A second call just restarts the existing timer with its current interval.
        /// </summary>
        private void StartAutoRefresh()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Start();
                return;
            }

            _dispatcherTimer = new DispatcherTimer();
            // Intervals of 1 second or less, including 0 and negatives, are replaced by 60 in the
            // configuration and in the numeric box before the timer is created.
            if (_dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds <= 1)
            {
                _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds = 60;
                this.ReminderGanttUserControl.NumericUpDownAutoRefreshInterval.Value = _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds;
            }
            _dispatcherTimer.Tick += DispatcherTimer_Tick;
            // Seconds only: a value of 90 gives TimeSpan(0, 0, 90), which is one and a half
            // minutes.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds);
            _dispatcherTimer.Start();
        }

        /// <summary>
        /// Exceptions from a refresh are logged, so one failed render does not end the refresh
        /// cycle.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                this.ReminderGanttUserControl.RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TranslateControls()
        {
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleReminderGanttHandler");
            this.CancelButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClose");
        }
        #endregion

        #region Events

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        #endregion

        #region Private Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves the row font size the user chose back to the configuration, then detaches handlers
        /// and stops the timer.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                _dataCollection.Configuration.RowFontSize = this.ReminderGanttUserControl.GanttControl.RowFontSize;

                this.CleanUpGarbage();

                if (_dispatcherTimer != null)
                    _dispatcherTimer.Stop();

                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unhooks exactly the three handlers added in Initialize, after cleaning up the user
        /// control.
        /// </summary>
        private void CleanUpGarbage()
        {
            this.ReminderGanttUserControl.CleanUpGarbage();
            this.ReminderGanttUserControl.CheckBoxAutoRefresh.Checked -= CheckBoxAutoRefresh_Checked;
            this.ReminderGanttUserControl.CheckBoxAutoRefresh.Unchecked -= CheckBoxAutoRefresh_Unchecked;
            this.ReminderGanttUserControl.NumericUpDownAutoRefreshInterval.ValueChanged -= NumericUpDownAutoRefreshInterval_ValueChanged;
        }

        /// <summary>
        /// Reads the value from the control rather than the event argument. A running timer picks
        /// up the new interval, and a timer not yet created reads the configuration when
        /// StartAutoRefresh runs.
        /// </summary>
        private void NumericUpDownAutoRefreshInterval_ValueChanged(object sender, int value)
        {
            try
            {
                _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds = this.ReminderGanttUserControl.NumericUpDownAutoRefreshInterval.Value;
                if (_dispatcherTimer != null)
                {
                    _dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
