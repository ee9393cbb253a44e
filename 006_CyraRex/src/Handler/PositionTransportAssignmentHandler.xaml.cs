/*
 * A WPF window that hosts a position-assignment user control set up for position transport time
 * requests. The constructor must call InitializeComponent first, because command binding,
 * translation and control setup all use named controls it creates. Callers then pass positions in
 * through AugmentForm, which forwards them to the embedded control. When the window closes, the
 * control's locked positions are released and the owner window is activated again. Each event
 * handler logs exceptions instead of letting them propagate.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    public partial class PositionTransportAssignmentHandler : Window
    {
        /// <summary>
        /// Shared with the translator and the embedded control, so it must be set before
        /// TranslateControls and Initialize run.
        /// </summary>
        private DataCollection _dataCollection;

        public PositionTransportAssignmentHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            HandleCommandBindings();
            TranslateControls();
            // Passes the embedded control this window, the data collection, the shared tab manager
            // and the PositionTransport mode.
            PositionAssignmentUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(),
                                 TimeRequestMode.PositionTransport);
        }

        /// <summary>
        /// Translates the controls.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "PositionTransportAssignmentHandler");
            controlTranslator.TranslateButton(this.CloseButton, "ButtonClose");
        }

        /// <summary>
        /// A new command instance is created for each window, so its bindings and Escape gesture
        /// only act on this window.
        /// </summary>
        public RoutedCommand CommandClose = new RoutedCommand();

        /// <summary>
        /// Handles the command bindings.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Sends CommandClose to CloseButton_Click, so the button and the Escape gesture both
            // close the window through one handler.
            CommandBinding commandBinding = new CommandBinding(CommandClose, CloseButton_Click);
            CloseButton.Command = CommandClose;
            CommandBindings.Add(commandBinding);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }

        /// <summary>
        /// Augments the form.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="position">The position.</param>
        public void AugmentForm(Process process, Position position)
        {
            // Wraps the single position in a one-item list and ignores the success flag that the
            // list overload returns.
            AugmentForm(process, new System.Collections.Generic.List<Position>() { position });
        }

        /// <summary>
        /// Augments the form.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="positions">The positions.</param>
        public bool AugmentForm(Process process, System.Collections.Generic.List<Position> positions)
        {
            bool augmentFormSucceded = true;
            // An empty list, or a list whose first item is null, is not forwarded and reports
            // success. For example, an empty list returns true.
            if (positions.FirstOrDefault() != null)
            {
                augmentFormSucceded = PositionAssignmentUserControl.AugmentForm(process, positions);
            }
            return augmentFormSucceded;
        }

        /// <summary>
        /// Handles the Click event of the CloseButton control.
        /// </summary>
        private void CloseButton_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Loaded event of the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window is loaded, the splash screen is stopped and the window is
                // brought to the front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Closing event of the Window control.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Runs from the Closing event, so the release happens for the close button,
                // Escape, or any other close.
                PositionAssignmentUserControl.ReleaseLockedPositions();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Handles the Closed event of the Window control.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                // Owner is null when the window was shown without one; in that case no window is
                // activated.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
