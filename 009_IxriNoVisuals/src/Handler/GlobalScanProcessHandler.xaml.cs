/*
 * Shows a single process by its identifier and event name and offers three actions: edit the
 * process, convert it to a receipt note, or edit its root process. Initialize stores the data
 * collection and process and resolves the root process from the data collection's process table.
 * HandleCommandBindings wires each button to a routed command. Each command's CanExecute handler
 * decides whether its button is enabled. Each Executed handler either opens another process window
 * or runs the receipt conversion, then closes this window. Exceptions are logged rather than
 * rethrown, so a failed action leaves the window open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public partial class GlobalScanProcessHandler : IxrinoWindow
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Stays null when the process is a Confirmation or Order, or has no root hash code; the
        /// root-edit command then cannot execute.
        /// </summary>
        private Process _rootProcess;
        private Process _process;
        /// <summary>
        /// Each routed command is created per window instance and bound only to this window's
        /// CommandBindings in HandleCommandBindings.
        /// </summary>
        private System.Windows.Input.RoutedCommand CommandEditProcess = new System.Windows.Input.RoutedCommand();
        private System.Windows.Input.RoutedCommand CommandReceiveProcess = new System.Windows.Input.RoutedCommand();
        private System.Windows.Input.RoutedCommand CommandEditRootProcess = new System.Windows.Input.RoutedCommand();

        public GlobalScanProcessHandler(DataCollection dataCollection, Process process)
        {
            this.InitializeComponent();
            Initialize(dataCollection, process);
        }

        private void Initialize(DataCollection dataCollection, Process process)
        {
            _dataCollection = dataCollection;
            _process = process;
            // The root is looked up only when both conditions hold: the variation is neither
            // Confirmation nor Order, and RootProcessHashcode is non-empty. For example, an Order
            // with a root hash still gets no root process.
            if (!_process.ProcessVariation.In(new[] { ProcessVariation.Confirmation, ProcessVariation.Order }) && !String.IsNullOrEmpty(_process.RootProcessHashcode))
            {
                _rootProcess = _dataCollection.Processes[_process.RootProcessHashcode];
            }

            TextBlockProcessName.Text = _process.IdentifierAndEventName;

            // Called only after the fields and the name text are set, so base setup runs with
            // _dataCollection and _process already assigned.
            base.Initialize();
        }

        protected override void TranslateControls()
        {
            var te = ControlTranslator.Instance(_dataCollection);
            te.TranslateWindow(this, "WindowGlobalScanProcessTitle");
            te.TranslateLabel(LabelProcessName, "FormProcess");
            te.TranslateButton(ButtonEditProcess, "ButtonEditProcess");
            te.TranslateButton(ButtonReceiveProcess, "ButtonReceive");
            te.TranslateButton(ButtonEditRootProcess, "ButtonEditRootProcess");
        }

        protected override void HandleCommandBindings()
        {
            // The base bindings are added first, and this window's three commands are appended
            // after them.
            base.HandleCommandBindings();

            //EditProcess
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(this.CommandEditProcess, CommandEditProcess_Executed, CommandEditProcess_CanExecute));
            ButtonEditProcess.Command = this.CommandEditProcess;

            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(this.CommandReceiveProcess, CommandReceiveProcess_Executed, CommandReceiveProcess_CanExecute));
            ButtonReceiveProcess.Command = this.CommandReceiveProcess;

            //EditRootProcess
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(this.CommandEditRootProcess, CommandEditRootProcess_Executed, CommandEditRootProcess_CanExecute));
            ButtonEditRootProcess.Command = this.CommandEditRootProcess;

        }

        private void CommandEditProcess_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // The null check comes first, so the rights check is never reached without a process.
            // Only an EDIT right on the Process container enables the button.
            e.CanExecute = _process != null &&
                           IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                               _dataCollection.CurrentUser,
                                                               _process,
                                                               UserRightContainer.Process,
                                                               "EDIT");

        }


        private void CommandReceiveProcess_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // The enable decision comes from the shared receipt-note check, which receives this
            // process wrapped as a one-item list.
            ProcessCommands.ConvertToReceiptNote_CanExecute(this, e, _process.SingleObjectToList());
        }
        private void CommandEditRootProcess_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Same EDIT-right test as for the process itself, applied to the resolved root process
            // instead.
            e.CanExecute = _rootProcess != null &&
                           IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                               _dataCollection.CurrentUser,
                                                               _rootProcess,
                                                               UserRightContainer.Process,
                                                               "EDIT");

        }

        private void CommandEditProcess_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Close runs only if OpenProcess returns normally. If it throws, the catch below
                // logs the error and this window stays open.
                Di.Get<IProcessHandlerManager>().OpenProcess(Application.Current.MainWindow, _dataCollection, _process, false, false, false);
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandReceiveProcess_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The main window and this window are both passed in, and this window is closed
                // only after the conversion returns without throwing.
                IxriNo.Visuals.Commands.ProcessCommands.ConvertToReceiptNote_Executed(Application.Current.MainWindow, this, e, _process.SingleObjectToList());
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditRootProcess_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Repeats the CanExecute null check: without a root process nothing opens and the
                // window remains open.
                if (_rootProcess != null)
                {
                    Di.Get<IProcessHandlerManager>().OpenProcess(Application.Current.MainWindow, _dataCollection, _rootProcess, false, false, false);
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
