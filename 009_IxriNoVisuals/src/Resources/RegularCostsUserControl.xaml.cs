/*
 * Shows the stored regular costs in a data grid, with ribbon commands to create, edit and delete
 * them and a month/year filter. Initialize must run once before the control is used. It wires the
 * routed commands to ribbon buttons, key gestures and the grid context menu, renders the columns,
 * fills the filter combo boxes and translates the labels. Create and edit open a
 * RegularCostHandler dialog and rebuild the grid only when it reports Saved, and edit holds a
 * synchronizing lock while its dialog is open. Refreshes go through ReRenderDataGrid, which
 * filters a copy of DataCollection.RegularCosts, keeps the previous sort, and does nothing while
 * _lockFilter is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Ribbon;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for RegularCostsUserControl.xaml
    /// </summary>
    public partial class RegularCostsUserControl : UserControl, IInactiveCommandHolder
    {
        #region RoutedCommand

        /// <summary>
        /// Each control instance creates its own command objects. HandleCommandBindings binds them
        /// and publishes them by key through CommandCollection.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        #endregion
        #region public Fields

        /// <summary>
        /// Part of the IInactiveCommandHolder contract; it starts as an empty list.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();
        /// <summary>
        /// Exposes the map filled in HandleCommandBindings under the keys CommandNew, CommandEdit,
        /// CommandRemove, Find, ResetFilter and CommandSearch.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get => _commandCollection; }

        #endregion
        #region private Fields

        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        private System.Windows.Window _owner;
        /// <summary>
        /// Null until Initialize runs, which is why the event handlers test it before refreshing.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, ReRenderDataGrid and FilterDataGrid return without touching the grid.
        /// ResetFilterExecuted sets it so that clearing both combo boxes, which raises
        /// SelectionChanged twice, causes only one rebuild at the end.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        private object _selected;

        #endregion

        #region Constructors

        /// <summary>
        /// Only loads the XAML. The control has no data, commands or filter until Initialize is
        /// called.
        /// </summary>
        public RegularCostsUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Initializations

        /// <summary>
        /// The order matters: the command bindings and context menu read _dataCollection, and
        /// InitializeDatagrid needs its column configuration. _syncLogDao is created last, so
        /// EditExecuted depends on Initialize having completed.
        /// </summary>
        public void Initialize(System.Windows.Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        #region Commands

        #region Handling

        private void HandleCommandBindings()
        {
            var cs_New = new CommandBinding(CommandNew, this.NewExecuted, CanCreate);

            this.CommandBindings.Add(cs_New);
            this._commandCollection.Add("CommandNew", CommandNew);
            this.Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            var cs_Edit = new CommandBinding(CommandEdit, this.EditExecuted, CanEdit);

            this.CommandBindings.Add(cs_Edit);
            this._commandCollection.Add("CommandEdit", CommandEdit);
            this.Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            var cs_Remove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);

            this.CommandBindings.Add(cs_Remove);
            this.Ribbon.DeleteButton.Command = CommandRemove;
            // Delete is registered on DataGrid itself with no modifier, while the other gestures
            // are registered on the whole control.
            Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            this._commandCollection.Add("CommandRemove", CommandRemove);

            // Has no CanExecute handler, so WPF treats the binding as always executable.
            var cs_Find = new CommandBinding(CommandFind, this.FindExecuted);

            this.CommandBindings.Add(cs_Find);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            this._commandCollection.Add("Find", CommandFind);

            var cs_ResetFilter = new CommandBinding(CommandResetFilter, this.ResetFilterExecuted);

            this.CommandBindings.Add(cs_ResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            this.Ribbon.ResetButton.Command = CommandResetFilter;
            this._commandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built from the dictionary as it stands here, before
            // CommandSearch is added to it.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);


            var cs_Search = new CommandBinding(CommandSearch, this.SearchExecuted);

            this.CommandBindings.Add(cs_Search);
            this.Ribbon.SearchButton.Command = CommandSearch;
            this._commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        #region State Handling

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creation depends only on the current user's combined rights bitmask for area
            // REGULARCOSTS and action CREATE; CurrentUser must be set.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REGULARCOSTS", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing requires exactly one selected row, because the edit dialog works on a single
            // RegularCost, plus the EDIT right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REGULARCOSTS", "EDIT");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting accepts any selection of one or more rows, plus the DELETE right.
            e.CanExecute = this.DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REGULARCOSTS", "DELETE");
        }

        #endregion
        #region Command Actions
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The command-bound button's IsEnabled mirrors the last CanCreate result, so a key
                // gesture cannot bypass the rights check.
                if (Ribbon.NewButton.IsEnabled)
                {
                    RegularCostHandler regularCostHandler = new RegularCostHandler(_dataCollection)
                    {
                        Owner = this._owner
                    };
                    // ShowDialog blocks until the dialog closes, and the grid is rebuilt only if
                    // the handler reports that it saved.
                    regularCostHandler.ShowDialog();
                    if (regularCostHandler.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The event-args parameter is optional so the method can also be called directly.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            var rc = (RegularCost)DataGrid.SelectedItem;
            bool isLocked = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && rc != null)
                {
                    var regularCostHandler = new RegularCostHandler(_dataCollection, rc);
                    regularCostHandler.Owner = this._owner;
                    // If another holder has locked the object, the dialog opens read-only with a
                    // translated notice, and this call takes no lock of its own.
                    if (_syncLogDao.ObjectIsLocked(rc))
                    {
                        regularCostHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    } else
                    {
                        _syncLogDao.LockObject(rc);
                        isLocked = true;
                    }
                    regularCostHandler.ShowDialog();
                    if (regularCostHandler.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            } finally
            {
                // Runs even when the dialog throws, but releases only a lock this call acquired,
                // so a lock held elsewhere is left alone.
                if(isLocked) _syncLogDao.ReleaseObject(rc);
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    // Nothing is changed unless the user confirms with OK.
                    var dialogResult = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "RegularCost");
                    List<RegularCost> deasslocRegularCosts = new List<RegularCost>();
                    if (dialogResult == MessageBoxResult.OK)
                    {
                        foreach (RegularCost regularCost in DataGrid.SelectedItems)
                        {
                            // Skips entries that are no longer in RegularCosts, so an object
                            // cannot be deleted twice.
                            if (regularCost != null && _dataCollection.RegularCosts.Contains(regularCost))
                            {
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.RegularCost, regularCost);
                                // Deletion is a flag that is then stored through StoringProcessor,
                                // after a history record has been written. The object is removed
                                // only from the in-memory list.
                                regularCost.IsDeleted = true;
                                StoringProcessor.HandleStorable(regularCost);
                                deasslocRegularCosts.Add(regularCost);
                            }
                        }
                        // Items are collected first and removed from RegularCosts only after the
                        // loop over SelectedItems has finished, so the collection does not change
                        // while the selection is still being enumerated.
                        deasslocRegularCosts.ForEach(drc => {
                            _dataCollection.RegularCosts.Remove(drc);
                        });
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Search simply rebuilds the grid with the filter values currently chosen in the ribbon.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    ReRenderDataGrid();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The lock stops the two SelectionChanged events raised by clearing the combo
                    // boxes from each rebuilding the grid; the single rebuild happens after the
                    // lock is released.
                    this._lockFilter = true;
                    this.Ribbon.ComboBoxMonth.SelectedItem = null;
                    this.Ribbon.ComboBoxYear.SelectedItem = null;
                    this._lockFilter = false;
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
        #endregion
        #region Filter
        private void InitializeFilter()
        {
            // Month names go in calendar order, because FilterDataGrid turns the selected position
            // into the month number.
            var months = GetMonths(_dataCollection);
            this.Ribbon.ComboBoxMonth.ItemsSource = months;
            // Adds twenty years, from ten before the current year to nine after it; for year Y
            // that is Y−10 through Y+9. They are stored as int, which FilterDataGrid casts back.
            for (var i = -10; i < 10; i++)
            {
                this.Ribbon.ComboBoxYear.Items.Add(DateTime.Today.AddYears(i).Year);
            }
            // Both combo boxes share one handler, since any change to either filter needs the same
            // rebuild.
            this.Ribbon.ComboBoxMonth.SelectionChanged += this.ComboBoxMonth_SelectionChanged;
            this.Ribbon.ComboBoxYear.SelectionChanged += this.ComboBoxMonth_SelectionChanged;
        }

        private void ComboBoxMonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Captures the current sort column and direction before replacing ItemsSource, then
        /// reapplies them, so filtering does not reset the user's sort order.
        /// </summary>
        private void FilterDataGrid()
        {
            if (!this._lockFilter)
            {
                var sortColumn = DataGridFactory.GetDataGridSortColumn(this.DataGrid);
                var sortDirection = DataGridFactory.GetDataGridSortDirection(this.DataGrid);
                // Works on a snapshot of RegularCosts, so the grid is bound to a filtered copy
                // rather than to the live collection.
                var list = _dataCollection.RegularCosts.ToList();
                // An empty selection in either combo box means that part of the date is not
                // filtered. A year alone shows all its months, and a month alone shows that month
                // in every year.
                if (this.Ribbon.ComboBoxYear.SelectedItem != null)
                {
                    list = list.Where(rc => rc.Year == (int)this.Ribbon.ComboBoxYear.SelectedItem).ToList();
                }
                if (this.Ribbon.ComboBoxMonth.SelectedItem != null)
                {
                    // Converts the zero-based position to a month number; for example, selecting
                    // the third entry (index 2) keeps costs whose Month is 3.
                    list = list.Where(rc => rc.Month == this.Ribbon.ComboBoxMonth.SelectedIndex + 1).ToList();
                }
                this.DataGrid.ItemsSource = list;
                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
            }
        }

        private static List<string> GetMonths(DataCollection dataCollection)
        {
            // The order must stay January to December, because the list index plus one is compared
            // with RegularCost.Month.
            return new List<string>()
                {
                    dataCollection.Configuration.TranslationCollection.GetTranslation("January"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("February"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("March"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("April"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("May"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("June"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("July"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("August"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("September"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("October"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("November"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("December")
                };
        }

        /// <summary>
        /// Public so that other code can trigger a refresh. Clearing ItemsSource first makes the
        /// grid drop its old binding before the filtered list is assigned.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null && !this._lockFilter)
            {
                DataGrid.ItemsSource = null;
                FilterDataGrid();
            }
        }

        #endregion

        /// <summary>
        /// Initializes the visible columns of the datagrid
        /// </summary>
        private void InitializeDatagrid()
        {
            this.DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.RegularCostsColumns);
            // The first binding uses the full, unfiltered collection. The first filter or search
            // action replaces it with a filtered copy.
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.RegularCosts);
        }
        #endregion

        #region DataGrid

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Shows the translated "FormSelected" text followed by the number of selected
                // rows, and clears the text when nothing is selected.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    this.SetSelectedTextes(DataGrid.SelectedItems.Count);

                }
                else
                {
                    this.ResetSelectedTextes();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void SetSelectedTextes(int count)
        {
            this.TextBlockSelectedAmount.Text = $"{this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        private void ResetSelectedTextes()
        {
            this.TextBlockSelectedAmount.Text = "";
        }

        #endregion

        #region Translation

        private void TranslateControls()
        {
            ControlTranslator.Instance(_dataCollection);
            this.Ribbon.TranslateControls(_dataCollection);
            // The label text is filled here, in the active translation.
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #endregion
        #endregion

        #region Other
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dep = e.MouseDevice.DirectlyOver;
                // Reacts only when the element under the mouse lies inside a DataGridRow, so
                // double-clicks on headers or empty grid space do not open the editor.
                if (dep != null && dep is FrameworkElement fe && fe.FindAncestor<DataGridRow>() != null)
                {
                    // With a null target the command is routed from the keyboard-focused element.
                    // It therefore reaches this control's binding, and CanEdit and EditExecuted's
                    // own checks still apply.
                    this.CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Selection takes effect only if the object is in the grid's current, possibly filtered,
        /// ItemsSource.
        /// </summary>
        public void SelectRegularCost(RegularCost regularCost)
        {
            this.DataGrid.SelectedItem = regularCost;
        }
        #endregion

    }
}
