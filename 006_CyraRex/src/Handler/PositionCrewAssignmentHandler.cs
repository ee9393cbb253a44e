/*
 * A WPF window that hosts the position assignment user control in crew time-request mode. The
 * constructor wires one close command to both the Close button and the Escape key, translates the
 * window's texts, and then hands the data collection and the shared tab manager to the control.
 * Callers pass in a process and its positions through AugmentForm. When the window closes, the
 * control's locked positions are released and focus goes back to the owner window.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Window = System.Windows.Window;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for the positions crew assignment screen.
    /// </summary>
    public partial class PositionCrewAssignmentHandler : Window
    {
        private DataCollection _dataCollection;
        
        public RoutedCommand CommandClose = new RoutedCommand();

        #region Instantiate

        public PositionCrewAssignmentHandler(DataCollection dataCollection)
        {
            // InitializeComponent has to run first, because it creates CloseButton and
            // PositionAssignmentUserControl, which the later steps use.
            InitializeComponent();
            _dataCollection = dataCollection;

            HandleCommandBindings();
            TranslateControls();
            PositionAssignmentUserControl.Initialize(this, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TimeRequestMode.Crew);
        }

        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, nameof(PositionCrewAssignmentHandler));

            translator.TranslateButton(CloseButton, "ButtonClose");
        }

        public void HandleCommandBindings()
        {
            CommandBinding commandBindingClose = new CommandBinding(CommandClose, CloseButton_Click);

            CloseButton.Command = CommandClose;
            this.CommandBindings.Add(commandBindingClose);

            // Escape runs the same command as the Close button, so both go through
            // CloseButton_Click.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }

        #endregion Instantiate

        #region Augment Window & return value maker

        /// <summary>
        /// Wraps the single position in a list, and the bool result from the list overload is
        /// dropped.
        /// </summary>
        public void AugmentForm(Process process, Position position)
        {
            AugmentForm(process, new List<Position> { position });
        }

        /// <summary>
        /// For an empty list, or one whose first item is null, the method returns true and the
        /// control is not touched. Otherwise it returns whatever the control reports.
        /// </summary>
        public bool AugmentForm(Process process, List<Position> positions)
        {
            var retValue = true;
            if (positions.FirstOrDefault() != null)
            {
                retValue = PositionAssignmentUserControl.AugmentForm(process, positions);
            }
            return retValue;
        }

        #endregion Augment Window & return value maker

        #region Button functions

        private void CloseButton_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window is loaded, the splash screen is stopped and this window is
                // brought to the front.
                SplashScreenFactory.StopSplashScreen();

                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Exceptions are only logged and e.Cancel is never set, so a failed release does
                // not stop the window from closing.
                PositionAssignmentUserControl.ReleaseLockedPositions();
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
                // A window without an owner just closes, and no other window is activated.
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
        #endregion Button functions
    }
}
