/*
 * Holds the state of a WPF tab control: an owner window, a thread helper, a sync-log data-access
 * object, a context menu, expander and filter flags, and the grid currently shown.
 */
using System.Windows;
using IxriNo.Visuals;
using IxriNo.Visuals.Resources;
using System.Windows.Controls;
using CyraRex.ContextMenu;
using CyraRex.Ribbon;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.Core;
using static IxriNo.DataWarehouse.DataCollection;
using CyraRex.Controls;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Sidebar;
using IxriNo.Visuals.Buttons;

namespace CyraRex
{
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        private Window _owner;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        private Grid _currentShownGrid;
        private bool _lockFilter;
        
        private ResourcesContextMenu _contextMenu;

        private Border _currentContent;

        private ExpanderButton _currentExpanderButton;

        private bool _expanderIsBusy;

        public string Identification { get; set; }

        /// <summary>
        /// Callers can read this but not set it, since there is no setter; the grid can change only
        /// through the private _currentShownGrid field inside this class.
        /// </summary>
        public Grid CurrentShownGrid
        {
            get { return _currentShownGrid; }
        }

    }
}
