/*
 * Builds WPF grid columns from GridColumnRepresentative descriptions for two grid kinds: a
 * standard DataGrid, and a JTDataGrid whose columns are GridViewColumns. RenderDataGridColumns
 * drops restricted and duplicate entries, adds the visible ones through the Add* helpers and
 * registers a column chooser menu in the static dictionaries at the end of the class. Menu clicks
 * add or remove single columns, and the reorder handlers mark grids whose columns were dragged. A
 * background thread runs SaveDataGridColumnUiSettings on the UI dispatcher about once a second.
 * Each pass drops grids whose windows closed, copies positions and widths back into the
 * representatives and shares widths with other grids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controls;

namespace IxriNo.Visuals.Controller
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
    /// <summary>
    /// Controller that holds all DataGrid Controls
    /// </summary>
    public static class DataGridControls
    {
        /// <summary>
        /// the idle timeout for the backgroudn thread
        /// </summary>
        private const int IDLE_TIMEOUT_MILLISECONDS = 1000;

        /// <summary>
        /// Binds a collection of data to a datagrid
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="collection"></param>
        public static void AssignDataToDataGrid(this DataGrid dataGrid, IEnumerable collection)
        {
            //Remove the existing sorting order
            //Otherwise there can be a crash as mentioned here http://social.msdn.microsoft.com/forums/vstudio/en-US/144bebf9-71da-4418-a659-489fba01ea5c/collectionview-do-not-support-an-empty-sort-specificationadd-at-least-one-sortdescription-to-activate
            dataGrid.ItemsSource = null;

            // Once the old source is cleared, assigning the new collection makes the grid take the
            // view for that collection, and Items.Refresh then regenerates the rows from it.
            dataGrid.ItemsSource = collection;
            dataGrid.Items.Refresh();
        }

        /// <summary>
        /// Binds a collection of data to a JT datagrid
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="collection"></param>
        public static void AssignDataToDataGrid(JTDataGrid dataGrid, IEnumerable collection)
        {
            //Remove the existing sorting order
            //Otherwise there can be a crash as mentioned here http://social.msdn.microsoft.com/forums/vstudio/en-US/144bebf9-71da-4418-a659-489fba01ea5c/collectionview-do-not-support-an-empty-sort-specificationadd-at-least-one-sortdescription-to-activate
            dataGrid.ItemsSource = null;

            // Same steps as the DataGrid overload. A null collection leaves the grid empty after
            // the reset, and Refresh still runs on the empty item list.
            dataGrid.ItemsSource = collection;
            dataGrid.Items.Refresh();
        }

        /// <summary>
        /// Remove all frameworkelements and children that have been removed from the windows
        /// </summary>
        private static void CleanupOldData()
        {
            // The grids to drop are collected first and removed after the loop. Removing entries
            // from _columnsForDataGrid while the foreach enumerates it would throw.
            var cleanupList = new List<FrameworkElement>();
            // The application's window collection is read under its SyncRoot. Application.Current
            // must exist here; DoWork checks for it before each save pass that reaches this
            // method.
            lock (System.Windows.Application.Current.Windows.SyncRoot)
            {
                // Only grids registered by the column chooser menu are scanned. A grid rendered
                // with addHideUnhideContextMenu false never enters _columnsForDataGrid, so it is
                // not examined or removed here.
                foreach (var tmp in _columnsForDataGrid)
                {
                    var add = tmp.Key;
                    // Window.GetWindow has to run on the element's own thread, so only grids owned
                    // by the calling thread's dispatcher are inspected further.
                    if (add.Dispatcher.CheckAccess())
                    {
                        var window = Window.GetWindow(add);
                        // A grid counts as gone when it has no window at all, which includes a
                        // grid not yet placed in a window, or when its window is no longer in
                        // Application.Current.Windows, as happens after the window closes.
                        if (window == null || System.Windows.Application.Current.Windows.OfType<Window>().Contains(window) == false)
                        {
                            cleanupList.Add(add);
                        }
                    }
                    else
                    {
                        // A grid owned by another dispatcher can't be inspected from this thread,
                        // so it is dropped from tracking on every pass that meets it.
                        cleanupList.Add(add);
                    }
                }
            }

            foreach (var tmp in cleanupList)
            {
                // This removes the menu, column list and limit entries and unhooks the right-click
                // handler. The two reorder dictionaries are keyed by concrete grid type, hence the
                // two pattern checks that follow.
                RemoveHideUnhideContextMenuForDataGrid(tmp);
                if (tmp is DataGrid reorderedDataGrid) _reorderedDataGridColumnsForDataGrid.Remove(reorderedDataGrid);
                if (tmp is JTDataGrid reorderedJTDataGrid) _reorderedDataGridColumnsForJTDataGrid.Remove(reorderedJTDataGrid);
            }
        }

        /// <summary>
        /// Toggles the sort direction of the clicked column and sorts the underlying ListCollectionView by it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void DataGridSortingOverrideGroupSort(object sender, DataGridSortingEventArgs e)
        {
            try
            {
                // This handler works only when ItemsSource is a ListCollectionView. Any other
                // source leaves e.Handled false, so the DataGrid does its own sorting. A sender
                // that isn't a DataGrid throws at this line, and the exception is logged below.
                var listCollectionView = (sender as DataGrid).ItemsSource as ListCollectionView;

                if (listCollectionView != null)
                {
                    // Clearing first makes this a single-key sort: the clicked column replaces
                    // whatever sort was active before, including one on another column.
                    listCollectionView.SortDescriptions.Clear();
                    // The toggle turns Ascending into Descending, and turns both Descending and an
                    // unset (null) direction into Ascending. The first click on a fresh column
                    // therefore sorts ascending.
                    e.Column.SortDirection = e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    // The direction was assigned on the line above, so GetValueOrDefault returns
                    // that value. The property sorted on is the column's SortMemberPath.
                    listCollectionView.SortDescriptions.Add(new SortDescription(e.Column.SortMemberPath, e.Column.SortDirection.GetValueOrDefault()));
                    // Refresh re-sorts the view at once with the single new description.
                    listCollectionView.Refresh();
                    // Marking the event handled stops the DataGrid's built-in sorting from running
                    // after this handler and replacing the description just set.
                    e.Handled = true;
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Adding a single IxrinoDataGridColumn
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="rep"></param>
        private static void AddColumnToDataGrid(DataGrid dataGrid, GridColumnRepresentative rep)
        {
            // A bool flag overrides whatever Type was set. The representative itself is rewritten
            // to a bound template column using the DataGridTemplateColumnBool resource, so the
            // change persists for later renders and for menu re-adds.
            if (rep.IsBool)
            {
                rep.TemplateName = "DataGridTemplateColumnBool";
                rep.Type = GridColumnRepresentative.GridColumnType.BoundTemplateColumn;
            }

            // A type not listed in the switch falls to default and adds no column, with no error
            // and no log entry.
            switch (rep.Type)
            {
                case GridColumnRepresentative.GridColumnType.CheckBoxColumn:
                    {
                        // Checkbox columns get their header, binding and position passed as
                        // separate arguments rather than read from the representative inside the
                        // helper.
                        AddCheckBoxColumn(dataGrid, rep, rep.Translation, rep.Binding,
                            rep.Index);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.TextColumn:
                    {
                        // The width is narrowed to float. The text helper applies it only when it
                        // is above 20; smaller values keep the grid's default width.
                        AddTextColumn(dataGrid, rep, rep.Translation, rep.Binding, rep.Index, (float)rep.Width,
                            rep.Format, rep.SortMemberPath, rep.MarginBinding);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.TemplateColumn:
                    {
                        AddTemplateColumn(dataGrid, rep);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.TextBoxColumn:
                    {
                        AddTextBoxColumn(dataGrid, rep);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.BoundTemplateColumn:
                    {
                        AddBoundTemplateColumn(dataGrid, rep);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.NumericTextBoxColumn:
                    {
                        AddNumericTextBoxColumn(dataGrid, rep);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.DatePickerColumn:
                    {
                        AddDatePickerColumn(dataGrid, rep);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.ComboBoxColumn:
                    {
                        AddComboBoxColumn(dataGrid, rep);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Adding a single IxrinoDataGridColumn
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="rep"></param>
        private static void AddColumnToDataGrid(JTDataGrid dataGrid, GridColumnRepresentative rep)
        {
            if (rep.IsBool)
            {
                rep.TemplateName = "DataGridTemplateColumnBool";
                rep.Type = GridColumnRepresentative.GridColumnType.BoundTemplateColumn;
            }

            // The JT switch covers fewer types. NumericTextBox, DatePicker and ComboBox
            // representatives reach default here and produce no column on a JTDataGrid.
            switch (rep.Type)
            {
                case GridColumnRepresentative.GridColumnType.CheckBoxColumn:
                    {
                        AddCheckBoxColumn(dataGrid, rep, rep.Translation, rep.Binding,
                            rep.Index);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.TextColumn:
                    {
                        // The JT text helper has no margin parameter. It uses the sort path to
                        // build the header's sort information instead.
                        AddTextColumn(dataGrid, rep, rep.Translation, rep.Binding, rep.Index, (float)rep.Width,
                            rep.Format,rep.SortMemberPath);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.TemplateColumn:
                    {
                        AddTemplateColumn(dataGrid, rep);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.TextBoxColumn:
                    {
                        AddTextBoxColumn(dataGrid, rep);
                        break;
                    }
                case GridColumnRepresentative.GridColumnType.BoundTemplateColumn:
                    {
                        AddBoundTemplateColumn(dataGrid, rep);
                        break;
                    }
                default:
                    break;
            }
        }


        /// <summary>
        /// Renders the datagrid to show the columns in the column representation
        /// IMPORTANT: Make sure that the rep.Index is kept inside exception handling, so we
        ///            do not get the column out of place. That is extremly important
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumns"></param>
        /// <param name="ownerType">
        /// The type of grid that this concerns. I.e. Used for "Tilgangsstyring av grid"</param>
        /// <param name="addHideUnhideContextMenu"></param>
        /// <param name="maxVisibleColumnCount"></param>
        public static void RenderDataGridColumns(this DataGrid dataGrid, List<GridColumnRepresentative> dataGridColumns, OwnerType ownerType, bool addHideUnhideContextMenu = true, int maxVisibleColumnCount = 0)
        {       
            // The method works on a copy, so the caller's list keeps its restricted entries. The
            // filtered copy is what the core overload renders.
            var dataGridColumnsWithRestriction = dataGridColumns.ToList();
            for (int i = 0; i < dataGridColumnsWithRestriction.Count; i++)
            {
                // EnableRestrictionChecks is asked once per column with no element. It is keyed by
                // the grid's owner type and the column's binding path.
                var restriction = RestrictionController.EnableRestrictionChecks(null, ownerType, dataGridColumnsWithRestriction[i].Binding);
                // Only Visible and null keep a column. Null means there is no rule for the binding,
                // so the column is shown by default.
                if (restriction != InterfaceRestriction.Visible && restriction != null)
                {
                    // Stepping i back after RemoveAt re-reads the slot that the next entry shifted
                    // into. With [A, B, C] and B restricted: at i = 1 B is removed, i drops to 0,
                    // the loop advances to 1 and C is checked.
                    dataGridColumnsWithRestriction.RemoveAt(i);
                    i--;
                }
            }

            // Calling without ownerType selects the overload below, which does the actual
            // rendering and the menu registration.
            RenderDataGridColumns(dataGrid, dataGridColumnsWithRestriction, addHideUnhideContextMenu,
                maxVisibleColumnCount);
        }

        /// <summary>
        /// Renders the datagrid to show the columns in the column representation
        /// IMPORTANT: Make sure that the rep.Index is kept inside exception handling, so we
        ///            do not get the column out of place. That is extremly important
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumns"></param>
        /// <param name="addHideUnhideContextMenu"></param>
        /// <param name="maxVisibleColumnCount"></param>
        public static void RenderDataGridColumns(this DataGrid dataGrid, List<GridColumnRepresentative> dataGridColumns, bool addHideUnhideContextMenu = true, int maxVisibleColumnCount = 0)
        {
            // Null inputs are logged and end the call before anything is changed: no columns are
            // added, and the grid's menu registration stays as it was.
            if (dataGrid == null)
            {
                ExceptionLog.Log("RenderDataGridColumns - dataGrid is null");
                return;
            }

            if (dataGridColumns == null)
            {
                ExceptionLog.Log("RenderDataGridColumns - dataGridColumns is null");
                return;
            }


            int shownColumnCount = 0;
            // The grid is unregistered first so that AddHideUnhideColumsContextMenu can call
            // Dictionary.Add again for a grid rendered before; a second registration would
            // otherwise throw on the duplicate key. Unregistering a grid that was never registered
            // has no effect.
            RemoveHideUnhideContextMenuForDataGrid(dataGrid);

            // The list is ordered by Index, then only the first entry for each Hashcode is kept.
            // OrderBy is stable, so among duplicates the entry with the lowest Index survives, and
            // on a tie the earliest one in the list. Entries at Index 2 and Index 5 with the same
            // Hashcode leave only the Index 2 entry. The result is a new list.
            dataGridColumns = Enumerable.DistinctBy(from dgc in dataGridColumns orderby dgc.Index select dgc, c => c.Hashcode).ToList();

            foreach (var rep in dataGridColumns)
            {
                try
                {
                    if (rep == null)
                    {
                        ExceptionLog.Log("RenderDataGridColumns - rep is null");
                        continue;
                    }

                    // With the menu enabled, only visible representatives become columns; the rest
                    // stay available as unchecked menu entries. With the menu disabled, every
                    // entry is added whatever its IsVisible value.
                    if (addHideUnhideContextMenu == false || rep.IsVisible)
                    {
                        AddColumnToDataGrid(dataGrid, rep);
                        shownColumnCount++;

                        // Zero means no limit. With a limit of 3, the loop stops right after the
                        // third column is added, and later entries stay out of the grid even when
                        // they are marked visible.
                        if (maxVisibleColumnCount != 0 && shownColumnCount >= maxVisibleColumnCount)
                        {
                            break;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A failing column is logged and skipped so that the remaining columns still
                    // render. The shown-column count is not raised for it, so the limit counts
                    // only columns that were actually added.
                    ExceptionLog.Log(exc);
                }
            }

            if (addHideUnhideContextMenu)
            {
                // The menu receives the whole deduplicated list, including visible entries cut off
                // by the limit, so each of them gets a menu item.
                AddHideUnhideColumsContextMenu(dataGrid, dataGridColumns, maxVisibleColumnCount);
            }

            // Remove the handler, ensuring it is only added once per DataGrid
            dataGrid.ColumnReordered -= DataGrid_ColumnReordered;
            // Reorder events feed _reorderedDataGridColumnsForDataGrid, which
            // SaveDataGridColumnUiSettings consults before copying display positions back into the
            // representatives.
            dataGrid.ColumnReordered += DataGrid_ColumnReordered;
        }

        /// <summary>
        /// Renders the datagrid to show the columns in the column representation
        /// IMPORTANT: Make sure that the rep.Index is kept inside exception handling, so we
        ///            do not get the column out of place. That is extremly important
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumns">
        /// The list of columns in the datagrid</param>
        /// <param name="ownerType">The owntertype of the grid the columns are added to.</param>
        /// <param name="addHideUnhideContextMenu"></param>
        /// <param name="maxVisibleColumnCount"></param>
        public static void RenderDataGridColumns(JTDataGrid dataGrid, List<GridColumnRepresentative> dataGridColumns, OwnerType ownerType, bool addHideUnhideContextMenu = true, int maxVisibleColumnCount = 0)
        {
            // Same copy-and-filter as the DataGrid overload; the caller's list is left untouched.
            var dataGridColumnsWithRestriction = dataGridColumns.ToList();
            for (int i=0;i< dataGridColumnsWithRestriction.Count;i++)
            {
                var restriction = RestrictionController.EnableRestrictionChecks(null, ownerType,dataGridColumnsWithRestriction[i].Binding);
                // Any restriction other than Visible removes the entry, and the i-- that follows
                // keeps the next entry from being skipped after the list shifts left.
                if(restriction != InterfaceRestriction.Visible && restriction != null)
                {
                    dataGridColumnsWithRestriction.RemoveAt(i);
                    i--;
                }              
            }
            // This delegates to the JT core overload, which renumbers the visible entries before
            // adding them.
            RenderDataGridColumns(dataGrid, dataGridColumnsWithRestriction, addHideUnhideContextMenu, maxVisibleColumnCount);
        }

        /// <summary>
        /// Renders the datagrid to show the columns in the column representation
        /// IMPORTANT: Make sure that the rep.Index is kept inside exception handling, so we
        ///            do not get the column out of place. That is extremly important
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumns"></param>
        /// <param name="addHideUnhideContextMenu"></param>
        /// <param name="maxVisibleColumnCount"></param>
        public static void RenderDataGridColumns(JTDataGrid dataGrid, List<GridColumnRepresentative> dataGridColumns, bool addHideUnhideContextMenu = true, int maxVisibleColumnCount = 0)
        {
            if (dataGrid == null)
            {
                ExceptionLog.Log("RenderDataGridColumns - dataGrid is null");
                return;
            }

            if (dataGridColumns == null)
            {
                ExceptionLog.Log("RenderDataGridColumns - dataGridColumns is null");
                return;
            }

            int shownColumnCount = 0;
            // The grid is unregistered before the dictionaries are filled again, for the same
            // duplicate-key reason as in the DataGrid path.
            RemoveHideUnhideContextMenuForDataGrid(dataGrid);

            dataGridColumns = Enumerable.DistinctBy(from dgc in dataGridColumns orderby dgc.Index select dgc, c => c.Hashcode).ToList();

            int col = 0;

            foreach (var rep in dataGridColumns)
            {
                // Visible entries get consecutive indexes in Index order before they are added, so
                // the JT grid has no gaps. Visibilities [true, false, true] give 0, unchanged and
                // 1. Hidden entries keep their old Index.
                if (rep.IsVisible)
                {
                    rep.Index = col;
                    col++;
                }

                try
                {
                    if (rep == null)
                    {
                        ExceptionLog.Log("RenderDataGridColumns - rep is null");
                        continue;
                    }

                    if (addHideUnhideContextMenu == false || rep.IsVisible)
                    {
                        // Since Index was just renumbered, each visible column lands at the
                        // position equal to the number of visible columns before it.
                        AddColumnToDataGrid(dataGrid, rep);
                        shownColumnCount++;

                        if (maxVisibleColumnCount != 0 && shownColumnCount >= maxVisibleColumnCount)
                        {
                            break;
                        }
                    }
                }
                catch (Exception exc)
                {
                    ExceptionLog.Log(exc);
                }
            }

            if (addHideUnhideContextMenu)
            {
                // The menu is built from the renumbered list, so re-checking an item later works
                // with the compacted indexes.
                AddHideUnhideColumsContextMenu(dataGrid, dataGridColumns, maxVisibleColumnCount);
            }

            // Remove the handler, ensuring it is only added once per DataGrid
            (dataGrid.View as GridView).Columns.CollectionChanged -= GridViewColumns_CollectionChanged;
            (dataGrid.View as GridView).Columns.CollectionChanged += GridViewColumns_CollectionChanged;
        }

        /// <summary>
        /// Saves all changes in the ui settings (datagrid column positioning, width, etc)
        /// </summary>
        public static void SaveDataGridColumnUiSettings()
        {
            int shownDataGrids = 0;
            // The lock serialises save passes across threads. CleanupOldData runs first, so grids
            // of closed windows are gone before their columns are read.
            lock (locked)
            {
                CleanupOldData();

                foreach (var kvp in _columnsForDataGrid)
                {
                    var element = kvp.Key;
                    var columns = kvp.Value;

                    var dataGrid = element as DataGrid;
                    // A standard grid is read only on its own thread. DoWork runs this method on
                    // the application dispatcher, so grids owned by that dispatcher qualify.
                    if (dataGrid != null && dataGrid.Dispatcher.CheckAccess())
                    {
                        for (int i = 0; i < dataGrid.Columns.Count; i++)
                        {
                            GridColumnRepresentative sourceRepresentativeColumn = null;

                            if (dataGrid.Columns[i] != null)
                            {
                                // The representative attached by the Add* helpers is the main link
                                // from a grid column back to its description.
                                sourceRepresentativeColumn = (GridColumnRepresentative)dataGrid.Columns[i].GetValue(DataGridColumnTag.SourceRepresentativeColumn);
                            }

                            if (sourceRepresentativeColumn == null)
                            {
                                DataGridBoundColumn boundDC = dataGrid.Columns[i] as DataGridBoundColumn;

                                //Not sure if this is the best solution.
                                //Renderer resets the whole GridColumnRepresentative-list as a new list
                                //this is when this lookup is being done.
                                if (boundDC != null)
                                {
                                    // The fallback matches a bound column to the stored list by
                                    // its binding path, and the first representative with that
                                    // path wins. The cast expects the column's binding to be a
                                    // Binding.
                                    sourceRepresentativeColumn = columns.Where(c => c.Binding == ((Binding)boundDC.Binding).Path.Path).FirstOrDefault();
                                }
                            }

                            if (sourceRepresentativeColumn != null)
                            {
                                // Reorders are tracked per grid. Once any column of this grid has
                                // been dragged, the DisplayIndex of every column is copied into
                                // Index on each pass.
                                if (IndexIsModified(dataGrid, dataGrid.Columns[i]))
                                {
                                    sourceRepresentativeColumn.Index = dataGrid.Columns[i].DisplayIndex;
                                }
                                // A DisplayIndex of -1 together with a width of 20 or less is
                                // treated as a column that was never laid out, and no width is
                                // stored for it. Index was already handled above, so this test
                                // only gates the width.
                                if (ValuesAreDefaults(dataGrid.Columns[i].DisplayIndex, (float)dataGrid.Columns[i].Width.DisplayValue) == false)
                                {
                                    // Only a width change triggers a write. A stored 100 against a
                                    // displayed 120 stores 120 and pushes it to other grids; an
                                    // equal width stores nothing.
                                    if (GridColumnRepresentativeIsModified(sourceRepresentativeColumn, dataGrid.Columns[i].DisplayIndex, (float)dataGrid.Columns[i].Width.DisplayValue))
                                    {
                                        sourceRepresentativeColumn.Width = (float)dataGrid.Columns[i].Width.DisplayValue;
                                        UpdateColumnInOtherGrids(dataGrid, sourceRepresentativeColumn);
                                    }
                                }
                            }
                        }
                    }

                    JTDataGrid JTDataGrid = element as JTDataGrid;
                    if (JTDataGrid != null)
                    {
                        // The columns are copied into a list, and that snapshot supplies the
                        // column read at each position i.
                        var jtDataGridColumns = JTDataGrid.Columns.ToList();
                        for (int i = 0; i < JTDataGrid.Columns.Count; i++)
                        {
                            GridColumnRepresentative sourceRepresentativeColumn = (GridColumnRepresentative)jtDataGridColumns[i].GetValue(DataGridColumnTag.SourceRepresentativeColumn);
                            if (sourceRepresentativeColumn != null)
                            {
                                if (IndexIsModified(JTDataGrid, jtDataGridColumns[i]))
                                {
                                    // GridViewColumn has no DisplayIndex. A move reorders the
                                    // collection itself, so the position i becomes the stored
                                    // Index.
                                    sourceRepresentativeColumn.Index = i;
                                }
                                // The position is never -1 here, so the defaults test doesn't skip
                                // JT columns, and each width reaches the comparison below.
                                if (ValuesAreDefaults(i, (float)jtDataGridColumns[i].Width) == false)
                                {
                                    if (GridColumnRepresentativeIsModified(sourceRepresentativeColumn, i, (float)JTDataGrid.Columns[i].Width))
                                    {
                                        // GridViewColumn.Width is a double that stays NaN while
                                        // the column sizes to its content. NaN never equals the
                                        // stored width, so such a column is written on each pass,
                                        // and UpdateColumnInOtherGrids then skips the NaN value.
                                        sourceRepresentativeColumn.Width = (float)jtDataGridColumns[i].Width;
                                        UpdateColumnInOtherGrids(JTDataGrid, sourceRepresentativeColumn);
                                    }
                                }
                            }
                        }
                    }

                    shownDataGrids++;
                }
            }
        }

        /// <summary>
        /// Returns whether the datagrid column has been moved (by dragging it)
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumn"></param>
        /// <returns></returns>
        private static bool IndexIsModified(DataGrid dataGrid, DataGridColumn dataGridColumn)
        {
            // The column argument is not consulted; the answer depends on whether the grid has an
            // entry in _reorderedDataGridColumnsForDataGrid. DataGrid_ColumnReordered and
            // MenuItem_Checked create such entries, and CleanupOldData removes them.
            bool result = false;

            if (_reorderedDataGridColumnsForDataGrid != null && _reorderedDataGridColumnsForDataGrid.ContainsKey(dataGrid)) result = true;
            return result;
        }

        /// <summary>
        /// Returns whether the JT datagrid column has been moved (by dragging it)
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumn"></param>
        /// <returns></returns>
        private static bool IndexIsModified(JTDataGrid dataGrid, GridViewColumn dataGridColumn)
        {
            bool result = false;

            // Same per-grid test against the JT reorder dictionary, whose entries come from
            // GridViewColumns_CollectionChanged and MenuItem_Checked.
            if (_reorderedDataGridColumnsForJTDataGrid != null && _reorderedDataGridColumnsForJTDataGrid.ContainsKey(dataGrid))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns whether the initial values were not modified.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="width"></param>
        private static bool ValuesAreDefaults(int index, float width)
        {
            bool result = false;

            // Both conditions must hold: DisplayIndex -1 and a width of at most 20, the same 20
            // cut-off the Add* helpers use before applying a width. Index -1 with width 150 is not
            // treated as default.
            if (index == -1 && width <= 20) result = true;

            return result;
        }

        /// <summary>
        /// Returns whether the corresponding GridColumnRepresentative is modified
        /// (apart from index).
        /// </summary>
        /// <param name="source"></param>
        /// <param name="index"></param>
        /// <param name="width"></param>
        private static bool GridColumnRepresentativeIsModified(GridColumnRepresentative source, int index, float width)
        {
            bool result = false;

            // The decision rests on width alone, compared with exact float equality, so a stored
            // 100 against a displayed 99.5 counts as modified.
            if (source.Width != width) result = true;

            return result;
        }

        /// <summary>
        /// Update the column in the other grids, where the column is also located
        /// </summary>
        /// <param name="element"></param>
        /// <param name="columnRepresentative"></param>
        private static void UpdateColumnInOtherGrids(FrameworkElement element, GridColumnRepresentative columnRepresentative)
        {
            // get all datagrid's that contain this representative column in their column-list
            foreach (var kvp in _columnsForDataGrid.Where(kvp => kvp.Key != element && kvp.Value.Contains(columnRepresentative)))
            {
                // Only standard DataGrids are updated; a JTDataGrid sharing the representative is
                // passed over. Grids share a representative when the same entry, as judged by the
                // list's Contains, appears in their registered lists.
                var dataGrid = kvp.Key as DataGrid;
                if (dataGrid != null)
                {
                    // The target column is found by the Hashcode of its attached representative,
                    // searching bound columns only. Columns built as DataGridTemplateColumn, such
                    // as the checkbox column, keep their own width.
                    var dataGridColumn = dataGrid.Columns.FirstOrDefault(c => c is DataGridBoundColumn && (c.GetValue(DataGridColumnTag.SourceRepresentativeColumn) as GridColumnRepresentative)?.Hashcode == columnRepresentative.Hashcode);
                    if (dataGridColumn != null)
                    {
                        // NaN, the auto width of a GridViewColumn, is never copied. Other values
                        // convert implicitly to a pixel DataGridLength.
                        if(float.IsNaN(columnRepresentative.Width) == false)
                        {                          
                        dataGridColumn.Width = columnRepresentative.Width;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filter out available choices for the user interface
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void FilterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                var tb = sender as TextBox;
                // The sender's parent chain is TextBox, then MenuItem, then ContextMenu, as built
                // by AddFilterTextBox. The filter row itself is skipped below because its header
                // is a TextBox.
                var cm = (tb.Parent as MenuItem).Parent as ContextMenu;
                foreach (MenuItem item in cm.Items)
                {
                    if (item.Header is TextBox == false && item.Header != null)
                    {

                        // This is a case-insensitive substring test. An empty filter matches every
                        // header, so clearing the box shows all items again.
                        if (item.Header.ToString().Contains(tb.Text, StringComparison.OrdinalIgnoreCase))
                        {
                            item.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                        // The sub-items of a folder are filtered on their own, independent of
                        // whether the folder's own name matched.
                        foreach (MenuItem subItem in item.Items)
                        {
                            if (subItem.Header.ToString().Contains(tb.Text, StringComparison.OrdinalIgnoreCase))
                            {
                                subItem.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                subItem.Visibility = Visibility.Collapsed;
                            }
                        }

                        // A folder is forced visible when any of its children matched, even if its
                        // own name didn't. Filtering "date" on a folder "Customer" that holds "Due
                        // date" keeps the folder and shows only that child.
                        foreach (MenuItem subItem in item.Items)
                        {
                            if (subItem.Visibility == Visibility.Visible)
                            {
                                item.Visibility = Visibility.Visible;

                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Adds a hide-unhide-able context menue to the given dataGrid
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumns"></param>
        /// <param name="maxVisibleColumnCount"></param>
        private static void AddHideUnhideColumsContextMenu(DataGrid dataGrid, List<GridColumnRepresentative> dataGridColumns, int maxVisibleColumnCount)
        {
            // One menu is built per grid: a filter row, then folder submenus and plain entries.
            // Each entry carries its representative and a reference to this menu, so the click
            // handlers can find the grid.
            var contextMenu = new ContextMenu();

            AddFilterTextBox(contextMenu);

            int visibleColumns = 0;
            bool reachedMaxVisibleColumnCount = false;

            List<MenuItem> folderMenuItems = new List<MenuItem>();

            // Entries with a folder come first, because false sorts before true on IsNullOrEmpty;
            // then they are ordered by folder name, then by the label shown. Zip with no folder,
            // plus Name and City in folder Address, give Address with City and Name, then Zip.
            // Sorting by folder keeps each folder's entries together.
            var sortedList = (from grc in dataGridColumns orderby string.IsNullOrEmpty(grc.FolderTranslation), grc.FolderTranslation, !string.IsNullOrEmpty(grc.ContextMenuTranslation) ? grc.ContextMenuTranslation : grc.Translation select grc);
            foreach (var rep in sortedList)
            {
                MenuItem menuItem = new MenuItem();

                //Attach the representative column to it.
                menuItem.SetValue(DataGridColumnTag.SourceRepresentativeColumn, rep);

                // When ContextMenuTranslation is set, it replaces the column header text as the
                // menu label.
                menuItem.Header = rep.Translation;
                if (!string.IsNullOrEmpty(rep.ContextMenuTranslation))
                {
                    menuItem.Header = rep.ContextMenuTranslation;
                }

                // the others will be unchecked by default. this is for a case where a lot of columns are added to a grid in the code (thus maxVisibleColumnCount set to MAX)
                // but only a limited number of them shown by default, then the user adjusted the value in config file to lower that number
                // check marks in the menu are added based on the number
                if (reachedMaxVisibleColumnCount == false)
                {
                    // Before the limit is reached, the check mark mirrors IsVisible. After it,
                    // entries are forced unchecked and hidden, which also changes the
                    // representative for later renders and saves.
                    menuItem.IsChecked = rep.IsVisible;
                }
                else
                {
                    menuItem.IsChecked = false;
                    rep.IsVisible = false;
                }

                if (rep.IsVisible)
                {
                    visibleColumns++;
                }

                // The limit is counted in menu order, not Index order. With a limit of 2 and
                // visible entries A, B and C in menu order, A and B stay checked, and C is
                // unchecked and set invisible.
                if (maxVisibleColumnCount != 0 && maxVisibleColumnCount <= visibleColumns)
                {
                    reachedMaxVisibleColumnCount = true;
                }

                if (string.IsNullOrEmpty(rep.FolderTranslation))
                {
                    contextMenu.Items.Add(menuItem);
                }
                else
                {
                    // Check if exists
                    AddToFolder(contextMenu, folderMenuItems, rep.FolderTranslation, menuItem);
                }

                // StaysOpenOnClick keeps the menu open so several columns can be toggled in one
                // visit. Tag links the item back to this menu for GetDataGridForContextMenu.
                menuItem.StaysOpenOnClick = true;
                menuItem.Tag = contextMenu;
                menuItem.Click += MenuItem_Click;
            }

            // Dictionary.Add throws for a grid that is already present, which is why both render
            // paths unregister the grid first. The stored list is the render's deduplicated list,
            // so later IsVisible and Index changes land there.
            _menuForDataGrid.Add(dataGrid, contextMenu);
            _columnsForDataGrid.Add(dataGrid, dataGridColumns);
            _maxVisibleColumnsCountForDataGrid.Add(dataGrid, maxVisibleColumnCount);
            // Each registration adds one handler and RemoveHideUnhideContextMenuForDataGrid
            // removes one, so a render that unregisters first keeps exactly one handler attached.
            dataGrid.MouseRightButtonUp += DataGrid_MouseRightButtonUp;
        }

        /// <summary>
        /// Adds a hide-unhide-able context menue to the given dataGrid
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="dataGridColumns"></param>
        /// <param name="maxVisibleColumnCount"></param>
        private static void AddHideUnhideColumsContextMenu(JTDataGrid dataGrid, List<GridColumnRepresentative> dataGridColumns, int maxVisibleColumnCount)
        {
            // The construction matches the DataGrid overload: filter row, sorted entries, the
            // limit handling and folder grouping.
            var contextMenu = new ContextMenu();

            AddFilterTextBox(contextMenu);

            int visibleColumns = 0;
            bool reachedMaxVisibleColumnCount = false;

            List<MenuItem> folderMenuItems = new List<MenuItem>();

            var sortedList = (from grc in dataGridColumns orderby string.IsNullOrEmpty(grc.FolderTranslation), grc.FolderTranslation, !string.IsNullOrEmpty(grc.ContextMenuTranslation) ? grc.ContextMenuTranslation : grc.Translation select grc);
            foreach (var rep in sortedList)
            {
                MenuItem menuItem = new MenuItem();

                //Attach the representative column to it.
                menuItem.SetValue(DataGridColumnTag.SourceRepresentativeColumn, rep);

                menuItem.Header = rep.Translation;
                if (!string.IsNullOrEmpty(rep.ContextMenuTranslation))
                {
                    menuItem.Header = rep.ContextMenuTranslation;
                }

                // the others will be unchecked by default. this is for a case where a lot of columns are added to a grid in the code (thus maxVisibleColumnCount set to MAX)
                // but only a limited number of them shown by default, then the user adjusted the value in config file to lower that number
                // check marks in the menu are added based on the number
                if (reachedMaxVisibleColumnCount == false)
                {
                    menuItem.IsChecked = rep.IsVisible;
                }
                else
                {
                    menuItem.IsChecked = false;
                    rep.IsVisible = false;
                }

                if (rep.IsVisible)
                {
                    visibleColumns++;
                }

                if (maxVisibleColumnCount != 0 && maxVisibleColumnCount <= visibleColumns)
                {
                    reachedMaxVisibleColumnCount = true;
                }

                if (string.IsNullOrEmpty(rep.FolderTranslation))
                {
                    contextMenu.Items.Add(menuItem);
                }
                else
                {
                    // Check if exists
                    AddToFolder(contextMenu, folderMenuItems, rep.FolderTranslation, menuItem);
                }

                menuItem.StaysOpenOnClick = true;
                if (menuItem.Tag == null || (string)menuItem.Tag != "ContextMenuFolder")
                {
                    // The item gets this menu as Tag and the shared click handler, which together
                    // let MenuItem_Click reach the JT grid through GetDataGridForContextMenu.
                    menuItem.Tag = contextMenu;
                    menuItem.Click += MenuItem_Click;
                }
                else
                {
                    Console.WriteLine(menuItem.Tag.ToString() + menuItem.Header.ToString());
                }
            }

            // The entries are registered under the JTDataGrid. The shared dictionaries are keyed
            // by FrameworkElement, so both grid kinds live in the same maps.
            _menuForDataGrid.Add(dataGrid, contextMenu);
            _columnsForDataGrid.Add(dataGrid, dataGridColumns);
            _maxVisibleColumnsCountForDataGrid.Add(dataGrid, maxVisibleColumnCount);
            dataGrid.MouseRightButtonUp += DataGrid_MouseRightButtonUp;
        }

        /// <summary>
        /// Adds a filter textbox the context menu
        /// </summary>
        /// <param name="contextMenu"></param>
        private static void AddFilterTextBox(ContextMenu contextMenu)
        {
            // The filter row is added first, and ContextMenu_ContextMenuOpening reads Items[0] to
            // find it, so it has to stay the first item of the menu.
            var tb = new TextBox
            {
                Width = 250,
                Margin = new Thickness(2)
            };
            // Typing filters the sibling items live through FilterTextBox_TextChanged.
            tb.TextChanged += FilterTextBox_TextChanged;
            var mi = new MenuItem
            {
                Header = tb
            };
            var icon = new Image
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/search32.png")),
                Width = 16,
                Height = 16
            };
            mi.Icon = icon;
            contextMenu.Items.Add(mi);
            // The handler runs on each Opened event, so every showing of the menu starts with an
            // empty filter.
            contextMenu.Opened += ContextMenu_ContextMenuOpening;
        }
        /// <summary>
        /// Get the MenuItem from sender and gets its TextBox.
        /// 
        /// Note: We cannot make a direct frontend cast, as we have no way of naming the 
        /// textbox in the Markup extension for Binding.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ContextMenu_ContextMenuOpening(object sender, EventArgs e)
        {
            try
            {
                var contextMenu = sender as ContextMenu;
                // Items[0] is the filter row added by AddFilterTextBox. The null-conditional steps
                // make a menu without that row a no-op.
                var mi = contextMenu?.Items[0] as MenuItem;
                var tBox = mi?.Header as TextBox;

                tBox?.Focus();
                // Clearing the text raises TextChanged with an empty filter, which makes every
                // item visible again. Focusing first lets the user type straight away.
                tBox?.Clear();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Add a submenu in the context menu to hold this menu item
        /// </summary>
        /// <param name="contextMenu"></param>
        /// <param name="folderMenuItems"></param>
        /// <param name="folderTranslation"></param>
        /// <param name="itemToAdd"></param>
        private static void AddToFolder(ContextMenu contextMenu, List<MenuItem> folderMenuItems, string folderTranslation, MenuItem itemToAdd)
        {
            // A folder is found by its header text together with the ContextMenuFolder tag, in
            // this menu's own folder list, so two menus never share folder items. The first entry
            // for a folder creates it at the current end of the menu, and later entries join it.
            var menuItem = folderMenuItems.FirstOrDefault(mi => (string)mi.Header == folderTranslation && (string)mi.Tag == "ContextMenuFolder");
            if (menuItem == null)
            {
                menuItem = new MenuItem();
                menuItem.Tag = "ContextMenuFolder";
                menuItem.Header = folderTranslation;
                contextMenu.Items.Add(menuItem);
                folderMenuItems.Add(menuItem);
            }

            menuItem.Items.Add(itemToAdd);
        }
        private static void AddToFolder(ContextMenu contextMenu, List<MenuItem> folderMenuItems, string folderTranslation, MenuItem itemToAdd, List<GridColumnRepresentative> dataGridColumns)
        {
            var menuItem = folderMenuItems.FirstOrDefault(mi => (string)mi.Header == folderTranslation && (string)mi.Tag == "ContextMenuFolder");
            if (menuItem == null)
            {
                // folder title can be used as a header to another column, and both of them have separate submenus in the menu, it conflicts with another submenu header with the same title
                if (dataGridColumns.Where(gc => gc.ContextMenuTranslation == folderTranslation).Any())
                {
                    Console.WriteLine(dataGridColumns.Where(gc => gc.ContextMenuTranslation == folderTranslation).FirstOrDefault());
                    var someItem = new MenuItem();
                    someItem.Tag = "ContextMenuFolder";
                    someItem.Header = folderTranslation;
                    folderMenuItems.Add(someItem);
                    var headerInColumns = dataGridColumns.Where(gc => gc.ContextMenuTranslation == folderTranslation).FirstOrDefault();
                    someItem.Items.Add(itemToAdd);
                    AddToFolder(contextMenu, folderMenuItems, folderTranslation, someItem, dataGridColumns);
                }
                else
                {
                    menuItem = new MenuItem();
                    menuItem.Tag = "ContextMenuFolder";
                    menuItem.Header = folderTranslation;
                    contextMenu.Items.Add(menuItem);
                    folderMenuItems.Add(menuItem);
                    menuItem.Items.Add(itemToAdd);
                }
            }
            else
            {
                menuItem.Items.Add(itemToAdd);
            }

        }
        /// <summary>
        /// Removes the hide-unhide-able context menu for a dataGrid from the relevant dictionaries
        /// </summary>
        /// <param name="datagrid"></param>
        private static void RemoveHideUnhideContextMenuForDataGrid(FrameworkElement datagrid)
        {
            // Each step accepts a grid that was never registered: removing an absent handler or an
            // absent key does nothing.
            datagrid.MouseRightButtonUp -= DataGrid_MouseRightButtonUp;
            _menuForDataGrid.Remove(datagrid);
            _columnsForDataGrid.Remove(datagrid);
            _maxVisibleColumnsCountForDataGrid.Remove(datagrid);
        }

        /// <summary>
        /// An event handler to popup the hide-unhide-able context menu for a given dataGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // iterate the visual tree to get parent items
                DependencyObject originalSource = (DependencyObject)e.OriginalSource;
                // The walk goes up from the clicked element to the nearest column header of either
                // grid kind. A click on a cell or row finds no header and reaches null at the
                // root, so no menu is attached.
                while ((originalSource != null) && !(originalSource is System.Windows.Controls.Primitives.DataGridColumnHeader)
                    && !(originalSource is GridViewColumnHeader))
                {
                    originalSource = VisualTreeHelper.GetParent(originalSource);
                }

                // when the click happens on the column header
                if (originalSource != null)
                {
                    // for classic datagrid
                    if (originalSource is System.Windows.Controls.Primitives.DataGridColumnHeader columnHeader1)
                    {
                        DataGrid datagrid = (DataGrid)sender;
                        // The header gets the grid's shared menu during the button-up, before WPF
                        // opens a context menu for this click, so the same right-click shows it. A
                        // grid missing from _menuForDataGrid throws here, and the exception is
                        // logged.
                        columnHeader1.ContextMenu = _menuForDataGrid[datagrid];
                        return;
                    }
                    // for JT datagrid
                    if (originalSource is GridViewColumnHeader columnHeader2)
                    {
                        // A GridViewColumnHeader means the handler was attached to a JTDataGrid,
                        // so the sender is cast to that type.
                        JTDataGrid JTDataGrid = (JTDataGrid)sender;
                        columnHeader2.ContextMenu = _menuForDataGrid[JTDataGrid];
                        return;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// An event handler to popup the hide-unhide-able context menu for a given dataGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var myMenuItem = (MenuItem)sender;

                // The items are not set checkable, so WPF doesn't toggle them. The handler flips
                // IsChecked itself and then calls the matching add or remove routine, which may
                // flip it back when a rule blocks the change.
                if (((MenuItem) sender).IsChecked)
                {
                    ((MenuItem) sender).IsChecked = false;
                    MenuItem_Unchecked(sender, e);
                }
                else
                {
                    ((MenuItem) sender).IsChecked = true;
                    MenuItem_Checked(sender, e);
                }

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Gets the DataGrid for the specified ContextMenu.
        /// As Contextmenu is only for the DataGrid, we can multiplex the ContextMenu - this allows
        /// us the flexibility of handling multiple datagrids.
        /// </summary>
        /// <param name="contextMenu"></param>
        /// <returns></returns>
        private static FrameworkElement GetDataGridForContextMenu(ContextMenu contextMenu)
        {
            FrameworkElement result = null;
            // This is a reverse lookup by value in _menuForDataGrid. It returns null when the menu
            // is no longer registered, for example after a re-render or a cleanup. The callers'
            // dictionary indexers then throw on the null key, and MenuItem_Click logs the
            // exception.
            foreach (var keyValuePair in _menuForDataGrid)
            {
                if (keyValuePair.Value.Equals(contextMenu))
                {
                    result = keyValuePair.Key;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Event handler for Checking a context menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void MenuItem_Checked(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem)sender;

            var dg = GetDataGridForContextMenu((ContextMenu)mi.Tag);
            // The grid's registered list is read here. The sorted copy made on the next line is
            // used only for lookups and leaves the stored order alone.
            var columns = _columnsForDataGrid[dg];

            columns = (from dgc in columns orderby dgc.Index select dgc).ToList();
            int maxVisibleColumnCount = _maxVisibleColumnsCountForDataGrid[dg];
            int visibleColumnCount = GetVisibleColumnsRepCount(columns);

            // Zero means unlimited. With a limit of 5 and five visible entries, the add is refused
            // and the check mark is turned back off below.
            if (maxVisibleColumnCount == 0 || maxVisibleColumnCount > visibleColumnCount)
            {
                var columnRepresentative = (GridColumnRepresentative)mi.GetValue(DataGridColumnTag.SourceRepresentativeColumn);

                // int.MaxValue lies past any column count, so the Add* helpers append the column
                // when no position is found.
                int index = int.MaxValue;

                // e.Source is the clicked item, and its header is matched against Translation. An
                // item labelled by ContextMenuTranslation finds no match, and its column is
                // appended.
                var text = (e.Source as MenuItem)?.Header as string;
                if (string.IsNullOrEmpty(text) == false)
                {
                    var column = columns.FirstOrDefault(c => c.Translation == text);
                    if (column != null)
                    {
                        // The column is placed one past the matching entry's stored Index. With
                        // Index 3 on a grid of 6 columns it is inserted at 4. On a grid of 4
                        // columns, 4 is not below Count, so it is appended.
                        index = column.Index + 1;

                        var dataGrid = dg as DataGrid;
                        // Marking the grid as reordered makes the next save pass copy every
                        // DisplayIndex into Index, so the position chosen here is written back.
                        if (dataGrid != null && !_reorderedDataGridColumnsForDataGrid.ContainsKey(dataGrid))
                        {
                            _reorderedDataGridColumnsForDataGrid.Add(dataGrid, new List<DataGridColumn>());
                        }

                        var JTDataGrid = dg as JTDataGrid;
                        if (JTDataGrid != null && !_reorderedDataGridColumnsForJTDataGrid.ContainsKey(JTDataGrid))
                        {
                            _reorderedDataGridColumnsForJTDataGrid.Add(JTDataGrid, new List<GridViewColumn>());
                        }
                    }
                }

                if (columnRepresentative != null)
                {
                    // IsVisible and Index are changed on the registered representative itself, the
                    // same instance that the save pass and the menu read.
                    columnRepresentative.IsVisible = true;
                    columnRepresentative.Index = index;

                    if (dg is DataGrid)
                    {
                        // Both AddColumnToDataGrid overloads apply the IsBool rewrite again and
                        // dispatch on the representative's type.
                        AddColumnToDataGrid(dg as DataGrid, columnRepresentative);
                    }
                    if (dg is JTDataGrid)
                    {
                        AddColumnToDataGrid(dg as JTDataGrid, columnRepresentative);
                    }
                }
            }
            else
            {
                // The check set by MenuItem_Click is reverted, because the limit blocked the add.
                mi.IsChecked = false;
            }
        }

        /// <summary>
        /// Removing a datagrid column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void MenuItem_Unchecked(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem)sender;

            var dg = GetDataGridForContextMenu((ContextMenu)mi.Tag);

            var dataGrid = dg as DataGrid;
            var JTDataGrid = dg as JTDataGrid;

            if (dataGrid != null)
            {
                var columns = _columnsForDataGrid[dataGrid];
                // The last visible column can't be hidden: with one visible entry the check mark
                // is restored below and nothing is removed.
                if (GetVisibleColumnsRepCount(columns) > 1)
                {
                    var removeFrom = dataGrid;
                    for (int i = 0; i < removeFrom.Columns.Count; ++i)
                    {
                        var col = removeFrom.Columns[i];
                        var columnRepresentative = (GridColumnRepresentative)col.GetValue(DataGridColumnTag.SourceRepresentativeColumn);

                        var menuItemColumnRepresentative = (GridColumnRepresentative)mi.GetValue(DataGridColumnTag.SourceRepresentativeColumn);
                        // The first match is by the attached representative instance. This path
                        // hides the entry and returns at once.
                        if (menuItemColumnRepresentative != null && columnRepresentative == menuItemColumnRepresentative)
                        {
                            removeFrom.Columns.Remove(col);
                            menuItemColumnRepresentative.IsVisible = false;
                            return;
                        }
                        // The fallback matches by header text. The first entry whose Translation
                        // equals the menu label is then marked hidden. Both sides go through
                        // ToString, so a header that isn't a string matches only through its
                        // ToString output.
                        if (col.Header != null && col.Header.ToString() == mi.Header.ToString())
                        {
                            removeFrom.Columns.Remove(col);
                            foreach (var rep in columns)
                            {
                                if (rep.Translation == mi.Header.ToString())
                                {
                                    rep.IsVisible = false;
                                    break;
                                }
                            }

                            break;
                        }
                    }
                }
                else
                {
                    mi.IsChecked = true;
                }
            }

            if (JTDataGrid != null)
            {
                var columns = _columnsForDataGrid[JTDataGrid];
                // The JT branch applies the same last-visible rule and the same two matching steps
                // to the GridViewColumns.
                if (GetVisibleColumnsRepCount(columns) > 1)
                {
                    var removeFrom = JTDataGrid;
                    for (int i = 0; i < removeFrom.Columns.Count; ++i)
                    {
                        var col = removeFrom.Columns[i];
                        var columnRepresentative = (GridColumnRepresentative)col.GetValue(DataGridColumnTag.SourceRepresentativeColumn);

                        var menuItemColumnRepresentative = (GridColumnRepresentative)mi.GetValue(DataGridColumnTag.SourceRepresentativeColumn);
                        if (menuItemColumnRepresentative != null && columnRepresentative == menuItemColumnRepresentative)
                        {
                            removeFrom.Columns.Remove(col);
                            menuItemColumnRepresentative.IsVisible = false;
                            return;
                        }
                        if (col.Header != null && col.Header.ToString() == mi.Header.ToString())
                        {
                            removeFrom.Columns.Remove(col);
                            foreach (var rep in columns)
                            {
                                if (rep.Translation == mi.Header.ToString())
                                {
                                    rep.IsVisible = false;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    mi.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Returns the count of visible columns in a list of GridColumnRepresentatives
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        private static int GetVisibleColumnsRepCount(List<GridColumnRepresentative> columns)
        {
            int count = 0;
            foreach (var item in columns)
            {
                // This counts representatives marked visible, not the columns actually present in
                // the grid.
                if (item.IsVisible) count++;
            }
            return count;
        }

        /// <summary>
        /// Add any reordered columns to another dictionary so that we know about these changes later,
        /// when we save the UI settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            DataGrid dg = (DataGrid)sender;
            List<DataGridColumn> reorderedColumns = new List<DataGridColumn>();

            // The grid's existing list is reused, so repeated drags add to one list. A new list is
            // stored only when it has received a column.
            if (_reorderedDataGridColumnsForDataGrid.ContainsKey(dg))
            {
                reorderedColumns = _reorderedDataGridColumnsForDataGrid[dg];
            }

            // Only bound and template columns are recorded. Reordering any other column kind
            // leaves the grid unmarked unless it was marked before.
            if (e.Column is DataGridBoundColumn || e.Column is DataGridTemplateColumn)
            {
                if (!reorderedColumns.Contains(e.Column))
                    reorderedColumns.Add(e.Column);
            }

            if (reorderedColumns.Count > 0 && !_reorderedDataGridColumnsForDataGrid.ContainsKey(dg))
            {
                _reorderedDataGridColumnsForDataGrid.Add(dg, reorderedColumns);
            }
        }

        /// <summary>
        /// Add any reordered columns to another dictionary so that we know about these changes later,
        /// when we save the UI settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void GridViewColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only moves count; adds and removes caused by rendering or by menu toggles fall
            // through.
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // get the container (JT datagrid) for this column-events sender (GridViewColumnCollection) through the private InheritanceContext
                System.Reflection.PropertyInfo p = typeof(DependencyObject).GetProperty("InheritanceContext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // The sender is a GridViewColumnCollection, which exposes no owner. The nonpublic
                // InheritanceContext property is therefore read through reflection twice: from the
                // first column to its context, and from that context to the JTDataGrid.
                object context = p.GetValue((sender as GridViewColumnCollection).First());
                JTDataGrid jtDataGrid = p.GetValue(context) as JTDataGrid;

                // add all columns into the dictionary
                List<GridViewColumn> reorderedColumns = new List<GridViewColumn>();
                // Same accumulate-or-create pattern as DataGrid_ColumnReordered. For a Move,
                // e.OldItems holds the moved column.
                if (_reorderedDataGridColumnsForJTDataGrid.ContainsKey(jtDataGrid)) reorderedColumns = _reorderedDataGridColumnsForJTDataGrid[jtDataGrid];
                foreach (var column in e.OldItems.OfType<GridViewColumn>().ToList())
                {
                    if (!reorderedColumns.Contains(column)) reorderedColumns.Add(column);
                }
                if (reorderedColumns.Count > 0 && !_reorderedDataGridColumnsForJTDataGrid.ContainsKey(jtDataGrid))
                {
                    _reorderedDataGridColumnsForJTDataGrid.Add(jtDataGrid, reorderedColumns);
                }
            }
        }

        /// <summary>
        /// Handles SaveDataGridColumnUiSettings in the background, so we don't block the UI
        /// </summary>
        /// <param name="threadUtilities"></param>
        public static void HandleBackgroundSaving(ThreadUtilities threadUtilities)
        {
            // Each call starts a further thread. IsBackground lets the process exit without
            // waiting for it, and the ThreadUtilities instance passed in is how DoWork is told to
            // stop.
            Thread _backgroundThread = new Thread(DoWork);
            _backgroundThread.Name = "DataGridControls";
            _backgroundThread.IsBackground = true;
            _backgroundThread.Start(threadUtilities);
        }

        /// <summary>
        /// Handles SaveDataGridColumnUiSettings in the background, so we don't block the UI
        /// </summary>
        /// <param name="state"></param>
        private static void DoWork(object state)
        {
            ThreadUtilities threadUtil = (ThreadUtilities)state;

            // StopRunning is read once per pass, so a stop request takes effect only after the
            // current save and sleep finish, up to about a second later.
            while (!threadUtil.StopRunning)
            {
                try
                {
                    if (Application.Current != null && Application.Current.Dispatcher != null)
                    {
                        // Invoke runs the save synchronously on the UI thread, where the grids'
                        // CheckAccess succeeds, and blocks this thread until the save ends.
                        Application.Current.Dispatcher.Invoke(() => SaveDataGridColumnUiSettings());
                    }
                }
                catch (Exception exc)
                {
                    ExceptionLog.Log(exc);
                }
                finally
                {
                    // Sleeping in finally keeps the one-second pause even after a failed pass, so
                    // a repeating error is logged about once per second rather than in a tight
                    // loop.
                    Thread.Sleep(IDLE_TIMEOUT_MILLISECONDS);
                }
            }
        }

        /// <summary>
        /// Adds a text column
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        /// <param name="headline"></param>
        /// <param name="bindingPath"></param>
        /// <param name="index"></param>
        /// <param name="width"></param>
        /// <param name="format"></param>
        /// <param name="sortMemberPath"></param>
        public static void AddTextColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative, string headline, string bindingPath, int index, float width, string format = null, string sortMemberPath = null, string marginBindingPath = null)
        {
            // The DataGridTextColumn is built from explicit arguments. The representative supplies
            // only the tooltip and the attached back-link.
            DataGridTextColumn col = new DataGridTextColumn();
            col.Header = headline;

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                // DataGridColumn has no tooltip property of its own, so the tooltip goes through a
                // header style. This style takes precedence over the grid's ColumnHeaderStyle for
                // this column.
                var style = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                col.HeaderStyle = style;
            }

            // The attached representative is how the save pass, the width sharing and the menu
            // removal find this column's description.
            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (sortMemberPath != null)
                col.SortMemberPath = sortMemberPath;

            // Widths of 20 or less, including 0 from an unset value, leave the default width in
            // place.
            if (width > 20)           
                col.Width = width;


            Binding binding = new Binding(bindingPath);

            // StringFormat formats the displayed text; a format of N2, for example, shows 1234.5
            // with two decimals.
            if (!string.IsNullOrEmpty(format))            
                binding.StringFormat = format;

            col.Binding = binding;

            // Placement rule shared by the Add* helpers: a position outside the current columns
            // appends, and any other position inserts and shifts later columns right. With 3
            // columns, index 5 or -1 appends at 3, and index 1 inserts between the first and
            // second columns.
            if (index < 0 || index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(col);
                return;
            }


            if (index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(index, col);
            }
        }

        /// <summary>
        /// Adds a text column
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddTemplateColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            DataGridTemplateColumn col = new DataGridTemplateColumn();
            col.Header = gridColumnRepresentative.Translation;

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                col.HeaderStyle = style;
            }

            col.CanUserResize = true;
            col.CanUserReorder = true;
            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (!string.IsNullOrEmpty(gridColumnRepresentative.SortMemberPath))
            {
                col.SortMemberPath = gridColumnRepresentative.SortMemberPath;
            }

            // FindResource searches from the grid upward and throws when TemplateName isn't found;
            // the render loop's catch then logs the error and skips the column. The resource is
            // used as the cell style, not as a cell template.
            col.CellStyle = dataGrid.FindResource(gridColumnRepresentative.TemplateName) as Style;

            // Only -1 counts as unset here. Any other negative index reaches Insert, which throws
            // an out-of-range exception.
            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(col);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, col);
            }
        }

        /// <summary>
        /// adds a text column
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddBoundTemplateColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            DataGridBoundTemplateColumn col = new DataGridBoundTemplateColumn();
            col.Header = gridColumnRepresentative.Translation;

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                col.HeaderStyle = style;
            }

            col.CanUserResize = true;
            col.CanUserReorder = true;
            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);
            col.Binding = new Binding(gridColumnRepresentative.Binding);

            // if no sort property was specified, it will assume that the SortMemberPath == Binding
            if (!string.IsNullOrEmpty(gridColumnRepresentative.SortMemberPath))
            {
                col.SortMemberPath = gridColumnRepresentative.SortMemberPath;
            }
            else
            {
                col.SortMemberPath = gridColumnRepresentative.Binding;
            }

            // The column receives only the resource name; this method doesn't look the resource
            // up.
            col.TemplateName = gridColumnRepresentative.TemplateName;

            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(col);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, col);
            }
        }

        /// <summary>
        /// Adds a checkbox column
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="headline"></param>
        /// <param name="bindingPath"></param>
        public static void AddCheckBoxColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative, string headline, string bindingPath, int index = -1)
        {
            DataGridTemplateColumn col = new DataGridTemplateColumn();
            col.Header = headline;

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                col.HeaderStyle = style;
            }

            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);
            // A template column has no binding the DataGrid can sort by, so the binding path is
            // set as the sort path to keep header sorting working.
            col.SortMemberPath = bindingPath;

            // create CellTemplate with CheckBox
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
            factory.Name = "CheckBox";
            // binding properties to CheckBox
            Binding binding = new Binding(bindingPath);
            // TwoWay with PropertyChanged writes a tick to the item immediately, without the cell
            // entering edit mode and committing.
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            factory.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);
            factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            factory.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);

            // When IsEnabledBinding is given, it ties the checkbox's enabled state to another
            // property of the item.
            if (gridColumnRepresentative != null && !string.IsNullOrEmpty(gridColumnRepresentative.IsEnabledBinding))
            {
                Binding isEnabled = new Binding(gridColumnRepresentative.IsEnabledBinding);
                isEnabled.Mode = BindingMode.TwoWay;
                isEnabled.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                factory.SetBinding(UIElement.IsEnabledProperty, isEnabled);
            }

            // The factory-built template creates a new CheckBox for each cell.
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = factory;
            col.CellTemplate = dataTemplate;

            if (index == -1 || index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(col);
                return;
            }

            if (index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(index, col);
            }
        }

        /// <summary>
        /// Adds a textbox column that supports inline changes of the property being bound
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddTextBoxColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            // DataGridFactory builds the column. This method adds only the attached
            // representative, the width rule and the placement.
            var column = DataGridFactory.CreateTextBoxColumn(gridColumnRepresentative.Translation,
                                                                   gridColumnRepresentative.Binding, null, null, null,
                                                                   gridColumnRepresentative.Converter, null, null, null, gridColumnRepresentative.UpdateSourceTrigger, true, "");

            column.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (gridColumnRepresentative.Width > 20)
                column.Width = gridColumnRepresentative.Width;

            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(column);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, column);
            }
        }

        /// <summary>
        /// Adds a template column that supports inline changes of a numeric TextBox
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddNumericTextBoxColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            // The limits are passed as decimal.MinValue and decimal.MaxValue, while
            // MinValueBinding and MaxValueBinding carry any bounds taken from the item.
            var column = DataGridFactory.CreateNumericTextBoxColumn(gridColumnRepresentative.Translation,
                                                                   gridColumnRepresentative.ToolTipTranslation,
                                                                   gridColumnRepresentative.Binding, null, null,
                                                                   gridColumnRepresentative.UpdateSourceTrigger, true,
                                                                   gridColumnRepresentative.IsEnabledBinding,
                                                                   decimal.MinValue, decimal.MaxValue, null,
                                                                   gridColumnRepresentative.DecimalsBinding, null, null,
                                                                   gridColumnRepresentative.MinValueBinding,
                                                                   gridColumnRepresentative.MaxValueBinding);

            column.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (gridColumnRepresentative.Width > 20)
                column.Width = gridColumnRepresentative.Width;

            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(column);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, column);
            }
        }

        /// <summary>
        /// Adds a template coumn that supports DatePickers in the datagrid
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddDatePickerColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            // The DatePicker column takes MinValueBinding and MaxValueBinding from the
            // representative, as the numeric column does.
            var column = DataGridFactory.CreateDatePickerColumn(gridColumnRepresentative.Translation,
                                                                   gridColumnRepresentative.Binding, null, null,
                                                                   gridColumnRepresentative.UpdateSourceTrigger, true,
                                                                   null, null, null,
                                                                   gridColumnRepresentative.MinValueBinding,
                                                                   gridColumnRepresentative.MaxValueBinding, null);
            
            column.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (gridColumnRepresentative.Width > 20)
                column.Width = gridColumnRepresentative.Width;

            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(column);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, column);
            }
        }

        /// <summary>
        /// Adds a combobox column that supports selection of a comboboxbinding
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddComboBoxColumn(DataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            // Binding is passed as the selected item path and ItemsBinding as the source of
            // choices, with TwoWay and PropertyChanged for the selection.
            DataGridTemplateColumn column = DataGridFactory.CreateSelectionChangedComboBoxColumn(gridColumnRepresentative.Translation,
                                                                                                null,
                                                                                                null,
                                                                                                 gridColumnRepresentative.ItemsBinding,
                                                                                                 gridColumnRepresentative.Binding, // selectedDataItemBinding
                                                                                                 null,
                                                                                                 BindingMode.TwoWay,
                                                                                                 UpdateSourceTrigger.PropertyChanged,
                                                                                                 null);
            column.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (gridColumnRepresentative.Width > 20)
                column.Width = gridColumnRepresentative.Width;

            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(column);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, column);
            }
        }

        /// <summary>
        /// Adds a text column
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        /// <param name="headline"></param>
        /// <param name="bindingPath"></param>
        /// <param name="index"></param>
        /// <param name="width"></param>
        /// <param name="format"></param>
        /// <param name="sortMemberPath"></param>
        public static void AddTextColumn(JTDataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative, string headline, string bindingPath, int index, float width, string format = null, string sortMemberPath = null)
        {
            GridViewColumn col = new GridViewColumn();

            // JT columns get a GridViewColumnHeader object as header, so the header can carry a
            // Click handler and sort state; GridView offers no sorting of its own.
            GridViewColumnHeader gridc = new GridViewColumnHeader();
            col.Header = gridc;

            // simple code to hook up column header click event (include Click event handler)
            gridc.Content = headline;
            // A click sorts through GridViewColumnHeader_Click, which reads the sort information
            // stored in Tag.
            gridc.Click += GridViewColumnHeader_Click;
            // added Tag info that is used in GridViewHeaderRowPresenter 
            gridc.Tag = new JTDataGridHeaderSortInformation(dataGrid.Columns, dataGrid.Items, sortMemberPath != null ? sortMemberPath : bindingPath);

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(GridViewColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                // The tooltip style goes on HeaderContainerStyle here, while the other JT helpers
                // set the header's Style directly.
                col.HeaderContainerStyle = style;
            }

            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (width > 20)
                col.Width = width;

            Binding binding = new Binding(bindingPath);

            if (!string.IsNullOrEmpty(format))
                binding.StringFormat = format;

            // DisplayMemberBinding makes the cell show the bound value as text and takes
            // precedence over any CellTemplate.
            col.DisplayMemberBinding = binding;

            // Any negative index appends here, unlike the helpers that test only for -1.
            if (index < 0 || index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(col);
                return;
            }


            if (index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(index, col);
            }
        }

        /// <summary>
        /// Adds a text column
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddTemplateColumn(JTDataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            GridViewColumn col = new GridViewColumn();

            GridViewColumnHeader gridc = new GridViewColumnHeader();
            col.Header = gridc;

            // simple code to hook up column header click event (include Click event handler)
            gridc.Content = gridColumnRepresentative.Translation;
            gridc.Click += GridViewColumnHeader_Click;
            // added Tag info that is used in GridViewHeaderRowPresenter 
            gridc.Tag = new JTDataGridHeaderSortInformation(dataGrid.Columns, dataGrid.Items, gridColumnRepresentative.SortMemberPath != null ? gridColumnRepresentative.SortMemberPath : gridColumnRepresentative.Binding);

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(GridViewColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                gridc.Style = style;
            }

            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            // TryFindResource returns null for a missing key instead of throwing. The next check
            // then returns without adding a column, so the representative stays without one.
            var something = dataGrid.TryFindResource(gridColumnRepresentative.TemplateName) as Style;

            if (something == null)
            {
                return;
            }

            // The style is placed on a ContentPresenter inside a new template built by
            // GenerateStyleTemplate.
            col.CellTemplate = GenerateStyleTemplate(something);

            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                // Appending writes the new position back: with 4 columns, Index becomes 4, which
                // keeps the representative in step with the grid.
                gridColumnRepresentative.Index = dataGrid.Columns.Count;
                dataGrid.Columns.Add(col);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, col);
            }
        }

        /// <summary>
        /// Adds a column whose cells show the bound value through a template resource
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddBoundTemplateColumn(JTDataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            GridViewColumn col = new GridViewColumn();

            GridViewColumnHeader gridc = new GridViewColumnHeader();
            col.Header = gridc;

            // simple code to hook up column header click event (include Click event handler)
            gridc.Content = gridColumnRepresentative.Translation;
            gridc.Click += GridViewColumnHeader_Click;
            // added Tag info that is used in GridViewHeaderRowPresenter 
            gridc.Tag = new JTDataGridHeaderSortInformation(dataGrid.Columns, dataGrid.Items, gridColumnRepresentative.SortMemberPath != null ? gridColumnRepresentative.SortMemberPath : gridColumnRepresentative.Binding);

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(GridViewColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                gridc.Style = style;
            }

            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);

            if (gridColumnRepresentative.Width > 20)
                col.Width = gridColumnRepresentative.Width;

            // The cast yields null for a missing key and throws for a resource that isn't a
            // DataTemplate.
            var something = (DataTemplate)dataGrid.TryFindResource(gridColumnRepresentative.TemplateName);
            var t = new DataTemplate();

            // The inner template is wrapped so it receives the bound property's value rather than
            // the whole row; see GenerateBoundTemplate.
            col.CellTemplate = GenerateBoundTemplate(gridColumnRepresentative.Binding, something);


            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                gridColumnRepresentative.Index = dataGrid.Columns.Count;
                dataGrid.Columns.Add(col);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, col);
            }
        }


        /// <summary>
        /// Adds a checkbox column
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="headline"></param>
        /// <param name="bindingPath"></param>
        public static void AddCheckBoxColumn(JTDataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative, string headline, string bindingPath, int index = -1)
        {
            GridViewColumn col = new GridViewColumn();

            GridViewColumnHeader gridc = new GridViewColumnHeader();
            col.Header = gridc;

            // simple code to hook up column header click event (include Click event handler)
            gridc.Content = gridColumnRepresentative?.Translation;
            gridc.Click += GridViewColumnHeader_Click;
            // added Tag info that is used in GridViewHeaderRowPresenter 
            gridc.Tag = new JTDataGridHeaderSortInformation(dataGrid.Columns, dataGrid.Items, gridColumnRepresentative?.SortMemberPath != null ? gridColumnRepresentative.SortMemberPath : bindingPath);

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(GridViewColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                gridc.Style = style;
            }

            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);
     
            // create CellTemplate with CheckBox
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
            factory.Name = "CheckBox";
            // binding properties to CheckBox
            Binding binding = new Binding(bindingPath);
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // The TwoWay, PropertyChanged binding writes the tick straight to the item, as in the
            // DataGrid checkbox helper.
            factory.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);
            factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            factory.SetValue(FrameworkElement.MinWidthProperty, 20.0);

            if (gridColumnRepresentative != null && !string.IsNullOrEmpty(gridColumnRepresentative.IsEnabledBinding))
            {
                Binding isEnabled = new Binding(gridColumnRepresentative.IsEnabledBinding);
                isEnabled.Mode = BindingMode.TwoWay;
                isEnabled.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                factory.SetBinding(UIElement.IsEnabledProperty, isEnabled);
            }

            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = factory;
            col.CellTemplate = dataTemplate;

            // This helper leaves the representative's Index as passed, unlike the JT template and
            // textbox helpers, which write back the appended position.
            if (index == -1 || index >= dataGrid.Columns.Count)
            {
                dataGrid.Columns.Add(col);
                return;
            }

            if (index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(index, col);
            }
        }

        /// <summary>
        /// Adds a textbox column that supports inline changes of the property being bound
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="gridColumnRepresentative"></param>
        public static void AddTextBoxColumn(JTDataGrid dataGrid, GridColumnRepresentative gridColumnRepresentative)
        {
            GridViewColumn col = new GridViewColumn();

            GridViewColumnHeader gridc = new GridViewColumnHeader();
            col.Header = gridc;

            // simple code to hook up column header click event (include Click event handler)
            gridc.Content = gridColumnRepresentative.Translation;
            gridc.Click += GridViewColumnHeader_Click;
            // added Tag info that is used in GridViewHeaderRowPresenter 
            gridc.Tag = new JTDataGridHeaderSortInformation(dataGrid.Columns, dataGrid.Items, gridColumnRepresentative.SortMemberPath != null ? gridColumnRepresentative.SortMemberPath : gridColumnRepresentative.Binding);

            if (gridColumnRepresentative != null && string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslation) == false)
            {
                var style = new Style(typeof(GridViewColumnHeader));
                style.Setters.Add(new Setter(ToolTipService.ToolTipProperty, gridColumnRepresentative.ToolTipTranslation));
                gridc.Style = style;
            }

            col.SetValue(DataGridColumnTag.SourceRepresentativeColumn, gridColumnRepresentative);
           
            // create CellTemplate with TextBox
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(System.Windows.Controls.TextBox));
            factory.Name = "TextBox";
            factory.SetValue(FrameworkElement.NameProperty, "TextBox");
            factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            factory.SetValue(FrameworkElement.MinWidthProperty, 50.0);
            Binding fontFamilyBinding = new Binding
            {
                Path = new PropertyPath(gridColumnRepresentative.Binding),
                Mode = BindingMode.TwoWay
            };
            factory.SetValue(System.Windows.Controls.TextBox.TextProperty, fontFamilyBinding);

            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = factory;

            col.CellTemplate = dataTemplate;

            if (gridColumnRepresentative.Width > 20)
                col.Width = gridColumnRepresentative.Width;


            if (gridColumnRepresentative.Index == -1 || gridColumnRepresentative.Index >= dataGrid.Columns.Count)
            {
                // The appended position is written back into Index, as in the JT template helpers.
                gridColumnRepresentative.Index = dataGrid.Columns.Count;
                dataGrid.Columns.Add(col);
                return;
            }

            if (gridColumnRepresentative.Index < dataGrid.Columns.Count)
            {
                dataGrid.Columns.Insert(gridColumnRepresentative.Index, col);
            }
        }

        /// <summary>
        /// Event handler for Sorting a grid that is of the JT datagrid
        /// There's also visual code in SortAdorner, XAML in GridViewHeaderRowPresenter
        /// Data comes from namespace JTDataGridHeaderSortInformation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = sender as GridViewColumnHeader;
            JTDataGridHeaderSortInformation info = header.Tag as JTDataGridHeaderSortInformation;
            AdornerLayer adorners = AdornerLayer.GetAdornerLayer(header);

            // The first click on a column only activates it with its stored direction; later
            // clicks flip that direction.
            if (info.IsActive)
            {
                info.Direction = info.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                info.IsActive = true;
            }

            // The old arrow adorner is removed before a new one for the current direction is
            // added, so each header shows a single arrow.
            if (info.SortAdorner != null)
            {
                adorners.Remove(info.SortAdorner);
            }
            info.SortAdorner = new SortAdorner(header, info.Direction);
            adorners.Add(info.SortAdorner);

            // Ctrl makes this column the last sort key: any previous description for it is removed
            // and re-added at the end. Sorted by Name, a Ctrl-click on Date gives Name then Date.
            // A Ctrl-click on Name again gives Date, then Name descending.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // FirstOrDefault yields an empty SortDescription when the column isn't sorted yet;
                // removing it finds nothing and changes nothing.
                var sd = info.TargetCollection.SortDescriptions.FirstOrDefault(i => i.PropertyName == info.SortMemberPath);
                info.TargetCollection.SortDescriptions.Remove(sd);
                info.TargetCollection.SortDescriptions.Add(new SortDescription(info.SortMemberPath, info.Direction));
            }
            else
            {
                // A plain click makes this column the only sort key and deactivates every other
                // header, removing their arrows.
                info.TargetCollection.SortDescriptions.Clear();

                foreach (GridViewColumn column in info.ColumnCollection)
                {
                    JTDataGridHeaderSortInformation columnInfo = (column.Header as GridViewColumnHeader).Tag as JTDataGridHeaderSortInformation;
                    if (columnInfo != null && (info != columnInfo))
                    {
                        columnInfo.IsActive = false;
                        if (columnInfo.SortAdorner != null)
                        {
                            adorners.Remove(columnInfo.SortAdorner);
                        }
                    }
                }

                info.TargetCollection.SortDescriptions.Add(new SortDescription(info.SortMemberPath, info.Direction));
            }

            // Refresh re-sorts the items with the new descriptions. The adorners were already
            // updated above.
            info.TargetCollection.Refresh();
            info.IsActive = true;
        }

        /// <summary>
        /// Dynamically generates a template at runtime for the dataGrid
        /// </summary>
        /// <param name="property">a binding path. Mainly used for boolean values</param>
        /// <param name="innerTemplate"></param>
        /// <returns></returns>
        public static DataTemplate GenerateBoundTemplate(string property, DataTemplate innerTemplate)
        {
            DataTemplate template = new DataTemplate();
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(System.Windows.Controls.ContentPresenter));

            // The ContentPresenter's content is the value at the property path on the row, so
            // innerTemplate renders that value as its DataContext instead of the row. With no
            // inner template, WPF's default presentation shows the value.
            factory.SetValue(System.Windows.Controls.ContentPresenter.ContentTemplateProperty, innerTemplate);
            factory.SetValue(System.Windows.Controls.ContentPresenter.ContentProperty, new Binding(property));

            template.VisualTree = factory;

            return template;
        }

        /// <summary>
        /// Creates a new data template whose content presenter uses the given style
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        public static DataTemplate GenerateStyleTemplate(Style style)
        {
            DataTemplate template = new DataTemplate();
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(System.Windows.Controls.ContentPresenter));

            // Only the style is set. The presenter's content and template come from the style's
            // setters, and its DataContext is the row item.
            factory.SetValue(FrameworkElement.StyleProperty, style);

            template.VisualTree = factory;

            return template;
        }

        /// <summary>
        /// All five dictionaries hold strong references to their grids. Grids leave the first three
        /// through RemoveHideUnhideContextMenuForDataGrid, which CleanupOldData calls for closed
        /// windows. CleanupOldData also removes those grids from the two reorder dictionaries.
        /// </summary>
        private static Dictionary<FrameworkElement, ContextMenu> _menuForDataGrid = new Dictionary<FrameworkElement, ContextMenu>();
        /// <summary>
        /// Keyed by grid, this holds the deduplicated list from the grid's latest render.
        /// MenuItem_Checked, MenuItem_Unchecked, the save pass and UpdateColumnInOtherGrids all
        /// read it.
        /// </summary>
        private static Dictionary<FrameworkElement, List<GridColumnRepresentative>> _columnsForDataGrid = new Dictionary<FrameworkElement, List<GridColumnRepresentative>>();
        /// <summary>
        /// Holds the render's maxVisibleColumnCount for each grid, where 0 means no limit.
        /// </summary>
        private static Dictionary<FrameworkElement, int> _maxVisibleColumnsCountForDataGrid = new Dictionary<FrameworkElement, int>();
        /// <summary>
        /// IndexIsModified reads only whether a key is present; the lists themselves gather the
        /// columns that were moved.
        /// </summary>
        private static Dictionary<DataGrid, List<DataGridColumn>> _reorderedDataGridColumnsForDataGrid = new Dictionary<DataGrid, List<DataGridColumn>>();
        private static Dictionary<JTDataGrid, List<GridViewColumn>> _reorderedDataGridColumnsForJTDataGrid = new Dictionary<JTDataGrid, List<GridViewColumn>>();

        /// <summary>
        /// Only SaveDataGridColumnUiSettings takes this lock.
        /// </summary>
        private static object locked = new object();
    }
}
