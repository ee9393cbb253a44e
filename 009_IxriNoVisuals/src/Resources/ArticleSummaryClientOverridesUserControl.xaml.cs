/*
 * Lists the client overrides of one article summary in a data grid and lets the user create, edit,
 * copy and delete them through modal handler dialogs. Initialize runs first: it stores the data
 * collection and owner, translates the buttons, renders the configured columns and wires the four
 * commands, the context menu and the Delete key. AugmentForm then loads the overrides for a
 * summary by its Hashcode into the list that backs the grid. Each command is gated by IsReadOnly
 * and the grid selection. After a saved new, edit or copy, the summary's article instances that
 * are owned by clients with a hidden override lose their owning client.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleSummaryClientOverridesUserControl.xaml
    /// </summary>
    public partial class ArticleSummaryClientOverridesUserControl : UserControl
    {
        public ArticleSummaryClientOverridesUserControl()
        {
            InitializeComponent();

            // InitializeComponent must come first, because this setter refreshes DataGrid, which
            // exists only after the XAML is loaded.
            ArticleSummaryClientOverrides = new List<ArticleSummaryClientOverride>();
        }



        #region Variables
        /// <summary>
        /// Set by AugmentForm; new overrides take it as their summary, and
        /// ResetClientForHiddenSummaries reads its ArticleInstances, so it must be non-null there.
        /// </summary>
        public ArticleSummary CurrentStorable { get; set; }

        private List<ArticleSummaryClientOverride> _articleSummaryClientOverrides;
        /// <summary>
        /// Assigning a new list rebinds the grid at once; changes made inside the list appear only
        /// after RefreshDataGrid.
        /// </summary>
        public List<ArticleSummaryClientOverride> ArticleSummaryClientOverrides
        {
            get { return _articleSummaryClientOverrides; }
            set
            {
                _articleSummaryClientOverrides = value;
                RefreshDataGrid();
            }
        }

        private DataCollection _dataCollection;
        private Window _owner;
        private ResourcesContextMenu _contextMenu;

        #region Commands
        /// <summary>
        /// Filled by name in HandleCommandBindings and handed to ResourcesContextMenu to build the
        /// grid's context menu.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandCopy = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();

        #endregion

        #endregion

        #region Initialization
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            this._dataCollection = dataCollection;
            this._owner = owner;

            this.HandleTranslation();

            // Columns come from configuration; Initialize must precede AugmentForm, which reads
            // _dataCollection.
            this.DataGrid.RenderDataGridColumns(_dataCollection.Configuration.ArticleSummaryClientOverrideColumns);
            this.HandleCommandBindings();
        }

        public void AugmentForm(ArticleSummary summary)
        {
            this.CurrentStorable = summary;
            // A null summary passes a null hash code, and ToList gives the grid its own list to
            // add to and remove from.
            ArticleSummaryClientOverrides = _dataCollection.GetArticleSummaryClientOverrides(null, summary?.Hashcode).ToList();
            RefreshDataGrid();
        }

        private void HandleCommandBindings()
        {
            CommandBinding cbinNew = new CommandBinding(CommandNew, ButtonNew_Click, this.CanCreate);
            this.CommandBindings.Add(cbinNew);
            this._commandCollection.Add("CommandNew", this.CommandNew);
            this.ButtonNew.Command = CommandNew;

            CommandBinding cbinEdit = new CommandBinding(CommandEdit, ButtonEdit_Click, this.CanEdit);
            this.CommandBindings.Add(cbinEdit);
            this._commandCollection.Add("CommandEdit", this.CommandEdit);
            this.ButtonEdit.Command = CommandEdit;

            CommandBinding cbinCopy = new CommandBinding(CommandCopy, ButtonCopy_Click, this.CanCopy);
            this.CommandBindings.Add(cbinCopy);
            this._commandCollection.Add("CommandCopy", this.CommandCopy);
            this.ButtonCopy.Command = CommandCopy;

            CommandBinding cbinDelete = new CommandBinding(CommandDelete, ButtonDelete_Click, this.CanDelete);
            this.CommandBindings.Add(cbinDelete);
            this._commandCollection.Add("CommandDelete", this.CommandDelete);
            this.ButtonDelete.Command = CommandDelete;

            // Keyboard Shortcuts
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandDelete);

            // Context Menu
            _contextMenu = new ResourcesContextMenu(this._dataCollection, this._commandCollection);
            // The context menu receives the filled command dictionary, so it is built only after
            // all four commands are registered.
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }


        /// <summary>
        /// New needs only IsReadOnly off; edit and copy also need exactly one selected row, and
        /// delete needs at least one.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count == 1;
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {

            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count == 1;
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateButton(this.ButtonNew, "ButtonNew");
            translator.TranslateButton(this.ButtonEdit, "ButtonEdit");
            translator.TranslateButton(this.ButtonCopy, "ButtonCopy");
            translator.TranslateButton(this.ButtonDelete, "ButtonDelete");
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public bool IsReadOnly { get; private set; }
        private string _readOnlyMessage;
        /// <summary>
        /// IsReadOnly, read by every can-execute handler, is only set here; New, Edit and Delete
        /// are also disabled directly, while Copy is held back by CanCopy alone.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            this._readOnlyMessage = readOnlyMessage;

            this.ButtonDelete.IsEnabled = !isReadOnly;
            this.ButtonEdit.IsEnabled = !isReadOnly;
            this.ButtonNew.IsEnabled = !isReadOnly;
        }
        #endregion

        #region Datagrid Eventhandling

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dep = e.MouseDevice.DirectlyOver;
                if (dep != null && dep is FrameworkElement)
                {
                    // Only a double-click whose hit element lies inside a DataGridRow opens the
                    // editor, so clicks on headers or empty grid space are ignored; the null event
                    // args are never read by ButtonEdit_Click.
                    if (!IsReadOnly && ((FrameworkElement)dep).FindAncestor<DataGridRow>() is DataGridRow)
                    {
                        // A double-click opens the editor only when IsReadOnly is not set.
                        this.ButtonEdit_Click(sender, null);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Buttonhandling
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleSummaryClientOverrideHandler dw = new ArticleSummaryClientOverrideHandler(_dataCollection);
                ArticleSummaryClientOverride ascoNew = new ArticleSummaryClientOverride()
                {
                    ArticleSummary = this.CurrentStorable,
                };

                // Pre-fills the discount from the first client article group whose ArticleGroup
                // equals the summary's; if that group has MaximumDiscount 10 the new override
                // starts at 10, and if ClientArticleGroups is null or no group matches it starts
                // as null.
                ascoNew.MaximumDiscount = this._dataCollection.ClientArticleGroups?.FirstOrDefault(cag => cag.ArticleGroup == this.CurrentStorable?.ArticleGroup)?.MaximumDiscount;

                dw.AugmentForm(ascoNew);
                dw.Owner = _owner;
                dw.ShowDialog();

                if (dw.Saved)
                {
                    // The saved object joins this control's list before
                    // ResetClientForHiddenSummaries runs, so a new override with Hide set already
                    // counts.
                    this.ArticleSummaryClientOverrides.Add(dw.CurrentStorable);
                    this.ResetClientForHiddenSummaries();
                    this.RefreshDataGrid();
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
                if (this.DataGrid.SelectedItem != null)
                {
                    ArticleSummaryClientOverride asco = this.DataGrid.SelectedItem as ArticleSummaryClientOverride;
                    if (asco != null)
                    {
                        this.EditArticleSummaryClientOverride(asco);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shared by edit and copy: edit only refreshes afterwards, while copy uses the returned
        /// Saved flag to decide whether to add the new object to the list.
        /// </summary>
        private bool EditArticleSummaryClientOverride(ArticleSummaryClientOverride asco)
        {
            ArticleSummaryClientOverrideHandler dw = new ArticleSummaryClientOverrideHandler(_dataCollection);
            dw.AugmentForm(asco);
            dw.Owner = _owner;

            dw.ShowDialog();

            if (dw.Saved)
            {
                this.ResetClientForHiddenSummaries();
                this.RefreshDataGrid();
            }

            return dw.Saved;
        }

        private void ButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGrid.SelectedItem != null)
                {
                    // Create new
                    ArticleSummaryClientOverride asco = new ArticleSummaryClientOverride();
                    // Set base properties
                    asco.IsLoaded = true;
                    // These flags are set on the fresh object before cloning, and the client is
                    // cleared after cloning so the copy does not carry over the source's client.
                    asco.IsStored = false;
                    asco.HasChanged = false;
                    // Clone
                    GenericCloneController.Clone((ArticleSummaryClientOverride)this.DataGrid.SelectedItem, asco);
                    // Reset client
                    asco.Client = null;

                    // Do not create and store object if we should not have a new object
                    if (this.EditArticleSummaryClientOverride(asco))
                    {
                        // This adds the copy after saving and then calls
                        // ResetClientForHiddenSummaries, like the new path.
                        this.ArticleSummaryClientOverrides.Add(asco);
                        // Reached only when the dialog saved; a cancelled copy is never added to
                        // the list.
                        this.ResetClientForHiddenSummaries();
                        this.RefreshDataGrid();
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
                // The confirmation dialog appears only when a row is selected, and deletion
                // proceeds only on OK.
                if (this.DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.ArticleSummaryClientOverride.DisplayName) == MessageBoxResult.OK)
                {
                    ArticleSummaryClientOverride asco = (ArticleSummaryClientOverride)this.DataGrid.SelectedItem;
                    // The override leaves the shared collection, is flagged IsDeleted and passed
                    // to StoringProcessor.HandleStorable, and only then leaves the grid's list.
                    this._dataCollection.ArticleSummaryClientOverrides.Remove(asco);
                    asco.IsDeleted = true;
                    StoringProcessor.HandleStorable(asco);
                    this.ArticleSummaryClientOverrides.Remove(asco);
                    this.RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region DataGrid handling
        public void RefreshDataGrid()
        {
            // List<T> raises no change notifications, so the grid is rebound and its items view
            // refreshed explicitly after every add or remove.
            this.DataGrid.ItemsSource = this.ArticleSummaryClientOverrides;
            this.DataGrid.Items.Refresh();
        }
        #endregion

        #region Private helper
        private void ResetClientForHiddenSummaries()
        {
            // Collects the client of every override with Hide set; with overrides for client A
            // hidden and client B shown, instances owned by A get OwningClient null while B's keep
            // theirs.
            var hiddenClients = this.ArticleSummaryClientOverrides.Where(a => a.Hide).Select(a => a.Client).ToList();

            // With no CurrentStorable this loop throws, and the calling button handler logs the
            // exception.
            foreach (var articleInstance in this.CurrentStorable.ArticleInstances)
            {
                if (hiddenClients.Contains(articleInstance.OwningClient))
                    articleInstance.OwningClient = null;
            }
        }
        #endregion
    }
}
