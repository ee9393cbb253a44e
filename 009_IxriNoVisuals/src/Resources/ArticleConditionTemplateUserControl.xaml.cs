/*
 * Shows article condition templates in a WPF grid with a ribbon, a search box and a context menu,
 * and ties each user action to a routed command. Initialize must be called after construction: it
 * stores the owner window and data collection, wires the commands, builds columns and the initial
 * sort, translates labels and creates the lock log object used by editing. Commands are enabled by
 * selection count and user rights. They open dialogs or change the shared template collection and
 * its Storables queue, then call ReRenderDataGrid. That method reloads and filters the grid,
 * restores the selection and reapplies the sort.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Ribbon;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleConditionTemplateUserControl.xaml
    /// </summary>
    public partial class ArticleConditionTemplateUserControl : UserControl, IInactiveCommandHolder
    {
        #region properties

        /// <summary>
        /// Exposes the commands under the string keys added in HandleCommandBindings; callers must
        /// use those exact keys, which are not uniform ("Find" and "ResetFilter" sit next to
        /// "CommandNew").
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        //Routed Commands
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Each control instance owns its own command objects, so the bindings added to this
        /// control's CommandBindings answer only these instances.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
		public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
		public RoutedCommand CommandDuplicate = new RoutedCommand();
		public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        /// <summary>
        /// Owner window for every dialog opened from this control; set in Initialize.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Reads and writes object locks for editing; it is created only at the end of Initialize,
        /// so EditExecuted depends on Initialize having completed.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// While true, FilterDataGrid leaves the grid's ItemsSource as it is; ResetFilterExecuted
        /// sets it around clearing the search text.
        /// </summary>
        private bool _lockFilter = false;

        /// <summary>
        /// Required by IInactiveCommandHolder; it starts empty and nothing in this class adds to
        /// it.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the selection across a reload in ReRenderDataGrid so it can be put back
        /// afterwards.
        /// </summary>
        private object _selected = null;

        #endregion

        #region constructor

        /// <summary>
        /// Only loads the XAML; the handlers read _dataCollection, so the control needs Initialize
        /// before it can work with data.
        /// </summary>
        public ArticleConditionTemplateUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region initialize

        /// <summary>
        /// The order matters: command bindings build the context menu from the data collection, the
        /// grid needs its configured columns before data is assigned, and translation reaches
        /// ribbon buttons that already carry their commands.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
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

        private void TranslateControls()
        {
            // The ribbon is translated from a translation code, while the no-data label is looked
            // up directly by its key.
            ControlTranslator ct = ControlTranslator.Instance(_dataCollection);

            //Ribbon
            Ribbon.TranslateControls(_dataCollection, ct.TranslateCode("ArticleConditionTemplate"));

            //NoData
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        
        private void InitializeFilter()
        {
            // Filtering is triggered only by Return in the search box (see TextBoxSearch_KeyDown),
            // not on each keystroke.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>	
        /// Filters the DataGrid
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            // ItemsSource is set to null before the filtered result is assigned, so the grid drops
            // the previous source and builds its rows from the new list.
            if (!_lockFilter)
            {
                // clear itemssource
                DataGrid.ItemsSource = null;

                // reload content
                DataGrid.ItemsSource = ArticleConditionTemplateSqlFilter.Filter(
                _dataCollection, filterText);
            }
        }

        #endregion

        #region events

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Exceptions are logged and swallowed here, as in every handler of this control, so a
            // failing reload does not propagate into WPF input handling.
            try
            {
                if (_dataCollection != null)
                {
                    // Only Return starts a reload; other keys just edit the text.
                    if (e.Key == Key.Return)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // Assigns the full template collection first; FilterDataGrid below then replaces
                // ItemsSource with the filtered result unless _lockFilter is set.
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.ArticleConditionTemplates);

                // Sort column and direction are read before ItemsSource is replaced and reapplied
                // at the end, so a reload keeps the order the user chose.
                string sortPropertyName = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem; //Save selected item
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // The old selection is restored only if that object is still among the grid items;
                // a deleted or filtered-out template is not selected again.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected; //Set selected status
                }
                DataGridFactory.SortDataGrid(DataGrid, sortPropertyName, direction);

            }
        }

        private void InitializeDatagrid()
        {
            // Removes any existing columns before building them from the configuration, so calling
            // this again does not duplicate columns.
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleConditionTemplateColumns);

            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.ArticleConditionTemplates);
			
            // The initial sort is by the Name property, with SortDataGrid's default direction.
            DataGridFactory.SortDataGrid(
                DataGrid, 
                "Name");
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With a selection the label shows the translated "FormSelected" text, a space and
                // the count, e.g. three selected rows end in 3; with no selection the label is
                // emptied.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else ResetSelectedTextes();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SetSelectedTextes(int count)
        {
            TextBlockSelectedAmount.Text = string.Format(
                "{0} {1}",
                _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"),
                count);
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }


        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement originalSource = e.MouseDevice.DirectlyOver;
                // DirectlyOver is the element under the mouse; editing starts only when it lies
                // inside a DataGridRow, so double clicks on headers or empty space do nothing.
                if (originalSource != null && originalSource is FrameworkElement)
                {
                    if (((FrameworkElement)originalSource).FindAncestor<DataGridRow>() != null)
                    {
                        //Double click on datagrid-row
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion

        #region methods

        #region commandbindings

        /// <summary>
        /// Every command follows the same pattern: a CommandBinding on this control with Executed
        /// and optional CanExecute handlers, an entry in _commandCollection, usually a ribbon
        /// button and a key gesture; the CanExecute handlers decide whether the bound buttons are
        /// enabled.
        /// </summary>
        private void HandleCommandBindings()
        {
            //
            //Create
            //
            CommandBinding executedCommandBinding = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(executedCommandBinding);
            _commandCollection.Add("CommandNew", this.CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            //
            //Edit
            //
            CommandBinding editCommandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(editCommandBinding);
            _commandCollection.Add("CommandEdit", this.CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            //
            //Remove
            //
            CommandBinding removeCommandBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(removeCommandBinding);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is attached to the grid itself with no modifier, so it fires only
            // while focus is in the grid, unlike the other gestures, which are added on the whole
            // control.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", this.CommandRemove);

            //
            //Duplicate
            //
            CommandBinding duplicateCommandBinding = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(duplicateCommandBinding);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", this.CommandDuplicate);

            //
            //Find
            //
            CommandBinding findCommandBinding = new CommandBinding(CommandFind, FindExecuted);
            // Find has no CanExecute handler and no ribbon button; its gesture only moves focus to
            // the search box.
            this.CommandBindings.Add(findCommandBinding);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", this.CommandFind);

            //Reset-Filter
            CommandBinding resetfilterCommandBinding = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(resetfilterCommandBinding);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", this.CommandResetFilter);
                    
            //Contextmenu
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // The context menu is built from _commandCollection as filled at this point;
            // CommandSearch is added after it.
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            //Search
            CommandBinding searchCommandBinding = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(searchCommandBinding);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", this.CommandSearch);

            // Disabled Buttons
            CommandController.EnableVisibilityCommandHandling(this);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Create depends only on the CREATE right for article condition templates, not on the
            // selection.
            e.CanExecute =
               UserRightsController.ProoveUserRight(
               _dataCollection.Configuration,
               _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.ArticleConditionTemplate, "CREATE");
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
               UserRightsController.ProoveUserRight(
               _dataCollection.Configuration,
               _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.ArticleConditionTemplate, "EXPORT");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row plus the EDIT right; EditExecuted also checks
            // the edit button, so a double click with two rows selected does nothing.
            e.CanExecute =
                (DataGrid.SelectedItems.Count == 1) &&
                UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                 UserRightContainer.ArticleConditionTemplate, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating needs one selected row and the CREATE right, because it adds a new
            // template instead of changing one.
            e.CanExecute =
                (DataGrid.SelectedItems.Count == 1) &&
                UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ArticleConditionTemplate, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts any selection of one or more rows together with the DELETE right.
            e.CanExecute =
                  (DataGrid.SelectedItems.Count > 0) &&
                  UserRightsController.ProoveUserRight(
                  _dataCollection.Configuration,
                  _dataCollection.CurrentUser.CombinedRightsBitMask,
                  UserRightContainer.ArticleConditionTemplate, "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight( 
                                    _dataCollection.Configuration, 
                                    _dataCollection.CurrentUser.CombinedRightsBitMask, 
                                    UserRightContainer.ArticleConditionTemplate, 
                                    "READ");
        }

        #endregion

        #region routed command eventhandlers

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The button's enabled state follows CanCreate, so this check applies the same
                // rights test to gestures and context menu calls.
                if (Ribbon.NewButton.IsEnabled)
                {
                ArticleConditionTemplateHandler ach = new ArticleConditionTemplateHandler(_dataCollection);
                ach.Owner = _owner;
                ach.ShowDialog();

                    // The grid is reloaded only when the dialog reports a save; cancelling leaves
                    // it unchanged.
                    if (ach.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // Read outside the try block so that the finally block releases the same object that
            // was locked.
            ArticleConditionBase selectedArticleCondition = (ArticleConditionBase)DataGrid.SelectedItem;
            // Records whether this call took the lock, so the finally block releases only a lock
            // taken here and never one held by another user.
            bool lockedByMe = false;
            try
            {
                //Button disabled
                if (Ribbon.EditButton.IsEnabled && selectedArticleCondition != null)
                {
                    ArticleConditionTemplateHandler ach = new ArticleConditionTemplateHandler(_dataCollection, selectedArticleCondition);
                    ach.Owner = _owner;

                    //
                    // Check object locking
                    // 
                    if (_syncLogDao.ObjectIsLocked(selectedArticleCondition))
                    {
                        ach.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selectedArticleCondition, null);
                        lockedByMe = true;
                    }
                    ach.ShowDialog();

                    if (ach.Saved) ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs even if the dialog or the reload throws, so a lock taken above is released
                // once the edit ends.
                if (lockedByMe == true)
                {
                    _syncLogDao.ReleaseObject(selectedArticleCondition);
                }
            }
        }

		private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Deletion runs only while the delete button is enabled and something is selected,
                // and only after the user confirms with OK.
                if (Ribbon.DeleteButton.IsEnabled)

                    if (DataGrid.SelectedItem != null)
                    { 

                        if (Visuals.Controller.PopupControls.DialogueDeleteObject(
                        _owner,
                        _dataCollection.Configuration,
                        "ArticleConditionTemplate")
                        == MessageBoxResult.OK)
                        {
                            for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                            {
                                // Only templates still in the shared collection are handled: each
                                // gets a history entry, is removed from the collection, is marked
                                // IsDeleted and is queued in Storables.
                                if (_dataCollection.ArticleConditionTemplates.Contains(((ArticleConditionBase)DataGrid.SelectedItems[i])))
                                {
                                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ArticleConditionTemplate, (ArticleConditionBase)DataGrid.SelectedItems[i]);

                                    _dataCollection.ArticleConditionTemplates.Remove(((ArticleConditionBase)DataGrid.SelectedItems[i]));
                                    ((ArticleConditionBase)DataGrid.SelectedItems[i]).IsDeleted = true;
                                    _dataCollection.Storables.Enqueue(((ArticleConditionBase)DataGrid.SelectedItems[i]));
                                }
                            }
                            // A single reload after the loop refreshes the grid for all removed
                            // templates.
                            ReRenderDataGrid();
                        }
                    }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled)
                {
                    if (DataGrid.SelectedItem != null)
                    {
                        // The splash screen covers the copying; the finally block stops it on
                        // every path, including when nothing was selected.
                        SplashScreenFactory.ShowSplashScreen();
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                        ArticleConditionBase selected = DataGrid.SelectedItem as ArticleConditionBase;
                        // A new object receives the selected template's data through Clone; its
                        // flags are set before cloning, and afterwards creator and last modifier
                        // are set to the current user.
                        ArticleConditionBase copy = new ArticleConditionBase();

                        copy.IsLoaded = true;
                        copy.IsStored = false;
						copy.HasChanged = false;

                        selected.Clone(ref copy);

						copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                        // The copy is queued in Storables and added to the shared collection, and
                        // the history entry records both the original and the copy.
                        _dataCollection.Storables.Enqueue(copy);
                        _dataCollection.ArticleConditionTemplates.Add(copy);
                        
                        HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ArticleConditionTemplate, selected, copy);

                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves keyboard focus to the search box; filtering waits for Return or the
                // search button.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Reloads with the current search text, the same as pressing Return in the search
                // box.
                if (_dataCollection != null)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The text is cleared while _lockFilter is set, so any filtering run meanwhile
                    // leaves the grid alone; the explicit reload after the flag is reset filters
                    // with the empty text.
                    _lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    _lockFilter = false;
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion


        #region usercontrol eventhandlers

        /// <summary>
        /// Lets other views select a template in this grid; a changed selection raises
        /// SelectionChanged, which updates the count label.
        /// </summary>
        public void SelectArticleConditionTemplate(ArticleConditionBase ArticleConditionTemplate)
        {
            DataGrid.SelectedItem = ArticleConditionTemplate;
        }

        #endregion


        #endregion
    }
}
