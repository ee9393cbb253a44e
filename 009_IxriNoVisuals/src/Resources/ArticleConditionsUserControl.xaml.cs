/*
 * Shows a list of article conditions in a WPF DataGrid and lets the user create, edit and delete
 * them. Each action is a RoutedCommand that drives the buttons and the grid's context menu. New
 * and edit open an ArticleConditionHandler dialog owned by the supplied window, and the result is
 * applied to the list this control holds. Initialize must run after construction and before any
 * command is used, because it supplies the data collection, columns and bindings. Read-only mode
 * disables the three actions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ArticleConditionsUserControl.xaml
    /// </summary>
    public partial class ArticleConditionsUserControl : UserControl
    {
        /// <summary>
        /// Holds the caller's list by reference, so add and remove in this control change that same
        /// list instance.
        /// </summary>
        private List<ArticleCondition> _articleConditions;

        public List<ArticleCondition> ArticleConditions
        {
            get
            {
                return _articleConditions;
            }
            set
            {
                _articleConditions = value;
                // Rebinds the grid on every assignment, so a new list shows at once.
                RefreshDataGrid();
            }
        }

        private ArticleInstance _articleInstance;
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Filled with the keys "CommandNew", "CommandEdit" and "CommandDelete" in
        /// HandleCommandBindings, and handed to ResourcesContextMenu to build the menu items.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandnewArticleCondition = new RoutedCommand();
        public RoutedCommand CommandEditArticleCondition = new RoutedCommand();
        public RoutedCommand CommandDeleteArticleCondition = new RoutedCommand();
        ResourcesContextMenu _contextMenu;
        private IProcessHandlerManager _processHandlerManager;
        private string _readOnlyMessage;

        public ArticleConditionsUserControl()
        {
            this.InitializeComponent();

            // Gives the grid an empty source before Initialize. This must follow
            // InitializeComponent, because the setter touches DataGrid.
            ArticleConditions = new List<ArticleCondition>();
        }

        public void Initialize(DataCollection dataCollection, Window owner, IProcessHandlerManager processHandlerManager, ArticleInstance articleInstance)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _processHandlerManager = processHandlerManager;
            _articleInstance = articleInstance;
            // Initialize must be called only once: a second call adds the same keys to
            // _commandCollection again, and Dictionary.Add throws on a duplicate key.
            HandleTranslation();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleConditionColumns, true, 0);
            HandleCommandBindings();
        }

        private void HandleTranslation()
        {
            // Culture is set before any text is translated.
            CultureControls.InitializeCulture(_dataCollection);
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(ButtonNew, "ButtonNew", "ToolTipButtonNewArticleCondition");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit", "ToolTipButtonEditArticleCondition");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete", "ToolTipButtonDeleteArticleCondition");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Switches the control between read-only and editable mode.
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // The command CanExecute handlers also read this flag, so context menu entries follow
            // the same state as the buttons.
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double-click on an element for which FindAncestor finds a DataGridRow
                // opens the editor. Clicks on headers or empty grid space do nothing.
                var el = e.MouseDevice.DirectlyOver;
                if (el != null && el is FrameworkElement)
                {
                    if (((FrameworkElement)el).FindAncestor<DataGridRow>() != null)
                    {
                        // Calls the handler directly and bypasses CanEditArticleCondition, so in
                        // read-only mode a double-click still opens the dialog, which is then made
                        // read-only.
                        ButtonEditArticleCondition_Click(sender, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonNewArticleCondition_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var articleConditionHandler = new ArticleConditionHandler(_processHandlerManager, _dataCollection, _articleInstance);
                articleConditionHandler.Owner = _owner;
                articleConditionHandler.ShowDialog();
                // The new condition is appended only when the dialog reports Saved. Cancelling
                // leaves the list unchanged.
                if (articleConditionHandler.Saved)
                {
                    ArticleConditions.Add(articleConditionHandler.ArticleCondition);
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonEditArticleCondition_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected row's object is passed to the dialog. Refreshing afterwards shows
                // any changes the dialog saved to it.
                var articleConditionHandler = new ArticleConditionHandler(_processHandlerManager, _dataCollection, _articleInstance, (ArticleCondition)DataGrid.SelectedItem)
                {
                    Owner = _owner
                };
                // Forwards this control's read-only state and message, so the dialog opened by a
                // double-click cannot save in read-only mode.
                articleConditionHandler.EnableReadOnlyForm(IsReadOnly, _readOnlyMessage);
                articleConditionHandler.ShowDialog();
                if (articleConditionHandler.Saved)
                {
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDeleteArticleCondition_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignores the request when no row is selected.
                if (DataGrid.SelectedItem != null)
                {
                    // The item is removed only when the user confirms with OK.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.ArticleCondition.DisplayName) == MessageBoxResult.OK)
                    {
                        // List.Remove drops the first matching element. It returns false and
                        // changes nothing if the item is absent.
                        ArticleConditions.Remove((ArticleCondition)DataGrid.SelectedItem);
                        RefreshDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void RefreshDataGrid()
        {
            // List<T> raises no change notifications, and reassigning the same reference does not
            // reset the view. Items.Refresh is therefore needed to show adds and removes.
            DataGrid.ItemsSource = ArticleConditions;
            DataGrid.Items.Refresh();
        }

        private void HandleCommandBindings()
        {
            // Each binding pairs an execute handler with a CanExecute check. The click handlers
            // serve as execute handlers, because ExecutedRoutedEventArgs derives from
            // RoutedEventArgs.
            CommandBinding cb = new CommandBinding(CommandnewArticleCondition, ButtonNewArticleCondition_Click, CanCreateArticleCondition);
            this.CommandBindings.Add(cb);
            _commandCollection.Add("CommandNew", CommandnewArticleCondition);
            CommandBinding cbe = new CommandBinding(CommandEditArticleCondition, ButtonEditArticleCondition_Click, CanEditArticleCondition);
            this.CommandBindings.Add(cbe);
            _commandCollection.Add("CommandEdit", CommandEditArticleCondition);
            CommandBinding cbd = new CommandBinding(CommandDeleteArticleCondition, ButtonDeleteArticleCondition_Click, CanDeleteArticleCondition);
            this.CommandBindings.Add(cbd);
            _commandCollection.Add("CommandDelete", CommandDeleteArticleCondition);
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // The context menu is built only after all three commands are in _commandCollection.
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
            // With Command set, each button's enabled state follows its CanExecute handler, not
            // only the values set in EnableReadOnlyForm.
            ButtonDelete.Command = CommandDeleteArticleCondition;
            ButtonEdit.Command = CommandEditArticleCondition;
            ButtonNew.Command = CommandnewArticleCondition;
        }

        private void CanCreateArticleCondition(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanEditArticleCondition(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit and delete also require at least one selected row. Only SelectedItem, the first
            // selection, is acted on.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        private void CanDeleteArticleCondition(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }
    }
}
