/*
 * Hosts a grid of language items with a ribbon for search, language choice, edit and filter reset,
 * and wires them together through routed commands. Initialize has to run first. It copies the
 * languages, binds the commands and the context menu, builds the columns, hooks the filter events,
 * translates the labels and creates the sync-log object that Edit uses for locking. Search, Enter
 * in the search box, a language change and a successful edit all go through ReRenderDataGrid. It
 * keeps the sort and the selection while FilterDataGrid swaps the grid's ItemsSource. Editing
 * locks the row's object through the sync log for as long as its dialog is open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für LanguageItemUserControl.xaml
    /// </summary>

    public partial class LanguageItemUserControl : UserControl, IInactiveCommandHolder
    {
        private Window _owner;
        public List<System.Windows.Input.CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();
        /// <summary>
        /// Command names mapped to commands: "CommandEdit", "Find", "ResetFilter" and
        /// "CommandSearch". The same dictionary is handed to the resources context menu and is
        /// exposed through CommandCollection.
        /// </summary>
        private Dictionary<string, System.Windows.Input.RoutedCommand> _commandCollection = new Dictionary<string, System.Windows.Input.RoutedCommand>();

        public Dictionary<string, System.Windows.Input.RoutedCommand> CommandCollection => _commandCollection;

        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// A private copy of dataCollection.Languages. It serves as the ribbon language combo's
        /// ItemsSource and as the list searched when choosing the default language.
        /// </summary>
        private List<TranslationCollection> _Language;
        /// <summary>
        /// While true, FilterDataGrid does nothing. This lets ResetFilterExecuted change several
        /// ribbon inputs without a re-filter for each one.
        /// </summary>
        private bool _lockFilter;
        private IxriNo.Visuals.ContextMenu.ResourcesContextMenu _contextMenu;
        private object _selected;

        public LanguageItemUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this must run only once per instance, which
        /// Initialize does.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding editCommandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(editCommandBinding);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            CommandBinding findCommandBinding = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(findCommandBinding);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            CommandBinding resetCommandBinding = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(resetCommandBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built once Edit, Find and ResetFilter are in the dictionary, but
            // before CommandSearch is added.
            _contextMenu = new IxriNo.Visuals.ContextMenu.ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandBinding searchCommandBinding = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(searchCommandBinding);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit is allowed only when exactly one row is selected and the current user's
            // combined rights pass the "LANGUAGEITEM"/"EDIT" check. With two rows selected it is
            // disabled whatever the rights.
            e.CanExecute = DataGrid.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "LANGUAGEITEM", "EDIT");
        }

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The cast throws for a selected row that is not a LanguageItem; the catch below logs
            // it.
            var LanguageItem = (LanguageItem)DataGrid.SelectedItem;
            var hasLock = false;
            try
            {
                // This checks the ribbon button's enabled state, so the double-click path obeys
                // the same CanEdit result as the button.
                if (Ribbon.EditButton.IsEnabled && LanguageItem != null)
                {
                    IxriNo.Visuals.Handler.LanguageItemHandler LanguageItemForm = new IxriNo.Visuals.Handler.LanguageItemHandler(_dataCollection, LanguageItem);
                    LanguageItemForm.Owner = _owner;

                    // An object already locked elsewhere opens read-only with a translated notice.
                    // Otherwise this call takes the lock and records that in hasLock.
                    if (_syncLogDao.ObjectIsLocked(LanguageItem))
                    {
                        LanguageItemForm.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(LanguageItem);
                        hasLock = true;
                    }
                    LanguageItemForm.ShowDialog();
                    // The grid is rebuilt only when the dialog reports a save, so cancelling keeps
                    // the current view.
                    if (LanguageItemForm.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Only a lock taken by this call is released. The finally also releases it when
                // the dialog throws, and leaves another holder's lock alone.
                if (hasLock)
                {
                    _syncLogDao.ReleaseObject(LanguageItem);
                }
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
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
                    // Clearing the text does not trigger a refresh, because only KeyDown is
                    // hooked. Setting the combo raises SelectionChanged, which calls
                    // ReRenderDataGrid; the lock makes that filter pass a no-op.
                    _lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty; 
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    // Here the language is matched on Name, as in InitializeFilter.
                    Ribbon.ComboBoxLanguage.SelectedItem = _Language.FirstOrDefault(uil => uil.Name == _dataCollection.Configuration.TranslationCollection.Name);
                    _lockFilter = false;
                    // A single refresh after unlocking applies the emptied search and the default
                    // language together.
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The order matters. The combo needs _Language before InitializeDatagrid assigns it and
        /// InitializeFilter selects in it, and EditExecuted needs _syncLogDao, which is set last.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            _Language = new List<TranslationCollection>();
            _Language.AddRange(dataCollection.Languages);
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("RibbonLanguageItem"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            Ribbon.ComboBoxLanguage.SelectionChanged += ComboBoxLanguage_SelectionChanged;
            // The default language is the one whose Name equals the configured translation
            // collection's Name. With no match, FirstOrDefault gives null and nothing is selected.
            Ribbon.ComboBoxLanguage.SelectedItem = _Language.FirstOrDefault(uil => uil.Name == _dataCollection.Configuration.TranslationCollection.Name);

            ReRenderDataGrid();
        }

        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ReRenderDataGrid();
        }

        /// <summary>
        /// Unless _lockFilter is set, this replaces the grid's ItemsSource with the chosen
        /// language's Notifications. The list is narrowed by filterText when one is given.
        /// </summary>
        private void FilterDataGrid(string filterText, TranslationCollection filterLanguage)
        {
            try
            {
                if (_lockFilter == false)
                {
                    // The source is cleared first, so if the filtering below throws, the grid is
                    // left empty rather than stale.
                    DataGrid.ItemsSource = null;

                    if (!string.IsNullOrEmpty(filterText))
                    {
                        // Matching is a case-insensitive substring test on OriginalContent,
                        // Content or Code, with null fields skipped. For example, filter "abc"
                        // matches Code "xAbCy". The Where result is lazy and is evaluated when the
                        // grid enumerates it.
                        DataGrid.ItemsSource = filterLanguage.Notifications.Where(n => ((n.OriginalContent != null && n.OriginalContent.ToUpper().Contains(filterText.ToUpper()))
                                                                                      || (n.Content != null && n.Content.ToUpper().Contains(filterText.ToUpper()))
                                                                                      || (n.Code != null && n.Code.ToUpper().Contains(filterText.ToUpper()))));
                    }
                    else
                    {
                        // An empty filter shows every notification. With no language selected, the
                        // ?. yields null and the grid stays empty.
                        DataGrid.ItemsSource = filterLanguage?.Notifications;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }
        private void TextBoxSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Only Return refreshes, so typing alone never re-filters.
                    if (e.Key == Key.Return)
                    {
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
        /// The sort column, direction and selection are read before FilterDataGrid replaces
        /// ItemsSource, then restored afterwards. A new source brings a new collection view without
        /// the old sort or selection.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.LanguageItems);
                string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text, (TranslationCollection)Ribbon.ComboBoxLanguage.SelectedItem);

                // The earlier selection is restored only if the same object is among the new
                // items. If the filter removed it, the grid keeps no selection.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }
                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
            }
        }

        /// <summary>
        /// The columns come from the configuration's languageItemColumns. The initial sort is
        /// "Content" ascending, which ReRenderDataGrid later carries forward.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            Ribbon.ComboBoxLanguage.ItemsSource = _Language;

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.languageItemColumns, true);

            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.LanguageItems);
            DataGridFactory.SortDataGrid(DataGrid, "Content", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A non-null selection loads the item's data and shows the count. An empty
                // selection clears the label.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    ((LanguageItem)DataGrid.SelectedItem).Load();
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SetSelectedTextes(int count)
        {
            // For three selected rows this shows the "FormSelected" translation followed by " 3".
            TextBlockSelectedAmount.Text = string.Format("{0} {1}",_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }
        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var element = e.MouseDevice.DirectlyOver;
                // The editor opens only when the element under the mouse lies inside a
                // DataGridRow. Double-clicks on headers or empty grid space are ignored.
                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public void SelectLanguageItemOverride(LanguageItem LanguageItemOverride)
        {
            // Setting SelectedItem raises DataGrid_SelectionChanged, so the item is loaded and the
            // count label updated just as for a user click.
            DataGrid.SelectedItem = LanguageItemOverride;
        }
    }
}
