/*
 * Shows the data collection's UN numbers in a data grid and drives creating, editing, deleting,
 * searching and filter reset through routed commands tied to ribbon buttons, key gestures and a
 * context menu. Initialize must run after construction: it stores the owner window and data
 * collection, binds the commands, builds the grid columns, hooks the search box and creates the
 * sync log object used to lock records while they are being edited. Each handler that changes data
 * or the search ends in ReRenderDataGrid. That method reapplies the search text as the filter,
 * restores the selection if the item is still shown, and restores the previous sort.
 */
#define JT

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Ribbon;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Key = System.Windows.Input.Key;
using TextBox = System.Windows.Controls.TextBox;

namespace IxriNo.Visuals.Resources
{
	/// <summary>
	/// Interaktionslogik für UNNumbersUserControl.xaml
	/// </summary>
	public partial class UNNumbersUserControl : IInactiveCommandHolder
	{
		public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

		Window _owner;
		DataCollection _dataCollection;
		SynchronizingLogDataAccessObject _syncLogDao;
		public RoutedCommand CommandNew = new RoutedCommand();
		public RoutedCommand CommandEdit = new RoutedCommand();
		public RoutedCommand CommandRemove = new RoutedCommand();
		public RoutedCommand CommandDuplicate = new RoutedCommand();
		public RoutedCommand CommandFind = new RoutedCommand();
		public RoutedCommand CommandSearch = new RoutedCommand();
		public RoutedCommand CommandResetFilter = new RoutedCommand();
		/// <summary>
		/// While true, FilterDataGrid returns without touching ItemsSource; ResetFilterExecuted
		/// sets it only while it clears the search box.
		/// </summary>
		bool _lockFilter;
		ResourcesContextMenu _contextMenu;

		public UNNumbersUserControl() {
			InitializeComponent();
			// Created here rather than in Initialize because HandleCommandBindings adds to it. The
			// string keys are what ResourcesContextMenu receives to find the commands.
			CommandCollection = new Dictionary<string, RoutedCommand>();
		}

		/// <summary>
		/// _dataCollection must be assigned before HandleCommandBindings, because the context menu
		/// built there and the can-execute checks read it.
		/// </summary>
		public void Initialize(Window owner, DataCollection dataCollection) {
			_owner = owner;
			_dataCollection = dataCollection;

			HandleCommandBindings();
			InitializeDatagrid();
			InitializeFilter();

			// Translations
			TranslateControls();

			// Sync objects
			_syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
		}

		void TranslateControls() {
			var df = ControlTranslator.Instance(_dataCollection);

			Ribbon.TranslateControls(_dataCollection);

			NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
		}

		public Dictionary<string, RoutedCommand> CommandCollection { get; private set; }

		/// <summary>
		/// New, edit and remove get can-execute handlers that check user rights; find, reset and
		/// search bindings have none, so they are always executable. Delete is registered on the
		/// grid with ModifierKeys.None, while the other gestures go on the whole control.
		/// </summary>
		void HandleCommandBindings() {
			var cbNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
			CommandBindings.Add(cbNew);
			CommandCollection.Add("CommandNew", CommandNew);
			Ribbon.NewButton.Command = CommandNew;
			Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

			var cbEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
			CommandBindings.Add(cbEdit);
			CommandCollection.Add("CommandEdit", CommandEdit);
			Ribbon.EditButton.Command = CommandEdit;
			Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

			var cbRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
			CommandBindings.Add(cbRemove);
			Ribbon.DeleteButton.Command = CommandRemove;
			Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
			CommandCollection.Add("CommandRemove", CommandRemove);

			var cbFind = new CommandBinding(CommandFind, FindExecuted);
			CommandBindings.Add(cbFind);
			Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
			CommandCollection.Add("Find", CommandFind);

			var cbResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
			CommandBindings.Add(cbResetFilter);
			Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
			Ribbon.ResetButton.Command = CommandResetFilter;
			CommandCollection.Add("ResetFilter", CommandResetFilter);

			var cbNewSearch = new CommandBinding(CommandSearch, SearchExecuted);
			CommandBindings.Add(cbNewSearch);
			Ribbon.SearchButton.Command = CommandSearch;
			CommandCollection.Add("CommandSearch", CommandSearch);

			// Built only after every command is in CommandCollection, since the menu is created
			// from that dictionary.
			_contextMenu = new ResourcesContextMenu(_dataCollection, CommandCollection);
			DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

			// Control the command visibility access
			CommandController.EnableVisibilityCommandHandling(this);
		}

