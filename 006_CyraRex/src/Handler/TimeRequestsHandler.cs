/*
 * Hosts a time-request user control in a window. The constructor initializes the control with the
 * data collection and mode, subscribes to its change event and binds the close command.
 * AugmentForm augments the given time requests and passes them to the control, and whenever the
 * control signals a change, the same list is augmented and shown again. Loading stops the splash
 * screen and activates the window, and closing activates its owner if there is one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Enum;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für TimeRequestsHandler.xaml
    /// </summary>

    [Obsolete("ACHTUNG: Nicht mehr verwenden! Benutze stattdessen TimeRequestsAssignmentHandler.")]
    public partial class TimeRequestsHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Kept by AugmentForm so the change handler can refresh with the same list; it is null
        /// until AugmentForm is called.
        /// </summary>
        private List<TimeRequest> _timeRequests;
        public RoutedCommand CommandClose = new RoutedCommand();

        public bool IsReadOnly { get; set; }

        #region INITIALIZATION

        public TimeRequestsHandler(DataCollection dataCollection, TimeRequestMode mode)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            TimeRequestsUserControl.Initialize(this, _dataCollection, mode);
            // After this subscription, every change the control raises reruns AugmentForm with the
            // stored list.
            TimeRequestsUserControl.TimeRequestsChanged += new RoutedEventHandler(TimeRequestsUserControl_TimeRequestsChanged);
            HandleCommandBindings();
            TranslateControls();
        }

        #region CONTROLS

        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TimeRequestsHandler");

            translator.TranslateButton(CloseButton, "ButtonClose");
        }

        #endregion

        /// <summary>
        /// The close button and the Escape key both run the same close command.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cb0 = new CommandBinding(CommandClose, CloseButton_Click);
            CloseButton.Command = CommandClose;
            CommandBindings.Add(cb0);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }

        /// <summary>
        /// Indicators are updated on every augmentation, including the ones triggered by change
        /// events; null is passed as the control's second argument.
        /// </summary>
        public void AugmentForm(List<TimeRequest> timeRequests)
        {
            _timeRequests = timeRequests;
            bool updateIndicators = true;
            TimeRequestsController.AugmentTimeRequests(_dataCollection, timeRequests, updateIndicators);
            TimeRequestsUserControl.AugmentForm(timeRequests, null);
        }

        #endregion
        #region COMMAND HANDLING

        /// <summary>
        /// If the control raises this before AugmentForm has run, _timeRequests is still null and
        /// is passed on as such.
        /// </summary>
        private void TimeRequestsUserControl_TimeRequestsChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                AugmentForm(_timeRequests);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CloseButton_Click(object sender, ExecutedRoutedEventArgs e)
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

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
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
        /// Returns focus to the owning window after closing; a window without an owner skips this.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }
    }
}
