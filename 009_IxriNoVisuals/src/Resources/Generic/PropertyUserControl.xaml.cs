/*
 * A WPF control that lists the data collection's properties in a grid and runs the commands that
 * act on them: create, edit, delete, duplicate, property-value maintenance, search and filter
 * reset. Initialize must run after construction, because it stores the data collection, wires
 * every command to a rights check, a ribbon button, a key gesture and the context menu, and builds
 * and translates the grid. Edits hold a lock through the synchronizing log while the dialog is
 * open. Deletions and copies go through the data collection's Storables queue. Most changes end in
 * ReRenderDataGrid, which rebinds, refilters and restores the sort and selection.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.Visuals.Resources.Generic
{
    /// <summary>
    /// Interaction logic for PropertyUserControl.xaml
    /// </summary>
    public partial class PropertyUserControl : UserControl, IInactiveCommandHolder
    {
        #region Common
        #region Fields
        /// <summary>
        /// Window set as Owner on every dialog this control opens, both PropertyHandler forms and
        /// confirmation popups.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// Maps lookup names to the routed commands, filled by HandleCommandBindings and passed to
        /// ResourcesContextMenu. Dictionary.Add throws on a duplicate key, so HandleCommandBindings
        /// can run only once per instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Source of the property list, configuration, translations, current user rights and the
        /// Storables queue. It stays null until Initialize, and the handlers that check for null do
        /// nothing before then.
        /// </summary>
        private DataCollection _dataCollection;

        private ThreadUtilities _threadUtilities;

        /// <summary>
        /// Created at the end of Initialize; EditExecuted uses it to test, take and release the
        /// edit lock on a property.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Set only while ResetFilterExecuted clears the search text; while it is true,
        /// FilterDataGrid leaves ItemsSource untouched.
        /// </summary>
        private bool _lockFilter = false; // Flag to lock the filtering if we have to do a filter and do not want to get a loop

        /// <summary>
        /// Selection captured by ReRenderDataGrid before refiltering, and restored afterwards if
        /// the item is still shown.
        /// </summary>
        private object _selected;

        #endregion Fields

        #region ContextMenu Related

        /// <summary>
        /// These commands are bound in HandleCommandBindings, where each is tied to a ribbon
        /// button, a key gesture or both, and to the context menu through the command dictionary.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandAugmentProperties = new RoutedCommand();
        public RoutedCommand CommandCleanUpProperties = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        /// <summary>
        /// Built from the data collection and the command dictionary; the menu it returns becomes
        /// the grid's context menu.
        /// </summary>
        private ResourcesContextMenu _contextMenu;

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get
            {
                return _commandCollection;
            }
        }

        /// <summary>
        /// Starts empty and is exposed through IInactiveCommandHolder alongside the control's
        /// CommandBindings.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// Explicit interface member returning the control's own CommandBindings, so a caller that
        /// takes an IInactiveCommandHolder sees the bindings added in HandleCommandBindings.
        /// </summary>
        CommandBindingCollection IInactiveCommandHolder.CommandBindings
        {
            get
            {
                return this.CommandBindings;
            }
        }

        /// <summary>
        /// For each command: creates a binding with its Executed handler and rights check, assigns
        /// it to a ribbon button, registers a key gesture and adds it to the dictionary. It needs
        /// _dataCollection already set, because the context menu is built from it.
        /// CommandController receives the control only after all bindings are added.
        /// </summary>
        private void HandleCommandBindings()
        {
            #region CommandNew
            CommandBinding cbNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(cbNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);
            #endregion CommandNew

            #region CommandEdit
            CommandBinding cbEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(cbEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);
            #endregion CommandEdit

            #region CommandRemove
            CommandBinding cbRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(cbRemove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is attached to the grid rather than the whole control, and uses
            // no modifier. Input bindings fire only for their element, so plain Delete removes
            // rows while the grid has focus but not while the user types in the search box.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            #endregion CommandRemove

            #region CommandDuplicate
            CommandBinding cbDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(cbDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);
            #endregion CommandDuplicate

            #region CommandAugmentProperties
            // Augment and clean-up are gated by the ARTICLE EDIT right, not a PROPERTY right, and
            // do not depend on the selection.
            CommandBinding cbBalancePropertyValues = new CommandBinding(CommandAugmentProperties, AugmentPropertiesExecuted, CanEditArticle);
            CommandBindings.Add(cbBalancePropertyValues);
            Ribbon.AugmentPropertiesButton.Command = CommandAugmentProperties;
            _commandCollection.Add("CommandAugmentProperties", CommandAugmentProperties);
            #endregion CommandAugmentProperties

            #region CommandCleanUpProperties
            CommandBinding cbCleanUpPropertyValues = new CommandBinding(CommandCleanUpProperties, CleanUpPropertiesExecuted, CanEditArticle);
            CommandBindings.Add(cbCleanUpPropertyValues);
            Ribbon.CleanUpPropertiesButton.Command = CommandCleanUpProperties;
            _commandCollection.Add("CommandCleanUpProperties", CommandCleanUpProperties);
            #endregion CommandCleanUpProperties           

            #region CommandFind
            // Find, reset filter and search are bound without a CanExecute handler, so no rights
            // check or selection check applies to them.
            CommandBinding cbFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(cbFind);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);
            #endregion CommandFind

            #region CommandResetFilter
            CommandBinding cbResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(cbResetFilter);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);
            #endregion CommandResetFilter

            #region Context Menu
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
            #endregion Context Menu

            #region Search
            CommandBinding cbSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(cbSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);
            #endregion Search
            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Creating needs only the PROPERTY CREATE right; the selection plays no part.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "PROPERTY", "CREATE");
        }

        /// <summary>
        /// Editing needs exactly one selected row plus the PROPERTY EDIT right. With zero or
        /// several rows selected, the command is disabled whatever the user's rights.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            if (DataGrid.SelectedItems.Count == 1)
            {
                e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "PROPERTY", "EDIT");
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Duplicating needs exactly one selected row, but checks the CREATE right rather than
        /// EDIT, because it produces a new property.
        /// </summary>
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            if (DataGrid.SelectedItems.Count == 1)
            {
                e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "PROPERTY", "CREATE");
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Deleting accepts one or more selected rows, together with the PROPERTY DELETE right.
        /// </summary>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            if (DataGrid.SelectedItems.Count > 0)
            {
                e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "PROPERTY", "DELETE");
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "PROPERTY", "READ");
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                                "ARTICLE", "EDIT");
        }

        /// <summary>
        /// Opens a modal PropertyHandler with no property, which makes it a blank form. The grid is
        /// rebuilt only if the dialog reports Saved, and exceptions are logged, not rethrown.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                PropertyHandler form = new PropertyHandler(_dataCollection, null, null);
                form.Owner = _owner;
                form.ShowDialog();
                if (form.Saved)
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
        /// e defaults to null so the method can be called directly. With no selected row it does
        /// nothing.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            if (DataGrid.SelectedItem != null)
            {
                Property property = (Property)DataGrid.SelectedItem;
                bool lockForEdit = false;
                PropertyHandler form = null;
                try
                {
                    form = new PropertyHandler(_dataCollection, property);
                    form.Owner = _owner;
                    // If the property is already locked, the form opens read-only with a
                    // translated notice. Otherwise this call takes the lock and records that in
                    // lockForEdit.
                    if (_syncLogDao.ObjectIsLocked(property))
                    {
                        form.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(property, null);
                        lockForEdit = true;
                    }
                    form.ShowDialog();
                    if (form.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    // Only a lock taken by this call is released, so a lock held elsewhere stays
                    // in place. The finally block also releases it when the dialog throws.
                    if (lockForEdit)
                    {
                        _syncLogDao.ReleaseObject(property);
                    }
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    // Nothing is removed unless the user confirms with OK.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
                                                   OwnerType.Property.DisplayName) == MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        try
                        {
                            // ToList takes a snapshot, so the loop runs over a fixed list even if
                            // the grid's selection changes as properties leave the collection.
                            foreach (var property in DataGrid.SelectedItems.Cast<Property>().ToList())
                            {
                                // remove from collection 
                                _dataCollection.Properties.Remove(property);

                                // The property is not deleted here. It is flagged IsDeleted and
                                // queued in Storables, and whatever processes that queue stores
                                // the change.
                                property.IsDeleted = true;
                                _dataCollection.Storables.Enqueue(property);
                            }
                        }
                        finally
                        {
                            // Runs even if a removal throws, so the grid shows the properties
                            // already removed and the splash screen closes.
                            ReRenderDataGrid();
                            SplashScreenFactory.StopSplashScreen();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Besides the selection, the ribbon copy button's enabled state is checked again;
                // CanCopy drives that state.
                if (this.Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    Property property = (Property)DataGrid.SelectedItem;

                    // The copy starts as loaded, unstored and unchanged, and Clone then fills it
                    // from the source through the ref parameter.
                    Property copy = new Property(_dataCollection.Configuration, _dataCollection.Client);
                    copy.IsLoaded = true;
                    copy.IsStored = false;
                    copy.HasChanged = false;
                    property.Clone(ref copy);

                    // Order matters: enqueue, wait, then add locally. The copy reaches the local
                    // list, and so the grid, only after WaitForQueue returns.
                    _dataCollection.Storables.Enqueue(copy);

                    // wait till the change is accepted by the server and the id is set
                    _dataCollection.WaitForQueue(copy);

                    // add to local list, so it can be viewed directly without refresh from server
                    _dataCollection.Properties.Add(copy);

                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The splash screen is stopped in finally, whether the copy succeeded, threw, or
                // was skipped.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// After an OK confirmation, this runs PropertyValue.AugmentPropertyValues over the whole
        /// data collection. The grid is not re-rendered here.
        /// </summary>
        private void AugmentPropertiesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                                                _dataCollection.Configuration.TranslationCollection.
                                                GetTranslation("QuestionAugmentProperties"),
                                                _dataCollection.Configuration.TranslationCollection.
                                                GetTranslation("QuestionAugmentPropertiesHeadline")) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    PropertyValue.AugmentPropertyValues(_dataCollection);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Same pattern as AugmentPropertiesExecuted, running CleanUpPropertyValues after an OK
        /// confirmation.
        /// </summary>
        private void CleanUpPropertiesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                                                _dataCollection.Configuration.TranslationCollection.
                                                GetTranslation("QuestionCleanUpProperties"),
                                                _dataCollection.Configuration.TranslationCollection.
                                                GetTranslation("QuestionCleanUpPropertiesHeadline")) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    PropertyValue.CleanUpPropertyValues(_dataCollection);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        //------------ Find in form

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Moves keyboard focus to the ribbon's search box, where Return triggers
                // filtering.
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Rebuilding the grid applies the search box's current text as the filter.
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
                // The flag covers only the clearing of the text and the focus change.
                _lockFilter = true;
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
                // The flag is cleared first, so this re-render filters with empty text and shows
                // the full list again.
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion ContextMenu Related
        #endregion Common

        /// <summary>
        /// Builds only the XAML part; Initialize must follow before any command, filter or grid
        /// method is used.
        /// </summary>
        public PropertyUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the fields are set first because HandleCommandBindings and
        /// InitializeDatagrid read _dataCollection. The synchronizing log object is created last.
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
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            // Ribbon texts are translated using the translated "Property" code. The empty-grid
            // label gets its own translation.
            this.Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("Property"));

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #region Filtering DataGrid

        private void InitializeFilter()
        {
            // Filtering reacts only to the Return key in the search box, not to each keystroke.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Filters by the search box's current text through PropertySqlFilter. ItemsSource is
        /// cleared first, so the grid drops the previous list before the filtered result is bound.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = PropertySqlFilter.Filter(_dataCollection, Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text,
                    null, null);
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys other than Return are ignored, and so is Return before Initialize.
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Filtering DataGrid

        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // Binds the full property list first; FilterDataGrid then replaces ItemsSource
                // with the filtered result.
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Properties);

                // save sort
                var sort = DataGridFactory.GetDataGridSortColumn(DataGrid);
                // Sort column and direction are read before the filter swaps ItemsSource, because
                // a new source loses its sort; both are reapplied at the end.
                var sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                // save selection
                _selected = DataGrid.SelectedItem;


                // apply filter to datagrid
                FilterDataGrid(this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // reassign selection
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    // The selection is restored only if the same object is among the filtered
                    // items. For example, if a new search text hides the selected property, the
                    // grid ends with no selection.
                    DataGrid.SelectedItem = _selected;
                }

                // reassign sort
                DataGridFactory.SortDataGrid(DataGrid, sort, sortDirection);
            }
        }

        private void InitializeDatagrid()
        {
            // Columns are cleared first, then rebuilt from the configuration's
            // GenericPropertyColumns, so a repeated call doesn't duplicate them. The initial sort
            // is Name ascending.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.GenericPropertyColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Properties);
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        /// <summary>
        /// Eventhandler act when item selection changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A loading indicator covers the Load call on the selected item, and the finally block
            // closes it.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                // Only SelectedItem is loaded, even when several rows are selected; the count text
                // still reports all of them.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    ((IStorable)DataGrid.SelectedItem).Load();

                    SetSelectedTextes(TextBlockSelectedAmount, DataGrid.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmount);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void SetSelectedTextes(TextBlock textBlock, int count)
        {
            // Produces the translated "FormSelected" text followed by the count, for example the
            // translation followed by " 3" when three rows are selected.
            textBlock.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        private void ResetSelectedTextes(TextBlock textBlock)
        {
            textBlock.Text = "";
        }

        /// <summary>
        /// Eventhandler to handle doubleclick on row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var directlyOver1 = e.MouseDevice.DirectlyOver;
                // Edit runs only if the element under the mouse lies inside a DataGridRow, so
                // double-clicks on headers or empty grid space do nothing.
                if (directlyOver1 != null && (directlyOver1 is FrameworkElement && ((FrameworkElement)directlyOver1).FindAncestor<DataGridRow>() != null))
                {
                    // A null target routes the command from the element that has keyboard focus.
                    // EditExecuted itself does nothing when no row is selected.
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
