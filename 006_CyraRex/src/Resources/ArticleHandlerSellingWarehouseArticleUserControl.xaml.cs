/*
 * Edits the list of warehouse articles attached to an article summary through a data grid with
 * New, Edit and Delete commands that the buttons and a context menu share. Initialize must run
 * first: it creates the working lists, renders the grid columns from configuration and binds the
 * commands. AugmentForm points the working list at the summary's own list, so additions and
 * removals change that list directly. New and Edit open a WarehouseArticleHandler dialog, Delete
 * asks for confirmation, and Save links each article to the summary and passes the list to
 * StoringProcessor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;

namespace CyraRex.Resources
{
    public partial class ArticleHandlerSellingWarehouseArticleUserControl : UserControl
    {
        #region Members
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Grid source; after AugmentForm this is the same List instance as
        /// summary.WarehouseArticles, not a copy.
        /// </summary>
        private List<WarehouseArticle> _warehouseArticles;
        /// <summary>
        /// Receives deleted articles that had IsStored set; articles that were never stored are
        /// simply dropped.
        /// </summary>
        private List<WarehouseArticle> _removedWarehouseArticles;
        /// <summary>
        /// Set by AugmentForm and handed to the dialog in ButtonNew_Click, so it is null until
        /// AugmentForm has run.
        /// </summary>
        private ArticleSummary _currentSummary;
        #endregion

        #region Commands
        /// <summary>
        /// Adds a new entry.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();

        /// <summary>
        /// Edits an entry.
        /// </summary>
        public RoutedCommand CommandEdit = new RoutedCommand();

        /// <summary>
        /// Deletes an entry keeping source.
        /// </summary>
        public RoutedCommand CommandDelete = new RoutedCommand();


        #endregion

        public ArticleHandlerSellingWarehouseArticleUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Translate(dataCollection);

            _warehouseArticles = new List<WarehouseArticle>();
            _removedWarehouseArticles = new List<WarehouseArticle>();

            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.WarehouseArticleColumns, true);
            HandleCommandBindings();
        }

        private void HandleCommandBindings()
        {
            // Keys are the command field names, and the context menu receives this map to build
            // its entries.
            var commands = new Dictionary<string, RoutedCommand>();
            var newCommandBinding = new CommandBinding(CommandNew, ButtonNew_Click);

            CommandBindings.Add(newCommandBinding);
            ButtonNew.Command = CommandNew;
            commands.Add("CommandNew", CommandNew);

            // Edit and Delete get CanExecute handlers that require a selected row; New has none,
            // so the command itself never disables it.
            var editCommandBinding = new CommandBinding(CommandEdit, ButtonEdit_Click, CanEdit);

            CommandBindings.Add(editCommandBinding);
            ButtonEdit.Command = CommandEdit;
            commands.Add("CommandEdit", CommandEdit);

            var deleteCommandBinding = new CommandBinding(CommandDelete, ButtonDelete_Click, CanDelete);

            CommandBindings.Add(deleteCommandBinding);
            ButtonDelete.Command = CommandDelete;
            commands.Add("CommandDelete", CommandDelete);

            DataGrid.ContextMenu = ModularContextMenu.GetContextMenu(this, _dataCollection, commands);
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // The check counts SelectedItems, while the Edit and Delete handlers act only on
            // SelectedItem, the first selected row.
            e.CanExecute = DataGrid.SelectedItems.Count > 0;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0;
        }

        public bool IsReadOnly { get; private set; }


        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            // Only the buttons are disabled; the double-click path checks IsReadOnly itself
            // because it calls ButtonEdit_Click directly and not through CommandEdit.
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
        }

        private void Translate(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelTargetStock, "FormTargetStock");
            translator.TranslateButton(ButtonNew, "ButtonNew", "ToolTipArticleStorageNewButton");
            translator.TranslateButton(ButtonEdit, "ButtonEdit", "ToolTipArticleStorageEditButton");
            translator.TranslateButton(ButtonDelete, "ButtonDelete", "ToolTipArticleStorageDeleteButton");
        }

        private void RefreshDataGrid()
        {
            // Clearing ItemsSource first makes the grid rebind, because assigning the same list
            // instance again would not count as a change of the property.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = _warehouseArticles;
            DataGrid.Items.Refresh();
        }

        public void AugmentForm(ArticleSummary summary)
        {
            _currentSummary = summary;
            // Reference assignment, so later Add and Remove calls on _warehouseArticles also
            // change summary.WarehouseArticles.
            _warehouseArticles = summary.WarehouseArticles;
            RefreshDataGrid();
        }

        public bool IsValid()
        {
            // Always returns true; nothing in this control is validated.
            return true;
        }

        public void Save(ArticleSummary summary)
        {
            // Every article gets the summary passed here, which can differ from the one given to
            // AugmentForm, before the list is handed to StoringProcessor.
            _warehouseArticles.ForEach(wa => wa.Summary = summary);
            summary.WarehouseArticles = _warehouseArticles;
            StoringProcessor.HandleStorable(_warehouseArticles);
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!IsReadOnly)
                {
                    // Passes null sender and args; the handler does not read either one.
                    ButtonEdit_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                var warehouseArticleHandler = new WarehouseArticleHandler(_dataCollection);
                warehouseArticleHandler.Owner = _owner;

                // The dialog is locked to the current summary before it is shown.
                warehouseArticleHandler.LockArticle(_currentSummary);
                warehouseArticleHandler.ShowDialog();

                if (warehouseArticleHandler.Saved)
                {
                    // A new article is marked as loaded, not stored and unchanged, and is only
                    // added to the grid list; it reaches StoringProcessor when Save runs.
                    warehouseArticleHandler.WarehouseArticle.IsLoaded = true;
                    warehouseArticleHandler.WarehouseArticle.IsStored = false;
                    warehouseArticleHandler.WarehouseArticle.HasChanged = false;
                    _warehouseArticles.Add(warehouseArticleHandler.WarehouseArticle);
                    
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cast throws if the selected row is not a WarehouseArticle, and the catch
                // block below logs that exception.
                if (DataGrid.SelectedItem != null && _warehouseArticles.Contains((WarehouseArticle)DataGrid.SelectedItem))
                {
                    var warehouseArticleHandler = new WarehouseArticleHandler(_dataCollection, (WarehouseArticle)DataGrid.SelectedItem);
                    warehouseArticleHandler.Owner = _owner;

                    warehouseArticleHandler.ShowDialog();

                    if (warehouseArticleHandler.Saved)
                    {
                        // Only articles with IsStored set are marked HasChanged; unstored ones
                        // keep their flags, and the grid is redrawn in both cases.
                        if (warehouseArticleHandler.WarehouseArticle.IsStored)
                        {
                            warehouseArticleHandler.WarehouseArticle.IsLoaded = true;
                            warehouseArticleHandler.WarehouseArticle.IsStored = true;
                            warehouseArticleHandler.WarehouseArticle.HasChanged = true;
                        }
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The conditions short-circuit, so the confirmation dialog appears only for a
                // selection that is in the working list, and the row is removed only on OK.
                if (DataGrid.SelectedItem != null 
                    && _warehouseArticles.Contains((WarehouseArticle)DataGrid.SelectedItem)
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.WarehouseArticle.DisplayName) == MessageBoxResult.OK) 
                {
                    var warehouseArticle = (WarehouseArticle)DataGrid.SelectedItem;
                    _warehouseArticles.Remove(warehouseArticle);
                    // For example, an article added with New in this session has IsStored false,
                    // so it is removed from the list and not kept in _removedWarehouseArticles.
                    if (warehouseArticle.IsStored)
                    {
                        _removedWarehouseArticles.Add(warehouseArticle);
                    }

                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