		void CanCreate(object sender, CanExecuteRoutedEventArgs e) {
			// Rights are checked against the current user's combined rights bitmask for the
			// "UNNUMBERS" area and the named action.
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "UNNUMBERS", "CREATE");
		}

		void CanEdit(object sender, CanExecuteRoutedEventArgs e) {
			// Editing needs exactly one selected row; deleting, below, needs at least one.
			e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "UNNUMBERS", "EDIT");
		}

		void CanCopy(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "UNNUMBERS", "CREATE");
		}

		void CanDelete(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "UNNUMBERS", "DELETE");
		}

		void CanRead(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "UNNUMBERS", "READ");
		}

		void NewExecuted(object sender, ExecutedRoutedEventArgs e) {
			try {
				// The ribbon button's IsEnabled follows the CanCreate result, so this repeats the
				// rights check before opening the modal dialog.
				if (Ribbon.NewButton.IsEnabled) {
					var editWin = new UNNumberHandler(_dataCollection) {Owner = _owner};
					editWin.ShowDialog();
					if (editWin.Saved) {
						// refreshDataGrid
						ReRenderDataGrid();
					}
				}
			}
			catch (Exception exception) {
				exception.Log();
			}
		}

		private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null) {
			// SelectedItem is null when nothing is selected, and the guard below then does
			// nothing. The optional e lets the method be called directly.
			UNNumber currentUNNumber = (UNNumber) DataGrid.SelectedItem;
			bool objectLocked = false;
			try {
				if (Ribbon.EditButton.IsEnabled && currentUNNumber != null) {
					var editWin = new UNNumberHandler(_dataCollection, currentUNNumber);
					editWin.Owner = _owner;

					// If another session holds the lock, the dialog opens read-only with a notice.
					// Otherwise this control takes the lock, and objectLocked records that so the
					// finally block releases only a lock taken here, even if the dialog throws.
					if (_syncLogDao.ObjectIsLocked(currentUNNumber))
						editWin.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
					else {
						_syncLogDao.LockObject(currentUNNumber);
						objectLocked = true;
					}

					editWin.ShowDialog();
					if (editWin.Saved) {
						// refreshDataGrid
						ReRenderDataGrid();
					}
				}
			}
			catch (Exception exception) {
				exception.Log();
			}
			finally {
				if (objectLocked)
					_syncLogDao.ReleaseObject(currentUNNumber);
			}
		}

		private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e) {
			try {
				if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null) {
					// Nothing is removed unless the user confirms with OK.
					var messageResult = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "UNNumber");
					if (messageResult == MessageBoxResult.OK) {
						// remove relation in datacollection
						for (var i = 0; i < DataGrid.SelectedItems.Count; i++) {
							var un = (UNNumber) DataGrid.SelectedItems[i];
							// Items no longer in the collection are skipped, so none is flagged or
							// stored twice.
							if (_dataCollection.UNNumbers.Contains(un)) {
								_dataCollection.UNNumbers.Remove(un);

								// set marked for saving
								un.IsDeleted = true;
								StoringProcessor.HandleStorable(un);
							}
						}

						// refreshDataGrid
						ReRenderDataGrid();
					}
				}
			}
			catch (Exception exception) {
				exception.Log();
			}
		}

		private void FindExecuted(object sender, ExecutedRoutedEventArgs e) {
			try {
				Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
			}
			catch (Exception exception) {
				exception.Log();
			}
		}

		private void SearchExecuted(object sender, ExecutedRoutedEventArgs e) {
			try {
				if (_dataCollection != null)
					ReRenderDataGrid();
			}
			catch (Exception exception) {
				exception.Log();
			}
		}

		private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e) {
			try {
				if (Ribbon.ResetButton.IsEnabled) {
					_lockFilter = true;
					// Any filtering triggered while the text is cleared is suppressed. The single
					// ReRenderDataGrid afterwards applies the empty filter and shows every record.
					Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
					Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
					_lockFilter = false;
					ReRenderDataGrid();
				}
			}
			catch (Exception exception) {
				exception.Log();
			}
		}

		void InitializeFilter() {
			// Filtering runs only when Return is pressed or the search command fires, not on every
			// keystroke.
			Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
		}

		void FilterDataGrid(string filterText) {
			if (_lockFilter)
				return;
			// Matching uses case-sensitive substring search on DescriptionText or Number. For
			// example, "12" matches Number "1203". An empty or null text shows the whole
			// collection.
			if (!string.IsNullOrEmpty(filterText)) {
				DataGrid.ItemsSource = _dataCollection.UNNumbers.Where(un => un.DescriptionText.Contains(filterText)
				                                                             || un.Number.Contains(filterText));
			}
			else {
				DataGrid.ItemsSource = _dataCollection.UNNumbers;
			}
		}

		private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e) {
			try {
				if (_dataCollection != null && e.Key == Key.Return)
					ReRenderDataGrid();
			}
			catch (Exception exception) {
				exception.Log();
			}
		}

		/// <summary>
		/// Sort column, direction and selection are read before FilterDataGrid replaces
		/// ItemsSource, because the grid then builds a new view and would lose them. It does
		/// nothing before Initialize has set the data collection.
		/// </summary>
		public void ReRenderDataGrid() {
			if (_dataCollection != null) {
				var lastSortedHeader = DataGridFactory.GetDataGridSortColumn(DataGrid);
				var dataGridSortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

				var selectedItem = DataGrid.SelectedItem;

				FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

				// The old selection is restored only if the item survives the new filter.
				if (selectedItem != null && DataGrid.Items.Contains(selectedItem)) {
					DataGrid.SelectedItem = selectedItem;
				}

				DataGridFactory.SortDataGrid(DataGrid, lastSortedHeader, dataGridSortDirection);
			}
		}

		void InitializeDatagrid() {
			// Columns come from the configuration's UNNumberColumns, and the initial sort is by
			// the "Number" column.
			DataGrid.Columns.Clear();
			DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.UNNumberColumns);
			DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.UNNumbers);
			DataGridFactory.SortDataGrid(DataGrid, "Number");
		}

		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			try {
				// The footer shows the translated "FormSelected" text followed by the count, for
				// example the translation then " 3". It is cleared when nothing is selected.
				if (_dataCollection != null && DataGrid.SelectedItem != null) {
					SetSelectedTextes(DataGrid.SelectedItems.Count);
				}
				else {
					ResetSelectedTextes();
				}
			}
			catch (Exception exception) {
				exception.Log();
			}
		}

		void SetSelectedTextes(int count) {
			TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
		}

		void ResetSelectedTextes() {
			TextBlockSelectedAmount.Text = "";
		}

		private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
			try {
				var originalSource = e.MouseDevice.DirectlyOver;
				// Only a double-click on an element whose parent is a DataGridCell opens the
				// editor, so clicks on headers or empty grid space do nothing. With a null target,
				// the routed command starts from the element that has keyboard focus.
				if (originalSource != null && originalSource is FrameworkElement element) {
					if (element.Parent is DataGridCell) {
						CommandEdit.Execute(null, null);
					}
				}
			}
			catch (Exception exception) {
				exception.Log();
			}
		}
	}
}
