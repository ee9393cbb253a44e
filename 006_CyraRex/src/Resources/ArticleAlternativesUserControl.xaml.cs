/*
 * Lists the articles linked to one article summary as alternatives, and lets the user add, edit
 * and remove those links through a data grid, buttons, the Delete key and a context menu.
 * Initialize has to run after the constructor, because the command bindings, columns and
 * translations all need the DataCollection. AugmentForm then sets the current article and
 * refreshes the grid. Every command that changes data first updates
 * DataCollection.ArticleAlternatives, then passes the link to StoringProcessor.HandleStorable, and
 * finally calls ReRenderDataGrid. ReRenderDataGrid rebuilds the rows and refills
 * _articleAlternatives, which the remove command searches.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleAlternativesUserControl.xaml
    /// </summary>
    public partial class ArticleAlternativesUserControl : UserControl
    {
        private Window _owner;
        public ArticleSummary CurrentStorable { get; set; }
        private DataCollection _dataCollection;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Maps command names to commands. ResourcesContextMenu receives this map and builds the
        /// grid's context menu from it.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Holds every link in which the current article is either the source or the target. It is
        /// filled by ReRenderDataGrid, so it only reflects the state at the last render.
        /// </summary>
        private List<ArticleAlternative> _articleAlternatives;

        private ResourcesContextMenu _contextMenu;

        //create new Commands
        public RoutedCommand CommandMultiNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// Must run only once: Dictionary.Add throws on a duplicate key, so a second call would
        /// fail. The context menu is created last so that the map already holds all three commands.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cmMultiNew = new CommandBinding(CommandMultiNew, MultiNewExecuted);
            CommandBindings.Add(cmMultiNew);
            _commandCollection.Add("CommandMultiNew", CommandMultiNew);
            ButtonMultiNew.Command = CommandMultiNew;

            CommandBinding cmEdit = new CommandBinding(CommandEdit, CommandEdit_Executed, CanEdit);
            CommandBindings.Add(cmEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            ButtonEdit.Command = CommandEdit;

            CommandBinding cmRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(cmRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            ButtonDelete.Command = CommandRemove;
            // The Delete key runs the same command as the button, so CanDelete also applies to the
            // key press.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);

            //create contextmenu
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing looks up a single SelectedItem, so it is enabled only when exactly one row
            // is selected.
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Read-only mode and an empty selection both disable removal.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
        }

        private void MultiNewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The chooser offers only regular and container variations, and only the article
                // types that GetPossibleArticleAlternativeTypes allows for the current article's
                // type.
                var possibleVariations = new List<ArticleVariation>() { ArticleVariation.Regular, ArticleVariation.Container };
                var handler = new ArticleChooseHandler(_dataCollection, possibleVariations, ArticleType.GetPossibleArticleAlternativeTypes(CurrentStorable.ArticleType), true, null, true);
                handler.Owner = _owner;
                handler.IsMultiselect = true;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // Each chosen summary becomes its own bidirectional link, with the current
                    // article as the source. For example, picking three articles stores three
                    // links, and the grid is redrawn once after the loop.
                    foreach (var summary in handler.CurrentArticleSummaries)
                    {
                        var alternative = new ArticleAlternative();
                        alternative.SourceArticleSummary = this.CurrentStorable;
                        alternative.TargetArticleSummary = summary;
                        alternative.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        alternative.IsBidirectional = true;
                        _dataCollection.ArticleAlternatives.Add(alternative);

                        alternative.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        StoringProcessor.HandleStorable(alternative);
                    }
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEdit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var targetSummary = DataGrid.SelectedItem as ArticleSummary;
                // A link may be stored in either direction, so the lookup first tries the current
                // article as the source and then as the target. If neither exists, the command
                // does nothing.
                var storable = _dataCollection.ArticleAlternatives.FirstOrDefault(aa => aa.SourceArticleSummaryHashcode == CurrentStorable.Hashcode && aa.TargetArticleSummaryHashcode == targetSummary.Hashcode);
                if (storable == null) { storable = _dataCollection.ArticleAlternatives.FirstOrDefault(aa => aa.SourceArticleSummaryHashcode == targetSummary.Hashcode && aa.TargetArticleSummaryHashcode == CurrentStorable.Hashcode); }

                if (storable != null)
                {
                    var handler = new ArticleAlternativeHandler(_dataCollection, storable);
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The confirmation dialog is shown once for the whole selection. With no selected
                // item, nothing is asked or removed.
                if (this.DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.ArticleAlternative.DisplayName) == MessageBoxResult.OK)
                {
                    for (int i = 0; i < this.DataGrid.SelectedItems.Count; i++)
                    {
                        var articleSummary = (ArticleSummary)DataGrid.SelectedItems[i];
                        // Takes the first link in the cached list whose source or target is this
                        // row's article. The Contains check ensures the link is still in the
                        // collection before it is removed, flagged as deleted and stored.
                        var alternative = _articleAlternatives.FirstOrDefault(a => a.TargetArticleSummaryHashcode == articleSummary.Hashcode || a.SourceArticleSummaryHashcode == articleSummary.Hashcode);
                        if (alternative != null && _dataCollection.ArticleAlternatives.Contains(alternative))
                        {
                            _dataCollection.ArticleAlternatives.Remove(alternative);
                            alternative.IsDeleted = true;
                            StoringProcessor.HandleStorable(alternative);
                        }
                    }
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public ArticleAlternativesUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: commands and the context menu need _dataCollection, and the columns
        /// must exist before the first render fills rows.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;

            HandleCommandBindings();
            InitializeDatagrid();
            this.ReRenderDataGrid();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            translator.TranslateButton(this.ButtonMultiNew, "ButtonMultiNew");
            translator.TranslateButton(this.ButtonEdit, "ButtonEdit");
            translator.TranslateButton(this.ButtonDelete, "ButtonDelete");
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Only the new and delete buttons are disabled here. CanDelete also reads IsReadOnly, so
        /// the Delete key and context menu are blocked too, while editing still depends on CanEdit
        /// alone.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonMultiNew.IsEnabled = !isReadOnly;
        }

        private void InitializeDatagrid()
        {
            this.DataGrid.Columns.Clear();
            // The columns come from the configuration's ArticleAlternativeSummaryColumns.
            this.DataGrid.RenderDataGridColumns(_dataCollection.Configuration.ArticleAlternativeSummaryColumns, true, 0);
        }

        public void AugmentForm(ArticleSummary summary)
        {
            CurrentStorable = summary;
            this.ReRenderDataGrid();
        }

        /// <summary>
        /// Remembers the selected item, rebuilds the rows for the current article, and restores the
        /// selection when possible. Nothing happens before Initialize has set _dataCollection.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                _selected = this.DataGrid.SelectedItem;

                if (CurrentStorable != null)
                {
                    _articleAlternatives = _dataCollection.ArticleAlternatives.Where(ar => ar.SourceArticleSummaryHashcode == CurrentStorable.Hashcode || ar.TargetArticleSummaryHashcode == CurrentStorable.Hashcode).ToList();
                    // Example with current article A: a link A→B shows B, a bidirectional link C→A
                    // shows C, and a one-way link D→A is left out.
                    var hashcodes = _articleAlternatives.Where(aa => aa.SourceArticleSummaryHashcode == CurrentStorable.Hashcode).Select(aa => aa.TargetArticleSummaryHashcode).ToList();
                    hashcodes.AddRange(_articleAlternatives.Where(aa => aa.TargetArticleSummaryHashcode == CurrentStorable.Hashcode && aa.IsBidirectional).Select(aa => aa.SourceArticleSummaryHashcode).ToList());

                    var articleSummaries = _dataCollection.ArticleSummaries[hashcodes];
                    // Sets TempIsBidirectional to true on a row if any bidirectional link touches
                    // that article at either end.
                    articleSummaries.ToList().ForEach(s => s.TempIsBidirectional = _articleAlternatives.Any(aa => aa.IsBidirectional && (aa.TargetArticleSummaryHashcode == s.Hashcode || aa.SourceArticleSummaryHashcode == s.Hashcode)));

                    // Clearing ItemsSource first makes the grid reload even when the same
                    // collection is assigned again.
                    this.DataGrid.ItemsSource = null;
                    this.DataGrid.ItemsSource = articleSummaries;
                }
                // The selection is restored only if the same object is still among the rows. When
                // CurrentStorable is null, the grid keeps its previous rows.
                if (_selected != null)
                {
                    if (DataGrid.Items.Contains(_selected))
                    {
                        this.DataGrid.SelectedItem = _selected;
                    }
                }
            }
        }

        /// <summary>
        /// Carries the selection across the ItemsSource reset in ReRenderDataGrid.
        /// </summary>
        object _selected = null;

        /// <summary>
        /// Provides Editmode of row double clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Editing opens only when the double-click lands inside a row, not on the header
                // or on empty grid space.
                if (e.MouseDevice.DirectlyOver is FrameworkElement)
                {
                    if ((e.MouseDevice.DirectlyOver as FrameworkElement).FindAncestor<DataGridRow>() != null)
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
    }
}
