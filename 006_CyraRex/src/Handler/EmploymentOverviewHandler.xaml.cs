/*
 * Shows an employment overview window that hosts PersonHandlerEmploymentUserControl and can
 * refresh it on a timer. Every constructor runs Initialize, which translates the window, binds
 * Escape to close, initializes the control (passing a process when one is given) and renders its
 * default data. The list constructors then render the given persons, transports or articles. The
 * auto-refresh checkbox and interval field drive a lazily created DispatcherTimer whose ticks
 * re-render the control, and the timer first starts after the window has a size. On close, the row
 * font size is written back to the configuration and the event handlers are detached.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    public partial class EmploymentOverviewHandler
    {
        #region Constructor

        DataCollection _dataCollection;
        /// <summary>
        /// Created on the first start of auto refresh and reused afterwards; it is null until then.
        /// </summary>
        DispatcherTimer _dispatcherTimer;

        public EmploymentOverviewHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        public EmploymentOverviewHandler(DataCollection dataCollection, List<Person> persons)
        {
            Initialize(dataCollection);
            PersonHandlerEmploymentUserControl.RenderData(persons);
        }

        public EmploymentOverviewHandler(DataCollection dataCollection, List<Transport> transports)
        {
            Initialize(dataCollection);
            PersonHandlerEmploymentUserControl.RenderData(transports);
        }

        public EmploymentOverviewHandler(DataCollection dataCollection, List<ArticleInstance> articles)
        {
            Initialize(dataCollection);
            PersonHandlerEmploymentUserControl.RenderData(articles);
        }

        public EmploymentOverviewHandler(DataCollection dataCollection, Process process)
        {
            Initialize(dataCollection, process);
        }

        public RoutedCommand CommandCancel = new RoutedCommand();

        public void HandleCommandBindings()
        {
            CommandBinding commandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandBinding);
            CancelButton.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Sets the Gantt row height slider to twice the configured row font size, so a size of 12
        /// gives 24. The layout handler subscribed last defers the first auto-refresh start until
        /// the window has been laid out.
        /// </summary>
        private void Initialize(DataCollection dataCollection, Process process = null)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            TranslateControls();
            HandleCommandBindings();

            PersonHandlerEmploymentUserControl.Initialize(_dataCollection, this, process);
            PersonHandlerEmploymentUserControl.RenderData();

            PersonHandlerEmploymentUserControl.GanttControl.RowFontSize = _dataCollection.Configuration.RowFontSize;
            PersonHandlerEmploymentUserControl.GanttControl.RowHeightSlider.Value = _dataCollection.Configuration.RowFontSize * 2;

            PersonHandlerEmploymentUserControl.CheckBoxAutoRefresh.Checked += CheckBoxAutoRefresh_Checked;
            PersonHandlerEmploymentUserControl.CheckBoxAutoRefresh.Unchecked += CheckBoxAutoRefresh_Unchecked;
            PersonHandlerEmploymentUserControl.NumericUpDownAutoRefreshInterval.ValueChanged +=
                NumericUpDownAutoRefreshInterval_ValueChanged;

            LayoutUpdated += OnLayoutUpdated;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Writes the new interval into the configuration and, if the timer exists, applies it at
        /// once. TimeSpan(0, 0, s) turns a value of 90, for example, into 1 minute 30 seconds.
        /// </summary>
        private void NumericUpDownAutoRefreshInterval_ValueChanged(object sender, int value)
        {
            try
            {
                _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds =
                    PersonHandlerEmploymentUserControl.NumericUpDownAutoRefreshInterval.Value;

                if (_dispatcherTimer != null)
                    _dispatcherTimer.Interval = new TimeSpan(0, 0,
                        _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxAutoRefresh_Checked(object sender, RoutedEventArgs e)
        {
            StartAutoRefresh();
        }

        /// <summary>
        /// Only stops the timer; the same instance is reused when the box is checked again.
        /// </summary>
        private void CheckBoxAutoRefresh_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_dispatcherTimer != null) _dispatcherTimer.Stop();
        }

        /// <summary>
        /// Runs on each layout pass until the window first has a non-zero size. It then
        /// unsubscribes itself so the check happens only once, and starts the timer if auto refresh
        /// is already checked.
        /// </summary>
        private void OnLayoutUpdated(object o, object e)
        {
            try
            {
                if (ActualHeight > 0 && ActualWidth > 0)
                {
                    LayoutUpdated -= OnLayoutUpdated;
                    if (PersonHandlerEmploymentUserControl.CheckBoxAutoRefresh.IsChecked.Value) StartAutoRefresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Restarts an existing timer or builds a new one. A configured interval of 1 second or
        /// less is replaced by 60 seconds and shown in the interval field before the timer interval
        /// is set.
        /// </summary>
        private void StartAutoRefresh()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Start();
            }
            else
            {
                _dispatcherTimer = new DispatcherTimer();

                if (_dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds <= 1)
                {
                    _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds = 60;
                    PersonHandlerEmploymentUserControl.NumericUpDownAutoRefreshInterval.Value =
                        _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds;
                }

                _dispatcherTimer.Tick += DispatcherTimer_Tick;
                _dispatcherTimer.Interval = new TimeSpan(0, 0,
                    _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds);

                _dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Each tick re-renders the control's default data. Errors are logged inside the handler,
        /// so the tick returns normally.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                PersonHandlerEmploymentUserControl.RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Works

        private void TranslateControls()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleEmploymentOverview");

            CancelButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClose");
        }

        #endregion

        #region Button events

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

        #region Window events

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
        /// Keeps the row font size chosen in the Gantt control for the next window, detaches the
        /// handlers, and stops the timer so its ticks no longer render into the closed window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                _dataCollection.Configuration.RowFontSize = PersonHandlerEmploymentUserControl.GanttControl.RowFontSize;

                CleanUpGarbage();

                _dispatcherTimer?.Stop();

                //Needs to be invoked because the activate on this window dis not invoke the activate on parent window.
                if (Owner != null) Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes the handlers added in Initialize, so the user control's checkbox and interval
        /// field no longer call back into this window.
        /// </summary>
        private void CleanUpGarbage()
        {
            PersonHandlerEmploymentUserControl.CleanUpGarbage();

            PersonHandlerEmploymentUserControl.CheckBoxAutoRefresh.Checked -= CheckBoxAutoRefresh_Checked;
            PersonHandlerEmploymentUserControl.CheckBoxAutoRefresh.Unchecked -= CheckBoxAutoRefresh_Unchecked;
            PersonHandlerEmploymentUserControl.NumericUpDownAutoRefreshInterval.ValueChanged -=
                NumericUpDownAutoRefreshInterval_ValueChanged;
        }

        #endregion
    }
}
