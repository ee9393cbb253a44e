#region Using

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Sidebar;
using CyraRex.Sidebar;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CyraRex.Ribbon;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

#endregion

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor 
    {
        /// <summary>
        /// Checks whether the current user is assigned to the given transaction. The decision is
        /// made entirely by ProcessController; this method only supplies the current user from the
        /// data collection.
        /// </summary>
        private bool IsUserAssignedInProcess(Process p)
        {
            // A null CurrentUser is passed on as null, and how a null user or a null process is
            // handled is left to ProcessController.
            return ProcessController.IsUserAssignedInProcess(_dataCollection.CurrentUser, p);
        }
    }
}
