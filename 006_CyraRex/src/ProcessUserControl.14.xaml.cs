#region Using

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Calculation.LearningCurve;
using IxriNo.DataWarehouse.Communication;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Enum.WorkflowStep;
using IxriNo.DataWarehouse.Models.ProTime.Advance;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Plugin;
using IxriNo.DataWarehouse.Service;
using IxriNo.DataWarehouse.Service.FileOperations;
using IxriNo.DataWarehouse.Service.OfflineSynchronisation;
using IxriNo.DataWarehouse.Service.Reporting;
using IxriNo.DataWarehouse.Service.Reporting.Data;
using IxriNo.DataWarehouse.Service.Reporting.Helper;
using IxriNo.DataWarehouse.Service.Reporting.Model;
using IxriNo.DataWarehouse.Service.WorkflowStep;
using IxriNo.DataWarehouse.Utilities;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Converters;
using IxriNo.Visuals.HelperLiterales;
using IxriNo.Visuals.Model;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Sidebar;
using IxriNo.Visuals.Windows;
using IxriNo.Visuals.Windows.Excel;
using IxriNo.Visuals.Windows.PrintPreview;
using CyraRex.Content;
using CyraRex.LayoutSettings;
using CyraRex.Model;
using CyraRex.Service;
using CyraRex.Sidebar;
using CyraRex.Sidebar.Model;
using CyraRex.Toolbox;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CyraRex.Windows;
using CyraRex.SmallScreenFunctions;
using IxriNo.Visuals.Styles.Storyboards;
using CyraRex.Ribbon;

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
            // The current user is cast directly to Person, so the cast throws InvalidCastException
            // if CurrentUser holds any other type. A null CurrentUser passes through the cast as
            // null, and how a null user or a null process is handled is left to ProcessController.
            return ProcessController.IsUserAssignedInProcess((Person)_dataCollection.CurrentUser, p);
        }
    }
}
