/*
 * Lets the user pick a start and an end date-time and shows the difference as days, hours and
 * minutes whenever either picker changes. On save it passes the whole difference, in minutes, to
 * ProcessController.SlipProcessRuntimes for the given process. Save and Cancel are routed commands
 * bound to the buttons and to Ctrl+Enter and Escape. The pickers' change handlers are attached in
 * the constructor and detached while the window closes, and the _isInitialized flag stops them
 * from recalculating before construction ends. Callers read Saved after the dialog closes to learn
 * whether the slip was applied.
 */
using System;

using System.Windows;
using System.Windows.Controls;


using System.Windows.Input;

using System.Linq.Expressions;
using System.ComponentModel;


using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;



using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Handler
{
    public partial class SlipRuntimeHandler : Window
    {
        #region Anwenderspezifische Funktionen

        private DataCollection _dataCollection;


        /// <summary>
        /// The process whose runtimes are slipped. Its working days only decide whether the pickers
        /// get preset.
        /// </summary>
        private Process _process;
        /// <summary>
        /// True only after SlipProcessRuntimes returned without throwing. It stays false on cancel,
        /// when a picker is empty, or when the save fails.
        /// </summary>
        public bool Saved { get; private set; }






        #endregion

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public SlipRuntimeHandler(DataCollection dataCollection, Process process)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _process = process;
            HandleTranslation();
            HandleCommandBindings();

            this.DateTimePickerStartPoint.DateTimeChanged += DateTimePicker_DateTimeChanged;
            this.DateTimePickerEndPoint.DateTimeChanged += DateTimePicker_DateTimeChanged;

            // The pickers are preset only when the process has both working days and neither sits
            // at DateTime.MinValue or DateTime.MaxValue. Otherwise they start empty and the delta
            // boxes stay blank.
            if (process.FirstWorkingDay.HasValue)
            {
                if (process.FirstWorkingDay.Value > DateTime.MinValue)
                {
                    if (process.LastWorkingDay.HasValue)
                    {
                        if (process.LastWorkingDay.Value < DateTime.MaxValue)
                        {
                            this.DateTimePickerStartPoint.SetDateTime(process.FirstWorkingDay);
                            this.DateTimePickerEndPoint.SetDateTime(process.FirstWorkingDay);
                            // Called directly because _isInitialized is still false here, so the
                            // handler ignores any DateTimeChanged event raised by SetDateTime.
                            this.CalculateRenderSpanDaysHoursMinutes();
                        }
                    }
                }
            }
            // From here on, every picker change recalculates the displayed delta.
            _isInitialized = true;
        }

        private void HandleTranslation()
        {
            ControlTranslator CT = ControlTranslator.Instance(_dataCollection);
            CT.TranslateWindow(this, "SlipRuntimeHandler");
            CT.TranslateLabel(LabelStartPoint, "FormSlipRuntimeStartPoint");          
            CT.TranslateLabel(LabelEndPoint, "FormSlipRuntimeEndPoint");
            CT.TranslateLabel(LabelCalculatedDelta, "FormSlipRuntimeCalculatedDelta");
            CT.TranslateTextBlock(TextBlockDays, "SlipRuntimeDays");
            CT.TranslateTextBlock(TextBlockHours, "SlipRuntimeHours");
            CT.TranslateTextBlock(TextBlockMinutes, "SlipRuntimeMinutes");
            this.ImageInfoNotice.ToolTip = CT.TranslateCode("ToolTipSlipRuntime");
            CT.TranslateButton(ButtonSave, "ButtonSave");
            CT.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Wire Shortcut Keys
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close runs even when Save returns false because a picker is empty, so the dialog
                // then closes without slipping anything. Only an exception from Save keeps it
                // open.
                this.Save();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Detaches the handlers attached in the constructor, so the pickers no longer call
                // back into this window.
                this.DateTimePickerStartPoint.DateTimeChanged -= DateTimePicker_DateTimeChanged;
                this.DateTimePickerEndPoint.DateTimeChanged -= DateTimePicker_DateTimeChanged;

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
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
        private bool _isInitialized;
        private void DateTimePicker_DateTimeChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._isInitialized)
                {
                    this.CalculateRenderSpanDaysHoursMinutes();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CalculateRenderSpanDaysHoursMinutes()
        {
            DateTime? firstPoint = this.DateTimePickerStartPoint.GetDateTime();
            DateTime? lastPoint = this.DateTimePickerEndPoint.GetDateTime();
            if(firstPoint.HasValue && lastPoint.HasValue)
            {
                // End minus start gives the components shown. For example, a start at 08:00 and an
                // end at 10:30 two days later yield Days 2, Hours 2 and Minutes 30. An end before
                // the start gives negative components, and seconds are not shown.
                var timeSpan = lastPoint.Value - firstPoint.Value;
                this.TextBoxDeltaDays.Text = timeSpan.Days.ToString();
                this.TextBoxDeltaHours.Text = timeSpan.Hours.ToString();
                this.TextBoxDeltaMinutes.Text = timeSpan.Minutes.ToString();
            }
            else
            {
                // If either picker is empty, the three boxes are cleared so they don't keep an old
                // delta.
                this.TextBoxDeltaDays.Text = string.Empty;
                this.TextBoxDeltaHours.Text = string.Empty;
                this.TextBoxDeltaMinutes.Text = string.Empty;
            }
        }

        public bool Save()
        {
            bool saved = false;
            DateTime? firstPoint = this.DateTimePickerStartPoint.GetDateTime();
            DateTime? lastPoint = this.DateTimePickerEndPoint.GetDateTime();
            if (firstPoint.HasValue && lastPoint.HasValue)
            {
                var timeSpan = lastPoint.Value - firstPoint.Value;
                // TotalMinutes is truncated toward zero. The same two-day, 2:30 span becomes 3030
                // minutes, leftover seconds are dropped, and an end before the start passes a
                // negative count.
                int calculatedMinutes = (int)timeSpan.TotalMinutes;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                try
                {
                    ProcessController.SlipProcessRuntimes(_process, calculatedMinutes);
                }
                finally
                {
                    // Runs whether or not SlipProcessRuntimes returns normally; if it throws, the
                    // exception goes to CommandSave_Executed, which logs it and leaves the dialog
                    // open.
                    SplashScreenFactory.StopSplashScreen(true, this);
                }
                this.Saved = true;
                saved = true;
            }
            // False when either picker is empty; in that case nothing is sent to
            // SlipProcessRuntimes.
            return saved;
        }
    }

 
}
