/*
 * Creates, fetches and opens process editor windows for an owner and data collection. It covers
 * new full or short processes, editors for an existing process, optionally on a given Position,
 * and the editor already open for a process. A selection dialog returns the chosen Process.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Models
{
    public interface IProcessHandlerManager
    {
        IStorableHandler<Process> NewShortProcessHandler(Window owner, DataCollection dataCollection, ProcessType processType, ProcessVariation processVariation, Client client);

        /// <summary>
        /// A three-argument call fits this and the next overload equally well, so callers must
        /// supply the fourth argument typed or by name.
        /// </summary>
        IStorableHandler<Process> NewProcessHandler(Window owner, DataCollection dataCollection, ProcessType processType, Person person = null);

        IStorableHandler<Process> NewProcessHandler(Window owner, DataCollection dataCollection, ProcessType processType, ProcessProject processProject = null);


        IStorableHandler<Process> GetProcessHandler(Window owner, DataCollection dataCollection, Process process);

        IStorableHandler<Process> GetProcessHandlerWithPosition(Window owner, DataCollection dataCollection, Process process, Position position);


        IStorableHandler<Process> OpenProcess(Window owner, DataCollection dataCollection, Process process, bool showDialog = true, bool openCollisionTab = false, bool showPopUp = false);

        IStorableHandler<Process> GetOpenProcessHandler(Process process);

        Process SelectProcess(Window owner, DataCollection dataCollection, Func<Process, bool> lambdaFilter = null);
    }
}
