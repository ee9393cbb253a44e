/*
 * Lists time-tracking records in a WPF grid, grouped by summary and totalled for costs and hours,
 * and drives creating, editing, deleting and PDF, Excel or CSV export of the selected rows. Every
 * filter value is read from the attached filter control, and FilterDataGrid builds a fresh view
 * from them on each rerender. Commands are bound once, on the first time the control becomes
 * visible after Initialize has set the data collection. The same bindings serve the buttons, the
 * grid's context menu and, when the parent time-tracking control has a ribbon, that ribbon. Users
 * without the ADMINISTRATE right may only create, edit or delete records of the person their user
 * is synchronized with.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Resources;
using CyraRex.Ribbon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex
{
	/// <summary>
	/// Interaktionslogik für TimeTrackingGrid.xaml
	/// </summary>
	public partial class TimeTrackingGrid : UserControl
	{
		#region Properties/Fields

		/// <summary>
		/// Raised after a create or edit dialog reports a save and after a confirmed delete, once
		/// the grid has already been rerendered.
		/// </summary>
		public event EventHandler TimeTrackingsChanged;

		/// <summary>
		/// Currently loaded owner form
		/// </summary>
		private Window _owner;

		/// <summary>
		/// Created at the end of Initialize from the data collection; EditExecuted's finally block
		/// releases the edited record through it when releaseObject is set.
		/// </summary>
		private SynchronizingLogDataAccessObject _syncLogDao;

		/// <summary>
		/// Datacollection
		/// </summary>
		private DataCollection _dataCollection;

		/// <summary>
		/// Optional person from Initialize; it becomes the preset person of the new-record dialog,
		/// and when it is non-null the PDF export button is hidden.
		/// </summary>
		private Person _currentPerson;

		/// <summary>
		/// Set by EnableReadOnlyForm; while true, CanCreate, CanEdit and CanDelete report false
		/// whatever the rights, but CanExport is unaffected.
		/// </summary>
		private bool _isReadOnly;

		/// <summary>
		/// Source of every filter value FilterDataGrid reads and of the person CanCreate compares;
		/// FilterDataGrid and NewExecuted dereference it without a null check, so it must be set
		/// before the grid is shown.
		/// </summary>
		public TimeTrackingFilterControl TimeTrackingFilter { get; set; }

		/// <summary>
		/// Built in HandleCommandBindings from the command dictionary, so its items invoke the same
		/// command instances as the buttons.
		/// </summary>
		private ResourcesContextMenu _contextMenu;

		/// <summary>
		/// Keeps HandleCommandBindings to one run; a second run would add duplicate dictionary
		/// keys, which Dictionary.Add rejects with an exception.
		/// </summary>
		private bool _commandsBound;

		/// <summary>
		/// Maps each command's name, such as "CommandNew", to its instance; it is filled in
		/// HandleCommandBindings and handed to the context-menu builder.
		/// </summary>
		private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
		/// <summary>
		/// Each command has its Executed and CanExecute handlers attached in HandleCommandBindings,
		/// so invoking it anywhere the bindings are registered runs the handlers of this control.
		/// </summary>
		public RoutedCommand CommandNew = new RoutedCommand();
		public RoutedCommand CommandEdit = new RoutedCommand();
		public RoutedCommand CommandRemove = new RoutedCommand();

		public RoutedCommand CommandExportPdf = new RoutedCommand();
		public RoutedCommand CommandExportExcel = new RoutedCommand();
		public RoutedCommand CommandExportCSV = new RoutedCommand();
		#endregion

		#region Methods

		/// <summary>
		/// Every lookup goes through _dataCollection, so this only works after Initialize has
		/// stored it; the export buttons use ControlTranslator, which takes a caption key and a
		/// tooltip key.
		/// </summary>
		private void TranslateControls()
		{
            IxriNo.Visuals.Controller.ControlTranslator controlTranslator = IxriNo.Visuals.Controller.ControlTranslator.Instance(this._dataCollection);
            this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
            // Starts the selection counter at the translated prefix followed by 0.
            this.ResetSelectedTextes();
            this.TextBlockSelectedAmount.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSelectedAmount");
            this.TextBlockTotalAmount.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTotalAmount");
            this.ButtonDelete.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDelete");
            this.ButtonEdit.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
            this.ButtonNew.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNew");
            controlTranslator.TranslateButton(this.ButtonExportPdf, "RibbonMediumExportPDFProcessRounded", "ToolTipExportButtonPDFProcessRounded");
            controlTranslator.TranslateButton(this.ButtonExportExcel, "RibbonMediumExportExcel", "ToolTipExportButtonExcel");
            controlTranslator.TranslateButton(this.ButtonExportCsv, "RibbonMediumExportCSV", "ToolTipExportButtonCSV");
        }

		/// <summary>
		/// Empty until HandleCommandBindings has run on the first visible state.
		/// </summary>
		public Dictionary<string, RoutedCommand> CommandCollection
		{
			get
            {
                return this._commandCollection;
            }
        }

		/// <summary>
		/// For each command it creates a CommandBinding on this control, registers it by name and
		/// assigns it to the matching button; new, edit and delete also get key gestures. Runs from
		/// the visibility handler so the parent lookup at the end can find the enclosing control.
		/// </summary>
		private void HandleCommandBindings()
		{
			CommandBinding cbNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
			this.CommandBindings.Add(cbNew);
			_commandCollection.Add("CommandNew", CommandNew);
			this.ButtonNew.Command = CommandNew;
			IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);
			
			CommandBinding cbEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
			this.CommandBindings.Add(cbEdit);
			_commandCollection.Add("CommandEdit", CommandEdit);
			this.ButtonEdit.Command = CommandEdit;
			IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);
			
			CommandBinding cbRemove = new CommandBinding(CommandRemove, DeleteExecuted, CanDelete);
			this.CommandBindings.Add(cbRemove);
			_commandCollection.Add("CommandRemove", CommandRemove);
            this.ButtonDelete.Command = CommandRemove;
			// Registered on the DataGrid itself with ModifierKeys.None, so the plain Delete key
			// acts while the grid has focus.
			IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);

			CommandBinding cbPdf = new CommandBinding(CommandExportPdf, ExportPdfExecuted, CanExport);
			this.CommandBindings.Add(cbPdf);
			_commandCollection.Add("CommandExportPdf", CommandExportPdf);
			this.ButtonExportPdf.Command = CommandExportPdf;

			CommandBinding cbExcel = new CommandBinding(CommandExportExcel, ExportExcelExecuted, CanExport);
			this.CommandBindings.Add(cbExcel);
			_commandCollection.Add("CommandExportExcel", CommandExportExcel);
			this.ButtonExportExcel.Command = CommandExportExcel;
			
			CommandBinding cbCsv = new CommandBinding(CommandExportCSV, ExportCSVExecuted, CanExport);
			this.CommandBindings.Add(cbCsv);
			_commandCollection.Add("CommandExportCSV", CommandExportCSV);
			this.ButtonExportCsv.Command = CommandExportCSV;

			// Built only after all six commands are in the dictionary, since the menu is created
			// from that collection.
			this._contextMenu = new ResourcesContextMenu(this._dataCollection, this._commandCollection);
			DataGrid.ContextMenu = this._contextMenu.GetContextMenu(this);

			// A routed command invoked from a ribbon button routes up from that button, not
			// through this grid, so the ribbon gets its own copies of the bindings to reach these
			// handlers.
			TimeTrackingUserControl timeTrackingUserControl = this.FindParent<TimeTrackingUserControl>();
			if (timeTrackingUserControl != null)
			{
				TimeTrackingRibbon timeTrackingRibbon = timeTrackingUserControl.RibbonTimeTracking;
				if (timeTrackingRibbon != null)
				{
					timeTrackingRibbon.CommandBindings.Add(cbNew);
					timeTrackingRibbon.CommandBindings.Add(cbEdit);
					timeTrackingRibbon.CommandBindings.Add(cbRemove);
					timeTrackingRibbon.CommandBindings.Add(cbCsv);
					timeTrackingRibbon.CommandBindings.Add(cbExcel);
					timeTrackingRibbon.ButtonNew.Command = CommandNew;
					timeTrackingRibbon.ButtonDelete.Command = CommandRemove;
					timeTrackingRibbon.ButtonEdit.Command = CommandEdit;
					timeTrackingRibbon.ButtonCsv.Command = CommandExportCSV;
					timeTrackingRibbon.ButtonExcel.Command = CommandExportExcel;
				}
			}
		}

		/// <summary>
		/// Needs write access and the CREATE right. A non-administrator also needs a synchronized
		/// person, and any person set in the filter must be that person. For example, a user
		/// synchronized with person A who filters on person B cannot create.
		/// </summary>
		private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser?.CombinedRightsBitMask, "TIMETRACKING", "CREATE");
            // The second check reads CurrentUser directly and relies on the first check having
            // passed.
            if (e.CanExecute && !UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "ADMINISTRATE"))
            {
                if (this._dataCollection.CurrentUser.SynchronizedWith == null)
                {
                    e.CanExecute = false;
                }

                // A filter without a person does not block creation; only a filter set to a
                // different person does.
                if (TimeTrackingFilter != null && TimeTrackingFilter.FilterPerson != null && TimeTrackingFilter.FilterPerson != _dataCollection.CurrentUser.SynchronizedWith)
                {
                    e.CanExecute = false;
                }
            }
        }

		/// <summary>
		/// Allows exactly one selected row, so two selected rows give false even for an
		/// administrator; non-administrators may only edit rows whose Person is their synchronized
		/// person.
		/// </summary>
		private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "EDIT");
            if(e.CanExecute)
            {
                if(!UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "ADMINISTRATE"))
                {
                    // SelectedItem is the single row guaranteed by the Count == 1 check above.
                    if ((DataGrid.SelectedItem as TimeTracking).Person != _dataCollection.CurrentUser.SynchronizedWith)
                    {
                        e.CanExecute = false;
                    }
                }
            }

        }

		/// <summary>
		/// Like CanEdit, but any positive number of selected rows is accepted.
		/// </summary>
		private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !this._isReadOnly && DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "DELETE");
            if (e.CanExecute)
            {
                if (!UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "ADMINISTRATE"))
                {
                    // Every selected row is checked for ownership, since every selected row is
                    // deleted.
                    if (DataGrid.SelectedItems.Cast<TimeTracking>().Any(t => t.Person != _dataCollection.CurrentUser.SynchronizedWith))
                    {
                        e.CanExecute = false;
                    }
                }
            }
        }
		
		/// <summary>
		/// Checks only the READ right and ignores read-only state and selection.
		/// </summary>
		private void CanRead(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "READ");
		}

		/// <summary>
		/// Shared by all three export bindings; it needs at least one selected row and the EXPORT
		/// right, and read-only mode does not block it.
		/// </summary>
		private void CanExport(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "EXPORT");
		}

		/// <summary>
		/// Opens the record dialog modally with the filter's process and the Initialize person as
		/// presets; only a saved dialog triggers a rerender and the change event, and exceptions
		/// are logged rather than rethrown.
		/// </summary>
		private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CyraRex.Handler.TimeTrackingHandler timetracking = new CyraRex.Handler.TimeTrackingHandler(this._dataCollection, TimeTrackingFilter.FilterProcess, _currentPerson);
				timetracking.Owner = this._owner;
				timetracking.ShowDialog();
				if (timetracking.Saved)
				{
					this.ReRenderDataGrid();
					this.TimeTrackingsChanged?.Invoke(this, new EventArgs());
				}
			}
			catch (Exception exception)
			{
				ExceptionLog.Log(exception);
			}
		}
				
		/// <summary>
		/// e defaults to null, so the method can also be called without command arguments; it edits
		/// only the single SelectedItem.
		/// </summary>
		private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
		{
			TimeTracking timeTracking = DataGrid.SelectedItem as TimeTracking;
			bool releaseObject = false;
			try
			{
				if (timeTracking != null)
				{
					CyraRex.Handler.TimeTrackingHandler timetracking = new CyraRex.Handler.TimeTrackingHandler(this._dataCollection, timeTracking);
					timetracking.Owner = this._owner;
					timetracking.ShowDialog();
					if (timetracking.Saved)
					{
						this.ReRenderDataGrid();
						this.TimeTrackingsChanged?.Invoke(this, new EventArgs());
					}
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
			finally
			{
				// The record is released through the sync log only when releaseObject is true.
				if (releaseObject)
					this._syncLogDao.ReleaseObject(timeTracking);
			}
		}

		/// <summary>
		/// One confirmation covers every selected row. Each row is removed from the collection,
		/// flagged deleted and stored, and its break-time entries go with it.
		/// </summary>
		private void DeleteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (DataGrid.SelectedItem != null)
				{
					MessageBoxResult deleteMessageBox = IxriNo.Visuals.Controller.PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, "TimeTracking");
					if (deleteMessageBox == MessageBoxResult.OK)
					{
                        // Rows no longer in the data collection are skipped, so a row that is
                        // already gone is neither logged nor stored again.
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            TimeTracking datagridRow = (TimeTracking) DataGrid.SelectedItems[i];

                            if (this._dataCollection.TimeTrackings.Contains(datagridRow))
                            {

                                // The history entry is written while the record is still in the
                                // collection and not yet flagged deleted.
                                HistoryHandlerController.CreateHistoryDeleted(this._dataCollection, HistoryParticipatorType.TimeTracking, datagridRow);

                                this._dataCollection.TimeTrackings.Remove(datagridRow);
                                datagridRow.IsDeleted = true;

                                // Break entries belong to a record through its Hashcode; each one
                                // is removed, flagged and stored before the parent record itself
                                // is stored.
                                foreach (var btMatch in this._dataCollection.BreakTimeTrackings.Where(btt =>
                                    btt.TimeTrackingHashcode == datagridRow.Hashcode))
                                {
                                    this._dataCollection.BreakTimeTrackings.Remove(btMatch);
                                    btMatch.IsDeleted = true;
                                    StoringProcessor.HandleStorable(btMatch);
                                }


                                StoringProcessor.HandleStorable(datagridRow);

                            }
                        }
                        

                        // Runs once after the loop and not once per row.
                        this.ReRenderDataGrid();
                        this.TimeTrackingsChanged?.Invoke(this, new EventArgs());
                    }

				}

			}
			catch (Exception exception)
			{
				ExceptionLog.Log(exception.ToString());
			}
		}
		#endregion

		#region Exports

		/// <summary>
		/// Builds one PDF from the selected records. The date range comes from the records sorted
		/// by Start, and customer, identifier and event name come from the first record's process.
		/// </summary>
		private void ExportPdfExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			

			try
			{
				List<TimeTracking> selectedTimeTrackings = new List<TimeTracking>();
				foreach (var item in DataGrid.SelectedItems)
				{
					if (item is TimeTracking ptt)
						selectedTimeTrackings.Add(ptt);
				}

				if (selectedTimeTrackings != null && selectedTimeTrackings.Count > 0)
				{
					// begin is the Start of the earliest-starting record; until is the End of the
					// record that comes last in Start order.
					selectedTimeTrackings = selectedTimeTrackings.OrderBy(tt => tt.Start).ToList();
					DateTime begin = (from seleIt in selectedTimeTrackings select seleIt.Start).First().Value;
					DateTime until = (from seleIt in selectedTimeTrackings select seleIt.End).Last().Value;
					// Placeholders for the PDF when the first record has no process.
					string customer = "(ohne Kunde)";
					string identifier = "(ohne Vorgangsnummer)";
					string eventName = "(ohne Kommission)";

					{
						// Only the first record's process is used, even when the selection spans
						// several processes.
						Process selectedProcess = (from seleIt in selectedTimeTrackings select seleIt.Process).First();
						if (selectedProcess != null)
						{
							customer = selectedProcess.Person?.Company;
							identifier = selectedProcess.Identifier;
							eventName = selectedProcess.EventName;
						}
					}
					// Configure save file dialog box
					Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
					dlg.DefaultExt = ".pdf"; // Default file extension
					dlg.Filter = "PDF (*.pdf)|*.pdf|All (*.*)|*.*"; // Filter files by extension
					dlg.AddExtension = true;
					dlg.OverwritePrompt = true;
					// The suggested file name is derived from customer and process identifier.
					dlg.FileName = TimeTrackingExportController.GetFilename(customer, identifier);
					// Show save file dialog box
					if ((bool)dlg.ShowDialog())
					{
						// Save document
						string directory = System.IO.Path.GetDirectoryName(dlg.FileName);
						// The chosen path is split because Export takes directory and file name as
						// separate arguments.
						string filename = System.IO.Path.GetFileName(dlg.FileName);
						TimeTrackingExportController.Export(selectedTimeTrackings, customer, begin, until, identifier, eventName, directory, filename);
					}
				}
			}
			catch (Exception exception)
			{
				ExceptionLog.Log(exception);

			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// The finally block closes the splash screen even when ExportTimeTrackings throws between
		/// showing and closing it.
		/// </summary>
		private void ExportExcelExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
                this.ExportTimeTrackings(true);
            }
			catch (Exception exception)
			{
				ExceptionLog.Log(exception);
            }
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// Same as the Excel handler with the flag set to false, which selects CSV mode.
		/// </summary>
		private void ExportCSVExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
                this.ExportTimeTrackings(false);
            }
			catch (Exception exception)
			{
				ExceptionLog.Log(exception);
            }
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// Shows a transfer splash while the export list is built, closes it before the modal
		/// export dialog opens, and writes one exported-history entry per record only if that
		/// dialog reports a save.
		/// </summary>
		private void ExportTimeTrackings(bool isExcelMode)
		{
			// With no selection, nothing is shown or exported.
			if (DataGrid.SelectedItem != null && DataGrid.SelectedItems.Count >= 1)
			{
				IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Transfer);
				List<IxriNo.DataWarehouse.Models.Storable.TimeTracking> selectedTimeTrackings = new List<IxriNo.DataWarehouse.Models.Storable.TimeTracking>();
				foreach (var item in DataGrid.SelectedItems)
				{
					if (item is IxriNo.DataWarehouse.Models.Storable.TimeTracking ptt)
						selectedTimeTrackings.Add(ptt);
				}

				// The handler takes IExportable items, so the records are copied into a list of
				// that type.
				List<IxriNo.DataWarehouse.Models.Export.IExportable> exportList = new List<IxriNo.DataWarehouse.Models.Export.IExportable>();
				exportList.AddRange(selectedTimeTrackings);
				SplashScreenFactory.StopSplashScreen();
				var tempHandler = new IxriNo.Visuals.Handler.CSVAndExcelHandler();

				if (isExcelMode)
				{
					tempHandler.InitializeExcelMode(this._dataCollection, exportList, OwnerType.TimeTracking);
				}
				else
				{
					tempHandler.InitializeCsvMode(this._dataCollection, exportList, OwnerType.TimeTracking);
				}

				tempHandler.Owner = this._owner;
				tempHandler.ShowDialog();

				if(tempHandler.Saved)
				{
					for(int i = 0; i < selectedTimeTrackings.Count; i++)
					{
						HistoryHandlerController.CreateHistoryExported(this._dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.TimeTracking, selectedTimeTrackings[i]);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// FilterDataGrid replaces ItemsSource with a new view, so sort column, sort direction and
		/// selection are captured first and then reapplied. The selection is restored only when the
		/// same object is still among the new items.
		/// </summary>
		public void ReRenderDataGrid()
		{
			string sortColumn = IxriNo.Visuals.Controller.DataGridFactory.GetDataGridSortColumn(this.DataGrid);
			System.ComponentModel.ListSortDirection sortDirection = IxriNo.Visuals.Controller.DataGridFactory.GetDataGridSortDirection(this.DataGrid);
			object selectedItem = this.DataGrid.SelectedItem;
			this.FilterDataGrid();
			if (selectedItem != null && this.DataGrid.Items.Contains(selectedItem))
				this.DataGrid.SelectedItem = selectedItem;
			IxriNo.Visuals.Controller.DataGridFactory.SortDataGrid(this.DataGrid, sortColumn, sortDirection, null, System.ComponentModel.ListSortDirection.Ascending);
		}

		/// <summary>
		/// Refreshes selected TimeTrackings and reinserts them into the grid
		/// </summary>
		private void FilterDataGrid()
		{
			// Does nothing before Initialize has set the data collection.
			if (this._dataCollection == null)
				return;

			// Clearing the source first means an empty result shows the "NoDataFound" text instead
			// of the initial "SearchForData" text.
			DataGrid.ItemsSource = null;
			this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
			// Filter fields left unset give null hashes, which are passed to the query as they
			// are.
			string filterPersonHash = TimeTrackingFilter.FilterPerson?.Hashcode;
			string filterProcessHash = TimeTrackingFilter.FilterProcess?.Hashcode;
			string filterTradeHash = TimeTrackingFilter.FilterTrade?.Hashcode;
			string filterProjectHash = TimeTrackingFilter.FilterProject?.Hashcode;
			DateTime? filterStart = TimeTrackingFilter.FilterStart;
            DateTime? filterEnd = TimeTrackingFilter.FilterEnd;
            int filterLimit = TimeTrackingFilter.FilterLimit;
            int filterIsPaid = TimeTrackingFilter.FilterIsPaid;

			List<TimeTracking> result = TimeTrackingSqlFilter.Filter(this._dataCollection, TimeTrackingFilter.FilterText, filterPersonHash, filterProcessHash, filterTradeHash, filterProjectHash, filterStart, filterEnd, filterLimit, filterIsPaid);
            // Cost and hour totals cover the whole query result, independent of which rows are
            // selected.
            decimal costTotal = result.Sum(t => t.CostsTotal);
            decimal hoursTotal = result.Sum(t => t.HoursToCharge);
            decimal hoursTotalRounded = result.Sum(t => t.HoursToChargeRounded);

            IxriNo.DataWarehouse.Controller.TimeTrackingSummaryController.GetTimeTrackingSummaries(result);

			System.Windows.Data.ListCollectionView collectionView = new System.Windows.Data.ListCollectionView(result);
			// Rows are grouped by each record's TimeTrackingSummary value and shown with the group
			// style added in Initialize.
			collectionView.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("TimeTrackingSummary"));


            DataGrid.ItemsSource = collectionView;
            this.DataGrid.Items.Refresh();
            // The count comes from the grid's items after the new view is in place.
            this.SetTotalTextes(this.DataGrid.Items.Count);
            this.SetTotalPersonnelCostsTextes(costTotal);
            this.SetTotalPersonnelTimesTextes(hoursTotal);
            this.SetTotalPersonnelTimesRoundedTextes(hoursTotalRounded);
        }

        #region Datagrid

        #region Selection Stuff
        /// <summary>
        /// With data present and a row selected it shows the selection count, and otherwise the
        /// count 0.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this._dataCollection != null && DataGrid.SelectedItem != null)
                {
                    this.SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    this.ResetSelectedTextes();
                }
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
        }

		private void SetSelectedTextes(int count)
		{
            this.TextBlockSelectedAmount.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        private void ResetSelectedTextes()
		{
            this.TextBlockSelectedAmount.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), 0);
        }

        private void SetTotalTextes(int resultCount)
		{
            this.TextBlockTotalAmount.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalAmount"), resultCount);
        }

        private void SetTotalPersonnelCostsTextes(decimal personnelCosts)
        {
            // "N2" gives two decimals with culture-specific group separators; for example, 1234.5
            // becomes "1,234.50" under an English culture.
            this.TextBlockTotalPersonnelCosts.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalPersonnelCosts"), personnelCosts.ToString("N2"));
        }

        private void SetTotalPersonnelTimesTextes(decimal personnelTime)
        {
            this.TextBlockTotalPersonnelTime.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalPersonnelTimes"), personnelTime.ToString("N2"));
        }

        private void SetTotalPersonnelTimesRoundedTextes(decimal personnelTimeRounded)
        {
            this.TextBlockTotalPersonnelTimeRounded.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalPersonnelTimesRounded"), personnelTimeRounded.ToString("N2"));
        }

        /// <summary>
        /// Triggers the edit command only when the double-click lands inside a DataGridRow, so
        /// clicks on headers or empty grid space are ignored.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				IInputElement element = e.MouseDevice.DirectlyOver;
				if (element != null && element is FrameworkElement)
				{
					if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
					{
						this.CommandEdit.Execute(null, null);
					}
				}
			}
			catch (Exception exception)
			{
				ExceptionLog.Log(exception);
			}
		}
		#endregion
		#endregion

        /// <summary>
        ///  set behavior when form is read only mode
        /// </summary>
        /// <param name="isReadOnly">true, if form is read only, else false</param>
        public void EnableReadOnlyForm(bool isReadOnly)
		{
			// The CanExecute handlers read the flag; the local buttons are also disabled directly.
			this._isReadOnly = isReadOnly;

			this.ButtonDelete.IsEnabled = !isReadOnly;
			this.ButtonEdit.IsEnabled = !isReadOnly;
			this.ButtonNew.IsEnabled = !isReadOnly;
		}
        					
		/// <summary>
		/// Each time the control becomes visible with a data collection it rerenders; the bindings
		/// are created only on the first such time. Becoming hidden does nothing.
		/// </summary>
		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (_dataCollection != null && (bool) e.NewValue == true)
			{
				if (!this._commandsBound)
				{
					this.HandleCommandBindings();
					this._commandsBound = true;
				}
				this.ReRenderDataGrid();
			}
		}

        /// <summary>
        /// Detaches the commands from the context menu and the local buttons, clears this control's
        /// bindings and filter reference, and removes the sorting handler added in Initialize.
        /// </summary>
        public void CleanUpGarbage()
        {
            #region Clear Contextmenu
            if (this.DataGrid.ContextMenu != null && this.DataGrid.ContextMenu.Items != null)
			{
				IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForItemCollectionRecursive(this.DataGrid.ContextMenu.Items);
			}
            #endregion

            #region Clear BuildingBlocks
            this.TimeTrackingFilter = null;
            #endregion

            #region Clear Links
            ButtonNew.Command = null;
            ButtonEdit.Command = null;
            ButtonDelete.Command = null;
            ButtonExportPdf.Command = null;
            ButtonExportExcel.Command = null;
            ButtonExportCsv.Command = null;
            CommandBindings.Clear();
            this.DataGrid.Sorting -= DataGridControls.DataGridSortingOverrideGroupSort;
            #endregion

            #region Clear Buttons
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ButtonNew);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ButtonEdit);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ButtonDelete);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ButtonExportPdf);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ButtonExportExcel);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ButtonExportCsv);
            #endregion
        }
    }
}
