/*
 * Shows and manages the generic numbers of one number type in a data grid, with new, edit and
 * delete commands. Initialize must be called after construction: it stores the owner window, data
 * collection and type, wires the routed commands to the buttons, the Delete key and a context
 * menu, builds the grid columns, fills and translates the view, and creates the lock log object.
 * The New and Edit handlers open a GenericNumberHandler dialog and re-render the grid only when
 * the dialog reports Saved. Edit holds a lock on the object while its dialog is open, and Remove
 * marks the objects as deleted and passes them to StoringProcessor.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static IxriNo.Visuals.Controller.Auxiliaries;
using static IxriNo.Visuals.Controller.PopupControls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleBarcodeGenericNumberUserControl.xaml
    /// </summary>
    public partial class ArticleBarcodeGenericNumberUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Name-to-command map that the context menu reads to build its entries; each key is added
        /// once in HandleCommandBindings.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        private SynchronizingLogDataAccessObject _syncLogDao;
        private GenericNumberType _genericNumberType;

        #region ContextMenu
        ResourcesContextMenu _contextMenu;
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        // Mapping the ContextMenu Commands to a local CommandHandler
        private void HandleCommandBindings()
        {
            //New
            CommandBinding cbNew = new CommandBinding(CommandNew, NewExecuted);
            CommandBindings.Add(cbNew);
            _commandCollection.Add("CommandNew", CommandNew);
            ButtonNew.Command = CommandNew;

            //Edit
            CommandBinding cbEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(cbEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            ButtonEdit.Command = CommandEdit;

            //Remove
            CommandBinding cbRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(cbRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            ButtonDelete.Command = CommandRemove;

            // Lets the Delete key in the grid fire the same remove command, so it is gated by
            // CanDelete like the button.
            AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);

            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }

        // Activate the ContextMenu buttons
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }
        
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0;
        }

        //Executing the ContextMenu commands
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                GenericNumber selectedGenericNumber = new GenericNumber();
                selectedGenericNumber.OwnerGroup = GenericNumberOwnerGroup.Undefined;
                selectedGenericNumber.Type = _genericNumberType;

                // Flags describe an object that is in memory, not yet persisted and not yet
                // modified.
                selectedGenericNumber.IsLoaded = true;
                selectedGenericNumber.IsStored = false;
                selectedGenericNumber.HasChanged = false;

                selectedGenericNumber.Type = _genericNumberType;
                string generciNumberGroupName = _genericNumberType.DisplayNameTranslated;
                selectedGenericNumber.TranslationCode = _genericNumberType.TranslationKey;
                GenericNumberHandler genericNumberHandler = new GenericNumberHandler(_dataCollection, generciNumberGroupName, selectedGenericNumber) { ApplyButton = { IsEnabled = false }, Owner = _owner };
                genericNumberHandler.ShowDialog();

                // Re-Rendering the datagrid, if the new object was saved
                if (genericNumberHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            GenericNumber genericNumber = (GenericNumber)DataGrid.SelectedItem;
            // Tracks whether this call took the lock, so the finally block releases only a lock it
            // owns.
            bool lockForThisSession = false;
            try
            {
                //Test if an object is selected
                if (genericNumber != null)
                {
                    string genericNumberGroupName = genericNumber.Type?.DisplayNameTranslated;
                    GenericNumberHandler genericNumberHandler = new GenericNumberHandler(_dataCollection, genericNumberGroupName, genericNumber);
                    genericNumberHandler.Owner = _owner;

                    // If the object is already locked, the dialog opens read-only with a
                    // translated notice; otherwise this session locks it for as long as the dialog
                    // is open.
                    if (_syncLogDao.ObjectIsLocked(genericNumber))
                    {
                        genericNumberHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(genericNumber, null);
                        lockForThisSession = true;
                    }

                    genericNumberHandler.ShowDialog();

                    // Re-Rendering the datagrid, if the object was saved
                    if (genericNumberHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
            finally
            {
                // Runs even when the dialog or a re-render throws, so a lock taken here is not
                // left behind.
                if (lockForThisSession) { _syncLogDao.ReleaseObject(genericNumber); }
            }
        }

        void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    // Open the deletebox if one object is selected
                    MessageBoxResult dialogResult;
                    // One confirmation covers the whole selection, however many rows are selected.
                    dialogResult = DialogueDeleteObject(_owner, _dataCollection.Configuration, "GenericNumber");

                    // Delete the object
                    if (dialogResult == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            GenericNumber genericNumberToDelete = (GenericNumber)DataGrid.SelectedItems[i];
                            // Only objects still present in the collection are removed, flagged
                            // IsDeleted and handed to StoringProcessor, so an item that is already
                            // gone is skipped.
                            if (_dataCollection.GenericNumbers.Contains(genericNumberToDelete))
                            {
                                _dataCollection.GenericNumbers.Remove(genericNumberToDelete);
                                genericNumberToDelete.IsDeleted = true;
                                StoringProcessor.HandleStorable(genericNumberToDelete);
                            }
                        }

                        // Rebuilt once after all deletions rather than per item.
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        #endregion

        public ArticleBarcodeGenericNumberUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the fields must be set before the command bindings, which build the
        /// context menu from _dataCollection, and the columns must exist before the items are
        /// loaded.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, GenericNumberType genericNumberType)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _genericNumberType = genericNumberType;

            HandleCommandBindings();
            InitializeDatagrid();

            ReRenderDataGrid();
            TranslateControls();

            // Created last, so editing depends on Initialize having completed.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            ControlTranslator ct = ControlTranslator.Instance(_dataCollection);

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            ct.TranslateButton(ButtonNew, "ButtonNew");
            ct.TranslateButton(ButtonEdit, "ButtonEdit");
            ct.TranslateButton(ButtonDelete, "ButtonDelete");
        }

        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            // Columns come from the configuration's GenericNumberColumns list; clearing first
            // keeps a repeated call from duplicating them.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.GenericNumberColumns, true, 0);
        }

        /// <summary>
        /// Row selected before the last rebuild, kept so it can be selected again afterwards.
        /// </summary>
        object _selected = null;
        /// <summary>
        /// Does nothing until Initialize has supplied a data collection.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // Sort column and direction are read before the source is replaced and applied
                // again at the end, so the user's sorting survives a refresh.
                string currentSortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                System.ComponentModel.ListSortDirection currentSortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem;
                // Clearing the source first makes the grid rebuild from a newly evaluated filter
                // of GenericNumbers by this control's type.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = _dataCollection.GenericNumbers.Where(gn => gn.Type == _genericNumberType);

                // The previous row is selected again only if it is still in the filtered result; a
                // deleted row leaves no selection.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                DataGridFactory.SortDataGrid(DataGrid, currentSortColumn, currentSortDirection);
            }
        }

        /// <summary>
        /// A double-click opens the editor only when the pointer is over a data grid row, so
        /// double-clicking a header or empty space does nothing.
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
                        // Passes a null target, so the command is routed from the element with
                        // keyboard focus, which after a row click lies inside this control; this
                        // lets the binding here handle it, still gated by CanEdit.
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
    }
}
