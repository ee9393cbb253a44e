/*
 * Shows a dialog where the user picks one text block from a filtered grid and hands the choice
 * back to the caller through Saved and Current. The constructor binds routed commands to the
 * buttons, keyboard shortcuts and the grid's context menu, builds the columns and runs the first
 * query. The search box (on Return), the group combobox and the reset button each rerun Filter
 * with the current search text, group and CurrentClient. Editing takes a lock through the
 * synchronizing log for as long as the edit dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class TextBlockChooseHandler
    {
        /// <summary>
        /// Set to true only when Save closes the dialog with a selected row, so Cancel, Escape or
        /// closing the window leaves it false.
        /// </summary>
        private bool _saved;
        private TextBlock _current;
        /// <summary>
        /// Command name to command map that ResourcesContextMenu receives, so the context menu runs
        /// the same bindings as the buttons. It is filled in HandleCommandBindings, which therefore
        /// has to run before InitializeDataGrid.
        /// </summary>
        private readonly Dictionary<string, RoutedCommand> _dictionary = new Dictionary<string, RoutedCommand>();

        public bool Saved => _saved;

        public RoutedCommand CommandSave = new RoutedCommand();
        public TextBlock Current => _current;

        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandNewTextBlock = new RoutedCommand();
        public RoutedCommand CommandEditTextBlock = new RoutedCommand();
        private SynchronizingLogDataAccessObject _syncLogDao;

        private DataCollection _dataCollection;
        /// <summary>
        /// Optional client passed to every query; when it is null, Filter passes null to
        /// TextBlockSqlFilter.
        /// </summary>
        public Client CurrentClient;

        /// <summary>
        /// While true, the search box and combobox handlers skip filtering, so ResetFilter can
        /// clear both controls and then run a single query.
        /// </summary>
        private bool _lockFilter;


        public TextBlockChooseHandler(DataCollection dataCollection, Client client = null)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            CurrentClient = client;
            // Bindings come first because InitializeDataGrid hands _dictionary to the context
            // menu.
            HandleCommandBindings();
            InitializeDataGrid();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            TranslateControls(dataCollection);
            ResetButtonSupplies.Button.Click += ResetFilter;
            TextBoxFilterSearchMaterial.Focus();
        }

        public void HandleCommandBindings()
        {
            var bindingSave = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(bindingSave);
            SaveButton.Command = CommandSave;
            var bindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(bindingCancel);
            CancelButton.Command = CommandCancel;

            // This binding has a CanExecute handler, so WPF disables the New button when the user
            // lacks the create right.
            var newCommand = new CommandBinding(CommandNewTextBlock, NewButton_Click, CanCreateTextBlock);
            CommandBindings.Add(newCommand);
            NewButton.Command = CommandNewTextBlock;
            // Dictionary.Add throws on a duplicate key, so calling this public method a second
            // time throws here.
            _dictionary.Add("CommandNew", CommandNewTextBlock);

            var editCommand = new CommandBinding(CommandEditTextBlock, CommandEditTextBlockExecuted,
                CanEditTextBlock);
            CommandBindings.Add(editCommand);
            EditButton.Command = CommandEditTextBlock;
            _dictionary.Add("CommandEdit", CommandEditTextBlock);

            // Ctrl+S and Ctrl+Return both save the selection, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        
        private void InitializeDataGrid()
        {
            var contextMenu = new ResourcesContextMenu(_dataCollection, _dictionary);
            DataGrid.ContextMenu = contextMenu.GetContextMenu(this);
            DataGrid.Columns.Clear();
            ComboboxFilterTextBlockGroup.ItemsSource = _dataCollection.TextBlockGroups;
            ComboboxFilterTextBlockGroup.Items.Refresh();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TextBlockColumns, true);
            Filter();
            // The handler is attached after the first Filter, so setting ItemsSource during setup
            // triggers no extra query.
            ComboboxFilterTextBlockGroup.SelectionChanged += ComboboxFilterTextBlockGroup_SelectionChanged;
        }
        
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateWindow(this, "SelectTextBlock");
            translator.TranslateLabel(FormTextBlockGroup, "FormTextBlockGroup");
            translator.TranslateButton(NewButton, "ButtonNew");
            translator.TranslateButton(EditButton, "ButtonEdit");
            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #region Event Handlers

        /// <summary>
        /// Requires a selected grid row. Without one, a validation popup appears and the dialog
        /// stays open. Any exception is logged and the dialog also stays open.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    _current = (TextBlock)DataGrid.SelectedItem;
                    _saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseTextBlock"));
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row picks it and closes the dialog. Double-clicking with no row
            // selected shows the same validation popup as Save.
            SaveButton_Click(sender, e);
        }

        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the create dialog modally, and the grid reloads only if that dialog
                // reports a save.
                var handler = new TextBlockHandler(_dataCollection, true, false) {Owner = this};
                handler.ShowDialog();
                if (handler.Saved) Filter();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandEditTextBlockExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedTextBlock = (TextBlock) DataGrid.SelectedItem;
            // Tracks whether this call took the lock, so the finally block never releases a lock
            // held by someone else.
            var releaseObject = false;
            try
            {

                if (selectedTextBlock != null)
                {
                    var handler = new TextBlockHandler(_dataCollection, selectedTextBlock, true, true) {Owner = this};
                    // If another session holds the lock, the edit dialog opens read-only with a
                    // notice, and no lock is taken or released here.
                    if (_syncLogDao.ObjectIsLocked(selectedTextBlock))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selectedTextBlock, null);
                        releaseObject = true;
                    }

                    handler.ShowDialog();
                    // The grid reloads after any edit dialog, whether it was saved or not.
                    Filter();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                if (releaseObject)
                {
                    // Runs even when the dialog throws, so a lock taken above is always released.
                    _syncLogDao.ReleaseObject(selectedTextBlock);
                }

            }
        }
        
        private void CanCreateTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks the create right for TEXTBLOCK against the current user's combined rights
            // bitmask.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                "TEXTBLOCK", "CREATE");
        }

        private void CanEditTextBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row plus the edit right. Zero or several selected
            // rows disable the Edit button and its context menu entry.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "EDIT");
        }

        private void ResetFilter(object sender, RoutedEventArgs a)
        {
            _lockFilter = true;
            TextBoxFilterSearchMaterial.Text = string.Empty;
            ComboboxFilterTextBlockGroup.SelectedItem = null;
            _lockFilter = false;
            // A single query with empty search text and no group, after the lock is cleared.
            Filter();
        }

        private void TextBoxFilterSearchMaterial_KeyUp_1(object sender, KeyEventArgs e)
        {
            try
            {
                if (_lockFilter) return;
                // Only the Return key triggers a query, so typing alone does not reload the grid.
                if (e.Key == Key.Return || e.Key == Key.Return) Filter();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboboxFilterTextBlockGroup_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (_lockFilter) return;
                Filter();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        private void Filter()
        {
            // Replaces the grid's data with the query result. The search text may be empty, and
            // the group is null when nothing is selected.
            DataGridControls.AssignDataToDataGrid(DataGrid, TextBlockSqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.Text,
                (TextBlockGroup) ComboboxFilterTextBlockGroup.SelectedItem, CurrentClient));
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen and brings the dialog to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the owning window, if there is one.
                Owner?.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
