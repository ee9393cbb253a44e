/*
 * Lists, creates, edits and removes the article references whose source is one summary. Initialize
 * must be called once, because a second call would add the command names to the dictionary again
 * and throw. It wires four routed commands to the buttons, to the Delete key and to a context
 * menu, builds the grid columns, fills the grid and creates the sync-log object used for edit
 * locks. Each command opens a dialog or changes the shared DataCollection, passes changed entries
 * to StoringProcessor and then calls ReRenderDataGrid. ReRenderDataGrid rebuilds the rows from the
 * collection's index and keeps the current selection where it can.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class ArticleReferenceUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        public ArticleSummary SourceArticleSummary { get; set; }
        /// <summary>
        /// Maps command names to their command objects. HandleCommandBindings fills it, and
        /// ResourcesContextMenu receives it together with the data collection.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get { return _commandCollection; } }
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandMultiNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the grid's selection across a rebuild in ReRenderDataGrid. It is restored only if
        /// the same object is in the new list.
        /// </summary>
        private object _selected;
        /// <summary>
        /// Created at the end of Initialize, so EditExecuted relies on Initialize having run. It is
        /// used to check, take and release the edit lock on an entry.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        public ArticleReferenceUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fields are assigned first because HandleCommandBindings passes _dataCollection to
        /// the context menu and the grid methods read its configuration.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            HandleCommandBindings();
            InitializeDatagrid();
            ReRenderDataGrid();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        /// <summary>
        /// Each command is bound to this control, registered in _commandCollection under its name
        /// and attached to its button. Remove also gets the Delete key on the grid. The context
        /// menu is built last, so it receives the fully filled dictionary.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding myCommandBinding = new CommandBinding(CommandNew, NewExecuted);
            this.CommandBindings.Add(myCommandBinding);
            _commandCollection.Add("CommandNew", CommandNew);
            ButtonNew.Command = CommandNew;

            CommandBinding myCommandBindingMulti = new CommandBinding(CommandMultiNew, MultiNewExecuted);
            this.CommandBindings.Add(myCommandBindingMulti);
            _commandCollection.Add("CommandMultiNew", CommandMultiNew);
            ButtonMultiNew.Command = CommandMultiNew;

            CommandBinding myCommandBindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(myCommandBindingEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            ButtonEdit.Command = CommandEdit;

            CommandBinding myCommandBindingRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(myCommandBindingRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            ButtonDelete.Command = CommandRemove;
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }

        /// <summary>
        /// Edit needs exactly one selected row, since EditExecuted opens a single entry.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Remove works on the whole selection, so any count above zero enables it.
        /// </summary>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Opens the reference dialog for a new entry under SourceArticleSummary. The grid is
        /// rebuilt only when the dialog reports that it saved. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleReferenceHandler _dialog = new ArticleReferenceHandler(_dataCollection, SourceArticleSummary);
                _dialog.Owner = _owner;
                _dialog.ShowDialog();
                if (_dialog.Saved)
                    ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets the user pick several articles at once and turns each pick into a new reference
        /// from SourceArticleSummary.
        /// </summary>
        private void MultiNewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<ArticleVariation> _searchCategories = new List<ArticleVariation>();
                 _searchCategories.Add(ArticleVariation.Regular);
                _searchCategories.Add(ArticleVariation.Container);
                var handler = new ArticleChooseHandler(_dataCollection, _searchCategories, ArticleType.GetPossibleContainerChildrenTypes(SourceArticleSummary.ArticleType), true, null, true);
                handler.Owner = _owner;
                handler.IsMultiselect = true;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    foreach(var selectedEntry in handler.CurrentArticleSummaries)
                    {
                        // Each chosen summary becomes a reference with amount 0, own weights and
                        // dimensions off, charged and loaded on, and IsStored false. For example,
                        // picking three articles adds three entries and makes three HandleStorable
                        // calls.
                        var entry = new ArticleReference();
                        entry.SourceArticleSummary = SourceArticleSummary;
                        entry.TargetArticleSummary = selectedEntry;
                        entry.DefaultAmount = 0;
                        entry.UseOwnWeights = false;
                        entry.UseOwnDimensions = false;
                        entry.IsCharged = true;
                        entry.IsLoaded = true;
                        entry.IsStored = false;
                        entry.HasChanged = false;
                        entry.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        _dataCollection.ArticleReferences.Add(entry);
                        entry.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                        StoringProcessor.HandleStorable(entry);
                    }

                    // The grid is rebuilt once after the loop rather than once per entry.
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the selected entry in the reference dialog, taking an edit lock first when the
        /// entry is not already locked.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            if (DataGrid.SelectedItem != null)
            {
                ArticleReference entry = (ArticleReference)DataGrid.SelectedItem;
                // Records whether this call took the lock, so the finally block releases only a
                // lock this call owns.
                bool isLocked = false;
                try
                {
                    var handler = new ArticleReferenceHandler(_dataCollection, entry);
                    handler.Owner = _owner;
                    // A locked entry still opens, but read-only with a translated notice, and no
                    // lock is taken.
                    if (_syncLogDao.ObjectIsLocked(entry))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    } 
                    else
                    {
                        _syncLogDao.LockObject(entry, null);
                        isLocked = true;
                    }
                    handler.ShowDialog();
                    if (handler.Saved)
                        ReRenderDataGrid();
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    // Runs even when the dialog throws, so a lock taken above is still released.
                    if (isLocked)
                    {
                        _syncLogDao.ReleaseObject(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation once, then marks every selected reference as deleted.
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.ArticleReference.DisplayName) == MessageBoxResult.OK)
                    {
                        // The grid's ItemsSource is a separate list made by ToList in
                        // ReRenderDataGrid. Removing entries from the collection therefore does
                        // not shift SelectedItems while this loop runs. Entries already missing
                        // from the collection are skipped.
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            var entry = (ArticleReference)DataGrid.SelectedItems[i];
                            if (_dataCollection.ArticleReferences.Contains(entry))
                            {
                                _dataCollection.ArticleReferences.Remove(entry);
                                entry.IsDeleted = true;
                                StoringProcessor.HandleStorable(entry);
                            }
                        }
                        // The grid is rebuilt once, after all deletions.
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Button captions and the empty-grid label are looked up by key in the configured
        /// translation collection.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            translator.TranslateButton(ButtonMultiNew, "ButtonMultiNew");
            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
        }

        public bool IsReadOnly
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets IsReadOnly and enables or disables all four buttons to match it.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
            ButtonMultiNew.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Existing columns are cleared first so repeated calls don't duplicate them. The new
        /// columns are built from the configured reference column list.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleReferenceColumns, true);
        }

        /// <summary>
        /// Rebuilds the rows from the collection's index of references whose source hashcode equals
        /// SourceArticleSummary's hashcode.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (this._dataCollection != null)
            {
                _selected = DataGrid.SelectedItem;
                if (this.SourceArticleSummary != null)
                {
                    // Rows are sorted by DisplayOrder, then by target name. For example, orders 1
                    // 'B', 0 'Z', 1 'A' give Z, A, B. A missing target sorts first within its
                    // order because null strings compare lowest.
                    var items = (_dataCollection.ArticleReferences.Index.GetIndexed(ar => ar.SourceArticleSummaryHashcode, this.SourceArticleSummary.Hashcode))
                        .OrderBy(r => r.DisplayOrder).ThenBy(r => r.TargetArticleSummary?.Name).ToList();
                    // Clearing ItemsSource detaches the old list before the new one is bound.
                    DataGrid.ItemsSource = null;
                    DataGrid.ItemsSource = items;
                }
                // The selection is restored by object identity. When SourceArticleSummary is null,
                // the grid keeps its old rows and this step still runs.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                    DataGrid.SelectedItem = _selected;
            }
        }

        /// <summary>
        /// Runs Edit only when the double-clicked element sits inside a DataGridRow, so clicks on
        /// headers or empty space do nothing. An event argument that is not a MouseEventArgs fails
        /// the cast, and the exception is logged.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var elementOver = ((MouseEventArgs)e).MouseDevice.DirectlyOver;
                if (elementOver != null && elementOver is System.Windows.FrameworkElement && ((System.Windows.FrameworkElement)elementOver).FindAncestor<DataGridRow>() != null)
                {
                    CommandEdit.Execute(null, this);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
