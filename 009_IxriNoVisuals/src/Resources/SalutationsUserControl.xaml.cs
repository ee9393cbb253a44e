/*
 * A WPF control that lists salutation records in a data grid, with a ribbon search box, command
 * buttons, key gestures and a grid context menu. Initialize must run after construction: it stores
 * the owner window and data collection, wires the commands, builds the columns, hooks the search
 * box, translates labels and finally creates the sync log object used for edit locks. Every
 * refresh goes through ReRenderDataGrid, which reloads the full salutation list, filters it by the
 * search text, then restores the selection and sort. Create, edit, copy and delete are enabled by
 * selection count and by user-right checks on "SALUTATION", and editing locks the record while its
 * dialog is open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für SalutationsUserControl.xaml
    /// </summary>
    public partial class SalutationsUserControl : UserControl
    {
        #region *** Commands definition ***
        /// <summary>
        /// Passed to ResourcesContextMenu when the menu is built. The keys "Find" and "ResetFilter"
        /// have no "Command" prefix, so any lookup must use these exact strings.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
		public Dictionary<string, RoutedCommand> CommandCollection { get { return _commandCollection; } }
		#endregion *** Commands definition ***

		private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;        
        /// <summary>
        /// Stays null until the last step of Initialize. EditExecuted uses it to test, take and
        /// release the lock on the record being edited.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid leaves the grid source unchanged. It is set only for the
        /// moment ResetFilterExecuted clears and focuses the search box.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the grid selection across a ReRenderDataGrid call, because replacing the source
        /// drops it.
        /// </summary>
        private object _selected;

        #region *** Initializierung ***

        #region *** Constructer-Logic ***
        /// <summary>
        /// constructor
        /// </summary>
        public SalutationsUserControl()
        {
            // Nothing is wired here, and the handlers dereference _dataCollection, so the control
            // is not usable until Initialize has run.
            InitializeComponent();
        }
        #endregion *** Constructer-Logic ***

        #region *** Public methods ***
        /// <summary>
        /// initialize the usercontrol and all components
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="threadUtilities"></param>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities )
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            // _dataCollection must be set before these steps, because each one reads its
            // configuration, translations or salutation list.
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
			_syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }
		#endregion *** Public methods ***

		#region *** Private methods ***
		/// <summary>
		/// translate all controls on that user control
		/// </summary>
		private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, translator.TranslateCode("Salutation"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// initialize search box
        /// </summary>
        private void InitializeFilter()
        {
            // Only the KeyDown event is hooked, so typing does not filter live. A refresh happens
            // on Return, the Search button or Reset.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }
        #region *** Filter logic ***
        /// <summary>
        /// filter datagrid with given search string
        /// </summary>
        /// <param name="filterText"></param>
        private void FilterDataGrid(string filterText)
        {
            // When locked, the list that ReRenderDataGrid assigned just before this call stays in
            // place unfiltered.
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                // The filter result replaces the full list assigned by the caller, so the grid
                // shows only matching rows.
                DataGrid.ItemsSource = SalutationSqlFilter.Filter(_dataCollection, filterText);
				// Name ascending is a default order. ReRenderDataGrid afterwards reapplies
				// whatever column sort the user had.
				DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
			}
		}
        #endregion  *** Filter logic **
        /// <summary>
        /// handles the key down event of the searchbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Keys other than Return are ignored. Errors are logged rather than rethrown, so a
                // failed refresh does not escape the key handler.
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    ReRenderDataGrid();
                }
            }
            catch (System.Exception err)
            {
                err.Log();
            }
        }

        /// <summary>
        /// render datagrid
        /// </summary>
        public void ReRenderDataGrid()
        {
            #region *** Remember possible sorting ***
            // The method is public and may be called before Initialize. In that case
            // _dataCollection is null and the call does nothing.
            if (_dataCollection != null)
            {
                // The sort column and direction are read before the full list is assigned,
                // because replacing ItemsSource clears them; they are reapplied after filtering.
                var sortPath = DataGridFactory.GetDataGridSortColumn(DataGrid);
                var sortDir = DataGridFactory.GetDataGridSortDirection(DataGrid);
                #endregion *** Remember possible sorting ***

                // The selection is saved before the list is assigned and filtering replaces
                // ItemsSource, because replacing the source clears it. It is restored only if the
                // same object is still among the filtered items.
                _selected = DataGrid.SelectedItem;
                // The unfiltered list is assigned first, and FilterDataGrid then narrows it by the
                // current search text.
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Salutation);
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                if (_selected != null)
                {
                    if (DataGrid.Items.Contains(_selected))
                    {
                        DataGrid.SelectedItem = _selected;
                    }
                }

                // Runs after FilterDataGrid's Name sort, so the user's remembered column and
                // direction take precedence.
                DataGridFactory.SortDataGrid(DataGrid, sortPath, sortDir);
            }
        }

        /// <summary>
        /// initialize datagrid
        /// </summary>
        private void InitializeDatagrid()
        {
            // Clearing first keeps a repeated Initialize from adding the configured columns a
            // second time.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SalutationColumns, addHideUnhideContextMenu: true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Salutation);
			// No filter is applied at start, so every salutation is shown until the first refresh.
			DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        /// <summary>
        /// selcection in datagrid changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion *** Private methods ***

        #endregion *** Initializierung ***
        #region *** Command hndling ***
        /// <summary>
        /// handles the command bindings of that usercontrol
        /// </summary>
        private void HandleCommandBindings()
        {
			// Each command follows the same pattern: bind it with its enable check, point the
			// ribbon button at it, add a key gesture and register it by key in the dictionary.
			CommandBinding CommandNewBinding = new CommandBinding(CommandNew, NewExecuted, CanCreate);
			CommandBindings.Add(CommandNewBinding);
			_commandCollection.Add("CommandNew", CommandNew);
			Ribbon.NewButton.Command = CommandNew;
			Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);
            
            CommandBinding CommandEditBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(CommandEditBinding);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

			CommandBinding CommandRemoveBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
			CommandBindings.Add(CommandRemoveBinding);
			Ribbon.DeleteButton.Command = CommandRemove;
			// Unlike the other gestures, Delete is attached to the grid with no modifier, so it
			// only acts when the grid has keyboard focus.
			Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
			_commandCollection.Add("CommandRemove", CommandRemove);            
            
            CommandBinding duplicateBinding = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
			CommandBindings.Add(duplicateBinding);
			Ribbon.CopyButton.Command = CommandDuplicate;
			Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
			_commandCollection.Add("CommandDuplicate", CommandDuplicate);

			// Find and ResetFilter are bound with an Executed handler only, so WPF treats them as
			// always executable. Find has no ribbon button and is reached by its key gesture.
			CommandBinding CommandFindBinding = new CommandBinding(CommandFind, this.FindExecuted);
			CommandBindings.Add(CommandFindBinding);
			Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
			_commandCollection.Add("Find", CommandFind);

            CommandBinding CommandResetFilterBinding = new CommandBinding(CommandResetFilter, this.ResetFilterExecuted);
            CommandBindings.Add(CommandResetFilterBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

			// The menu receives the dictionary at this point; CommandSearch is registered only
			// after it.
			_contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
			DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

			// Search has no key gesture here. Pressing Return in the search box does the same
			// refresh.
			CommandBinding CommandSearchBinding = new CommandBinding(CommandSearch, this.SearchExecuted);
			CommandBindings.Add(CommandSearchBinding);
			Ribbon.SearchButton.Command = CommandSearch;
			_commandCollection.Add("CommandSearch", CommandSearch);

		}

		/// <summary>
		/// command binding for ADD command
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
			// Creating needs only the CREATE right and no selection.
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SALUTATION", "CREATE");
		}

        /// <summary>
        /// command binding for EDIT command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
			// Editing is enabled only with exactly one selected row. With two rows selected, Count
			// is 2 and the command is disabled even if the right is granted.
			e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SALUTATION", "EDIT");
		}
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
			// Duplicating is checked against CREATE, not EDIT, and also needs exactly one selected
			// row.
			e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SALUTATION", "CREATE");
		}
		/// <summary>
		/// command binding for DELETE command
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
			// Deleting accepts any number of selected rows above zero, so several rows can be
			// removed at once.
			e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SALUTATION", "DELETE");
		}

		/// <summary>
		/// command binding for READ command
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SALUTATION", "READ");
		}

        /// <summary>
        /// handle executed of CommandNew command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
				// The dialog is modal to the owner window. The grid is refreshed only when the
				// dialog reports that it saved.
				SalutationHandler sh = new SalutationHandler(_dataCollection) { Owner = _owner };
				sh.ShowDialog();
				if (sh.Saved)
				{
					this.ReRenderDataGrid();
				}


			}
			catch (Exception err)
            {
                err.Log();
            }
        }
		/// <summary>
		/// handles EditExecuted - opens salutation handler in edit mode
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
			// A null selection casts to null, and the check below then skips the dialog.
			Salutation salutation = (Salutation)DataGrid.SelectedItem;
			bool unlock = false;
			try
			{
				if (DataGrid.SelectedItem != null)
				{
					SalutationHandler sh = new SalutationHandler(_dataCollection, salutation);
					sh.Owner = _owner;
					// If the sync log reports the record as locked, the dialog opens read-only
					// with a notice. Otherwise this method takes the lock itself and sets unlock.
					if (_syncLogDao.ObjectIsLocked(salutation))
					{
						sh.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
					}
					else
					{
						_syncLogDao.LockObject(salutation);
						unlock = true;
					}
					sh.ShowDialog();
					if (sh.Saved)
					{
						this.ReRenderDataGrid();
					}
				}
			}
			catch (Exception err)
			{
				err.Log();
			}
			finally
			{
				// Only a lock taken by this call is released, and the finally block releases it
				// even when the dialog or refresh throws.
				if (unlock)
				{
					_syncLogDao.ReleaseObject(salutation);
				}
			}
		}

		/// <summary>
		/// handle command binding removal command - by pressing DEL button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (DataGrid.SelectedItem != null)
				{
					// One confirmation covers all selected rows.
					if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Salutation.DisplayName) == MessageBoxResult.OK)
					{
						SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
						try
						{
							for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
							{
								// Each row is removed from the in-memory list, flagged IsDeleted,
								// enqueued in Storables and given a history entry. The record
								// object itself is kept for that queue.
								Salutation salutation = (Salutation)DataGrid.SelectedItems[i];
								_dataCollection.Salutation.Remove(salutation);
								salutation.IsDeleted = true;
								_dataCollection.Storables.Enqueue(salutation);
								HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Salutation, salutation);																																
							}
						}
						finally
						{
							// The finally block refreshes the grid and stops the splash even if a
							// row fails partway. The exception then reaches the outer catch and is
							// logged.
							ReRenderDataGrid();
							SplashScreenFactory.StopSplashScreen();
						}
					}
				}
			}
			catch (Exception err)
			{
				err.Log();
			}
		}
		/// <summary>
		/// a salutation will be copied
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Also checks the button's enabled state, which follows CanCopy through the
				// command binding. This stops the copy when the one-row-plus-CREATE-right check
				// fails.
				if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
				{
					string msg;
					
					SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
					msg = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy");
					SplashScreenFactory.SetCurrentStateInfo(msg);

					Salutation source = (Salutation)DataGrid.SelectedItem;

					SalutationHandler ph = new SalutationHandler(_dataCollection, source);
					// The copy is made by the handler without opening a dialog, and the grid is
					// then reloaded to show it.
					ph.Copy(source);

					ReRenderDataGrid();
				}
			}
			catch (Exception err)
			{
				err.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}
		/// <summary>
		/// handles find command
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
                // Only moves focus to the search box; no filtering happens until Return or Search.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
			catch (Exception err)
			{
				err.Log();
			}
		}

		/// <summary>
		/// command handler to run a sql filter on the database
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
                if (_dataCollection != null)
                {
                    // Same refresh as pressing Return in the search box, using the text currently
                    // in the box.
                    ReRenderDataGrid();
                }
			}
			catch (Exception err)
			{
				err.Log();
			}
		}

		/// <summary>
		/// resets the filter field
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The flag is raised only while the text is cleared and focused, then lowered
				// before the refresh. The refresh therefore filters with an empty search text.
				_lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;                
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
				ReRenderDataGrid();

			}
			catch (Exception err)
			{
				err.Log();
			}
		}
		#endregion *** Command hndling ***
        #region *** EventHandler ***
        #endregion *** EventHandler ***
        /// <summary>
        /// handles the mouse double click on datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
				// DirectlyOver is the innermost element under the mouse, such as a text block
				// inside a cell.
				IInputElement source = e.MouseDevice.DirectlyOver;
				if (source != null && source is FrameworkElement)
				{
					// Walking up to a DataGridRow makes sure a double-click on a header or empty
					// grid space does not start an edit.
					if ((source as FrameworkElement).FindAncestor<DataGridRow>() != null)
					{
						// With a null target, the routed command starts from the element with
						// keyboard focus. The edit binding on this control then applies, including
						// CanEdit's one-row and rights check.
						CommandEdit.Execute(null, null);
					}

				}
			}
            catch (Exception err)
            {
                err.Log();
            }
        }
    }

}
