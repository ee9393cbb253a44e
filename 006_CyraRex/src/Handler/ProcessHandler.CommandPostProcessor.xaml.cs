/*
 * After a command runs, it either reopens this handler's process, focuses the executed process's
 * open handler and refreshes the process tab grid, or only reopens this handler's process.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using CyraRex.Properties;
using CyraRex.Resources;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Extensions.DependencyInjection;
using nGantt;
using Clipboard = System.Windows.Clipboard;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : IStorableHandler<Process>, ICommandPostProcessor
    {
        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e)
        {
            try
            {
                // A failed command, or a data context that is not a Process, goes to the else
                // branch, which reopens this handler's process.
                if (e.Successfull && e.DataContext is Process executedProcess && e.DataContext != null)
                {
                    // The handler's process is reopened only when it is a Confirmation or Order
                    // and the command ran on an Offer, Inquiry, Confirmation or Order.
                    if (_process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Order)
                        && executedProcess.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Inquiry, ProcessVariation.Confirmation, ProcessVariation.Order))
                    {
                        ProcessHandlerManager.Instance.OpenProcess(Application.Current.MainWindow, _dataCollection, _process);
                    }
                    // The null-conditional skips focusing when no handler is open for the executed
                    // process.
                    ProcessHandlerManager.Instance.GetOpenProcessHandler(executedProcess)?.Focus();

                    TabManager.Instance(Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Process);
                }
                else
                    ProcessHandlerManager.Instance.OpenProcess(Application.Current.MainWindow, _dataCollection, _process);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so they do not reach the caller.
                ex.Log();
            }
        }
    }
}
