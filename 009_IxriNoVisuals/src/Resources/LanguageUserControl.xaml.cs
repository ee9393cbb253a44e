/*
 * Shows the languages in a data grid and wires ribbon buttons, key gestures and a context menu to
 * create, edit, delete, find, search and reset-filter commands. Initialize must run after
 * construction: it stores the owner window and data collection, then binds commands, fills the
 * grid, hooks the search box, translates labels and creates the sync-log access object that edit
 * uses for locking. Each command's availability comes from a user-rights check on the Language
 * container. Every refresh goes through ReRenderDataGrid, which reloads the languages, applies the
 * search text and then restores the previous selection and sort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Controller.Filter;

using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Ribbon;
using IxriNo.Visuals.ContextMenu;
using System.Windows;
using System.IO;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.Visuals.Resources
{
    public partial class LanguageUserControl : UserControl, IInactiveCommandHolder
    {
        #region Private Variables

        /// <summary>
        /// Window passed as owner to the language dialogs and the delete confirmation.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid leaves the grid source untouched; ResetFilterExecuted raises
        /// it only around clearing the search text.
        /// </summary>
        private bool _lockFilter = false;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Item selected before a re-render, reapplied afterwards only if it survives the filter.
        /// </summary>
        private object _selected;
        #endregion

        #region Public Properties

        /// <summary>
        /// Name-keyed commands handed to the context menu; keys are "CommandNew", "CommandEdit",
        /// "CommandRemove", "Find", "ResetFilter" and "CommandSearch".
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandRefresh = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Binds each command's handlers to this control, attaches it to its ribbon button and
        /// registers a key gesture. Uses Dictionary.Add, so a second call would throw
        /// ArgumentException on the repeated keys; Initialize calls it once.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(commandNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.N, CommandNew);

            CommandBinding commandEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(commandEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.E, CommandEdit);

            CommandBinding commandRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(commandRemove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is registered on the grid, not the whole control, and with
            // ModifierKeys.None, so it is the plain Delete key.
            Auxiliaries.AddKeyGesture(DataGrid, System.Windows.Input.Key.Delete, System.Windows.Input.ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding commandFind = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(commandFind);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            CommandBinding commandResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(commandResetFilter);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.R, CommandResetFilter);

            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // Built after the commands it needs are in _commandCollection and receives the same
            // dictionary instance; CommandSearch is only added after this point.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandBinding commandSearch = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(commandSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }
        #endregion
        #region Command Handling

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Language, "CREATE");
        }
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row in addition to the EDIT right.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Language, "EDIT"));
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Casts the single selected item to TranslationCollection and also requires it to
            // report IsDeletable, so protected languages cannot be removed from here.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1 && ((TranslationCollection)DataGrid.SelectedItem).IsDeletable && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Language, "DELETE"));
        }
        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Language, "READ");
        }
        private void CanSearch(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Language, "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Key gestures reach this handler too, so the ribbon button's IsEnabled, which WPF
                // drives from CanCreate, repeats the rights check.
                if (Ribbon.NewButton.IsEnabled)
                {
                    LanguageHandler languageHandler = new LanguageHandler(_dataCollection)
                    {
                        Owner = _owner
                    };
                    languageHandler.ShowDialog();
                    // The grid is reloaded only when the dialog reports a save; cancelling leaves
                    // it as is.
                    if (languageHandler.Saved)
                        ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // Declared before the try so the finally block can release the lock on the same
            // object.
            TranslationCollection Language = (TranslationCollection)DataGrid.SelectedItem;
            bool lockObject = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && Language != null)
                {
                    // We setup our collections:
                    IxriNo.DataWarehouse.Models.Translation.TranslationCollection.SetupLanguageImages(_dataCollection);
                    // Swaps the grid item for the instance in _dataCollection.Languages with the
                    // same NumericValue, so the dialog and the lock work on the stored object.
                    Language = _dataCollection.Languages.FirstOrDefault((lang) => lang.NumericValue == Language.NumericValue);

                    LanguageHandler languageHandler = new LanguageHandler(_dataCollection, Language)
                    {
                        Owner = _owner
                    };

                    // If the object is already locked, the dialog opens read-only with a notice
                    // and no lock is taken; otherwise it is locked and lockObject records that
                    // this call owns the lock.
                    if (_syncLogDao.ObjectIsLocked(Language))
                        languageHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    else
                    {
                        _syncLogDao.LockObject(Language);
                        lockObject = true;
                    }

                    languageHandler.ShowDialog();

                    if (languageHandler.Saved)
                        ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
            finally
            {
                // Releases only a lock this call took, so opening a locked language read-only does
                // not free the lock held elsewhere; the finally block runs even if the dialog
                // throws.
                if (lockObject)
                    _syncLogDao.ReleaseObject(Language);
            }
        }
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // Nothing is deleted unless the confirmation returns OK.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridLanguage")) == MessageBoxResult.OK)
                    {
                        // Walks every selected item and skips those not found in
                        // _dataCollection.Languages or not deletable.
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            if (_dataCollection.Languages.Contains((TranslationCollection)DataGrid.SelectedItems[i]))
                            {
                                TranslationCollection tColl = (TranslationCollection)DataGrid.SelectedItems[i];
                                if (tColl.IsDeletable)
                                {
                                    // Path of the language pack file: content folder + "/langPack"
                                    // + DisplayName + ".lang", e.g. DisplayName "German" gives
                                    // "<folder>/langPackGerman.lang". File.Delete does not throw
                                    // when that file is absent.
                                    string langFile = AppDataFiles.CONTENT_FILES_FOLDER + "/langPack" + tColl.DisplayName + ".lang";
                                    File.Delete(langFile);
                                    // The collection is flagged deleted and dropped from the
                                    // in-memory list before being handed to StoringProcessor.
                                    tColl.IsDeleted = true;
                                    _dataCollection.Languages.Remove(tColl);
                                    StoringProcessor.HandleStorable(tColl);

                                    // Summary texts whose TranslationCollectionHashcode equals the
                                    // language's Hashcode are materialised with ToList, flagged
                                    // deleted and stored as one batch.
                                    List<ArticleSummaryText> textes = _dataCollection.ArticleSummaryTexts.Where(at => at.TranslationCollectionHashcode == tColl.Hashcode).ToList();
                                    foreach (ArticleSummaryText a in textes)
                                        a.IsDeleted = true;
                                    StoringProcessor.HandleStorable(textes);

                                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Language, tColl);

                                }
                            }
                        }
                        // One re-render after the loop covers all deleted rows.
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves focus to the search box; filtering happens on Return or the search
                // command.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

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
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The search text is cleared and focused while the filter is locked, then the
                    // grid is rebuilt once with the empty filter.
                    this._lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    this._lockFilter = false;
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }
        #endregion


        #region INACTIVE COMMAND BINDING
        /// <summary>
        /// Required by IInactiveCommandHolder; starts empty and nothing in this class adds to it.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();
        #endregion

        #region Constructors

        public LanguageUserControl()
        {
            InitializeComponent();
        }

        #endregion
        #region 0) Interface methods
        /// <summary>
        /// Fields are set before HandleCommandBindings because the rights checks and the context
        /// menu read _dataCollection. _syncLogDao is created last, so editing depends on Initialize
        /// having finished. The copy button is hidden for this view.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            Ribbon.Visuals_CopyButton.Visibility = Visibility.Collapsed;
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;

            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

        }
        private void TranslateControls()
        {
            // The ribbon is translated with the code "RibbonLanguage"; the no-data label uses
            // "NoDataFound".
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("RibbonLanguage"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        #endregion
        #region 1) Filtering
        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Replaces whatever AssignDataToDataGrid set with the result of LanguageSqlFilter for the
        /// given text. ItemsSource is nulled first, so the grid drops its current view before the
        /// new source is assigned.
        /// </summary>
        private void FilterDataGrid(String filterText)
        {
            if (!_lockFilter)
            {
                this.DataGrid.ItemsSource = null;
                this.DataGrid.ItemsSource = LanguageSqlFilter.Filter(_dataCollection, filterText);
            }
        }
        /// <summary>
        /// Only Return re-renders, so typing alone does not filter.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if(_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Reads the sort column, sort direction and selection first, because the source is then
        /// replaced twice: once with all languages and once with the filtered list. The selection
        /// is reapplied only if that item is still in Items; e.g. with "French" selected and filter
        /// text "Ger", French is filtered out and nothing is selected. The saved sort is applied
        /// last.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if(_dataCollection != null)
            {
                string sortPath = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                this._selected = this.DataGrid.SelectedItem;
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Languages);
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                if (_selected != null && DataGrid.Items.Contains(_selected))
                    DataGrid.SelectedItem = _selected;
                DataGridFactory.SortDataGrid(DataGrid, sortPath, sortDirection);
            }
        }

        #endregion

        #region 2) DataGrid
        private void InitializeDatagrid()
        {
            // Columns are cleared before rendering them from Configuration.LanguageColumns so
            // repeated calls do not duplicate them; the initial sort is on "Content".
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.LanguageColumns);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Languages);
            DataGridFactory.SortDataGrid(DataGrid, "Content");
        }
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    // A non-null selection shows the count text, and an empty selection or missing
                    // data clears it.
                    this.SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    this.ResetSelectedTextes();
                }

            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void SetSelectedTextes(int count)
        {
            // Joins the translated "FormSelected" label and the count with a space, e.g. label
            // "Selected" and 3 rows give "Selected 3".
            this.TextBlockSelectedAmount.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }
        private void ResetSelectedTextes()
        {
            this.TextBlockSelectedAmount.Text = "";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Edit starts only when the element under the mouse sits inside a DataGridRow, so
                // double-clicks on headers or empty space do nothing. It goes through CommandEdit,
                // so EditExecuted's enabled and null checks still apply.
                var originalSource = e.MouseDevice.DirectlyOver;
                if (originalSource != null && originalSource is FrameworkElement && ((FrameworkElement)originalSource).FindAncestor<DataGridRow>() != null)
                    CommandEdit.Execute(null, null);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        #endregion
        /// <summary>
        /// Selects the given language in the grid.
        /// </summary>
        public void SelectLanguage(TranslationCollection Language)
        {
            DataGrid.SelectedItem = Language;
        }

    }
}
