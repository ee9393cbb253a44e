/*
 * Shows a given list of time requests in a read-only grid window whose column set depends on the
 * mode. The constructor loads the XAML and then runs Initialize, which stores the inputs,
 * translates the captions, wires the close command and hands the list to
 * TimeRequestsController.AugmentTimeRequests. Only after that does it build the grid columns and
 * bind the list. On load the window stops the splash screen and takes focus, and on close it hands
 * focus back to its owner. Exceptions in these event handlers are logged instead of being
 * rethrown.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;

namespace IxriNo.Visuals.Handler
{
    public partial class TimeRequestsAssignmentHandler : Window
    {
        #region Properties

        private DataCollection _dataCollection;

        private List<TimeRequest> _timeRequests;

        private TimeRequestMode _mode;

        /// <summary>
        /// Public field holding a separate command for each window instance, shared by the close
        /// button and the Escape key.
        /// </summary>
        public RoutedCommand CommandClose = new RoutedCommand();

        #endregion

        #region Initialization

        public TimeRequestsAssignmentHandler(DataCollection dataCollection, TimeRequestMode mode, List<TimeRequest> timeRequests)
        {
            InitializeComponent();

            Initialize(dataCollection, mode, timeRequests);
        }

        private void Initialize(DataCollection dataCollection, TimeRequestMode mode, List<TimeRequest> timeRequests)
        {
            _dataCollection = dataCollection;
            _timeRequests = timeRequests;
            _mode = mode;

            TranslateControls();

            HandleCommandBindings();

            // Runs before the columns are built and the list is bound, so the grid reads whatever
            // this call leaves in the list.
            TimeRequestsController.AugmentTimeRequests(_dataCollection, timeRequests, false);

            InitializeDataGridTimeRequests();

            RefreshDataGridTimeRequests();
        }

        private void TranslateControls()
        {
            ControlTranslator cTranslator = ControlTranslator.Instance(_dataCollection);

            cTranslator.TranslateWindow(this, "TimeRequestsHandler");

            cTranslator.TranslateLabel(NoDataLabelDataGridTimeRequests, "NoDataFound");

            cTranslator.TranslateButton(CloseButton, "ButtonClose");
        }

        private void HandleCommandBindings()
        {
            CommandBinding cbClose = new CommandBinding(CommandClose, CommandClose_Executed);
            CloseButton.Command = CommandClose;
            // Escape is routed to the same command below, so the button and the key both close
            // through CommandClose_Executed.
            this.CommandBindings.Add(cbClose);

            Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }

        private void InitializeDataGridTimeRequests()
        {
            // Any mode other than Crew uses the transport column set.
            if (_mode == TimeRequestMode.Crew)
                DataGridControls.RenderDataGridColumns(DataGridTimeRequests, _dataCollection.Configuration.CrewTimeRequestColumns);
            else
                DataGridControls.RenderDataGridColumns(DataGridTimeRequests, _dataCollection.Configuration.TransportTimeRequestColumns);
        }

        private void RefreshDataGridTimeRequests()
        {
            // Clearing the source first makes the grid reload, because assigning the same list
            // instance again would not count as a change.
            DataGridTimeRequests.ItemsSource = null;
            DataGridTimeRequests.ItemsSource = _timeRequests;
        }

        #endregion

        #region EventHandling

        private void CommandClose_Executed(object sender, RoutedEventArgs e)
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

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Owner is null when the window was shown without one, in which case no other
                // window is activated.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
