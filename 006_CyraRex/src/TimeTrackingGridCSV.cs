/*
 * Holds the constructor and Initialize; Initialize must run before the grid is shown, because it
 * stores the owner, the data collection, the optional person and the filter control. It also
 * builds the columns, grouping and sort handling and the translated captions.
 */
using Microsoft.Win32;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using CyraRex.Ribbon;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex
{
	public partial class TimeTrackingGrid : UserControl
	{
        #region Constructors


        public TimeTrackingGrid()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Initializes the Form and prepares the Buildingblocks, Basic Bindings and DataSources
		/// </summary>
		/// <param name="owner">Window, which represents the Owner of this Form</param>
		/// <param name="dataCollection">Datawarehouse Datacollection</param>
		/// <param name="timeTrackingFilter">Filter control, which provides the filter values</param>
		public void Initialize(Window owner, DataCollection dataCollection, TimeTrackingFilterControl timeTrackingFilter, Person person = null)
		{
			this._owner = owner;
			this._dataCollection = dataCollection;
			this._currentPerson = person;
			TimeTrackingFilter = timeTrackingFilter;
			// Columns are cleared and then rebuilt from the configured TimeTrackingColumns.
			DataGrid.Columns.Clear();
			DataGridControls.RenderDataGridColumns(DataGrid, this._dataCollection.Configuration.TimeTrackingColumns);
			GroupStyle groupHeader = (GroupStyle)this.FindResource("DataGridTimeTrackingGroupStyle");
			DataGrid.GroupStyle.Add(groupHeader);
			// Group-aware sorting handler; CleanUpGarbage removes it again.
			DataGrid.Sorting += DataGridControls.DataGridSortingOverrideGroupSort;

			this.TranslateControls();
			if (person != null)
				ButtonExportPdf.Visibility = Visibility.Collapsed;
			// Created last, for EditExecuted's release of an edited record.
			_syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
		}
        #endregion
    }
}
