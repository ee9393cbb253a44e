/*
 * Shows which articles point at one target, either a summary or a single instance, and opens the
 * pointing article for editing. GenerateViewModel merges two sources into one list of private
 * ViewModelReference rows. The first source is the article references whose target hashcode
 * matches the summary, and the second is the container parents returned by
 * ContainerArticleChildrenController. Initialize wires the single edit command, builds the columns
 * and fills the grid, so TargetArticleSummary or TargetArticleInstance should be set before it
 * runs, or the grid stays empty. When both are set, the summary decides which parents are loaded
 * and what is edited.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class ArticleReferencedByUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        public ArticleSummary TargetArticleSummary { get; set; }
        public ArticleInstance TargetArticleInstance { get; set; }
        public RoutedCommand CommandEdit = new RoutedCommand();

        public ArticleReferencedByUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fields are set before HandleCommandBindings and the grid methods because the grid
        /// methods read their configuration from _dataCollection.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            HandleCommandBindings();
            InitializeDatagrid();
            ReRenderDataGrid();
            TranslateControls();
        }

        private void HandleCommandBindings()
        {
            CommandBinding myCommandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(myCommandBinding);
            ButtonEdit.Command = CommandEdit;
        }

        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleReferencedByColumns, true);
        }

        /// <summary>
        /// Does nothing until both a data collection and a target exist. Rows are rebuilt from
        /// GenerateViewModel on each call. The previous selection is put back only if that same
        /// object is in the new list.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (this._dataCollection != null)
            {
                if (TargetArticleSummary != null || TargetArticleInstance != null)
                {
                    var selected = DataGrid.SelectedItem;
                    var items = GenerateViewModel();
                    DataGrid.ItemsSource = null;
                    DataGrid.ItemsSource = items;
                    if (selected != null && DataGrid.Items.Contains(selected))
                        DataGrid.SelectedItem = selected;
                }
            }
        }

        private void TranslateControls()
        {
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            ButtonEdit.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
        }

        /// <summary>
        /// Read-only mode here disables only the edit button.
        /// </summary>
        internal void EnableReadOnlyForm(bool isReadOnly)
        {
            ButtonEdit.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Requires exactly one selected row, matching the single object EditExecuted opens.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Edits the source of the selected row through the shared tab manager. In summary mode
        /// that is the source summary, and in instance mode the source instance. The grid is
        /// rebuilt afterwards, whatever the outcome of the edit.
        /// </summary>
        public void EditExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var viewModelReference = (ViewModelReference)DataGrid.SelectedItem;
                        if (this.TargetArticleSummary != null)
                        TabManager.GetInstantiatedTabManager().EditObject(_owner, _dataCollection, viewModelReference.SourceArticleSummary);
                    else if (this.TargetArticleInstance != null)
                        TabManager.GetInstantiatedTabManager().EditObject(_owner, _dataCollection, viewModelReference.SourceArticleInstance);
                    
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Triggers Edit only when the element under the mouse lies inside a DataGridRow. Other
        /// double-clicks are ignored, and a failed cast is logged.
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

        /// <summary>
        /// Reference rows come first, then container rows, both appended to the same list.
        /// </summary>
        private IEnumerable<ViewModelReference> GenerateViewModel()
        {
            var viewModelReferences = new List<ViewModelReference>();
            GetArticleReferenceItems(ref viewModelReferences);
            GetContainerItems(ref viewModelReferences);

            return viewModelReferences;
        }

        /// <summary>
        /// Applies in summary mode only. Each reference whose target hashcode matches becomes a row
        /// carrying its DefaultAmount. References without a source summary are dropped.
        /// </summary>
        private void GetArticleReferenceItems(ref List<ViewModelReference> referenceItems)
        {
            if (this.TargetArticleSummary != null)
            {
                var sourceArticleReferences = _dataCollection.ArticleReferences.Index.GetIndexed(r => r.TargetArticleSummaryHashcode, TargetArticleSummary.Hashcode).ToList();
                foreach (var sourceArticleReference in sourceArticleReferences)
                {
                    var viewModelReference = new ViewModelReference()
                    {
                        SourceArticleSummary = sourceArticleReference.SourceArticleSummary,
                        TargetArticleSummary = TargetArticleSummary,
                        Amount = sourceArticleReference.DefaultAmount
                    };

                    if (viewModelReference.SourceArticleSummary != null)
                        referenceItems.Add(viewModelReference);
                }
            }
        }

        /// <summary>
        /// Parents are looked up by the summary when one is set, otherwise by the instance.
        /// </summary>
        private void GetContainerItems(ref List<ViewModelReference> referenceItems)
        {
            var containers = new List<ContainerArticleChild>();
            if (this.TargetArticleSummary != null)
                containers.AddRange(ContainerArticleChildrenController.GetParents(_dataCollection, TargetArticleSummary));
            else if (this.TargetArticleInstance != null)
                containers.AddRange(ContainerArticleChildrenController.GetParents(_dataCollection, TargetArticleInstance));

            foreach (var container in containers)
            {
                // Summary-level parents, those with no ParentArticle, become rows carrying the
                // container quantity. When only a summary is set, parents that have a
                // ParentArticle are skipped.
                if (container.ParentArticle == null && this.TargetArticleSummary != null)
                {
                    var viewModelReference = new ViewModelReference()
                    {
                        SourceArticleSummary = container.ParentSummary,
                        TargetArticleSummary = TargetArticleSummary,
                        Amount = container.Quantity
                    };
                    referenceItems.Add(viewModelReference);
                }
                else if (this.TargetArticleInstance != null)
                {
                    // In instance mode each parent becomes a row with its parent article and an
                    // amount fixed at 1. For example, an instance held by two containers yields
                    // two rows, each with amount 1.
                    var viewModelReference = new ViewModelReference()
                    {
                        SourceArticleSummary = container.ParentSummary,
                        TargetArticleSummary = TargetArticleInstance.Summary,
                        SourceArticleInstance = container.ParentArticle,
                        TargetArticleInstance = TargetArticleInstance,
                        Amount = 1
                    };
                    referenceItems.Add(viewModelReference);
                }
            }
        }

        /// <summary>
        /// Row object for the grid. The two column properties show the instance text when an
        /// instance is set, fall back to the summary text, and give null if neither is set.
        /// </summary>
        private class ViewModelReference
        {
            public ArticleSummary SourceArticleSummary { get; set; }
            public ArticleSummary TargetArticleSummary { get; set; }
            public ArticleInstance SourceArticleInstance { get; set; }
            public ArticleInstance TargetArticleInstance { get; set; }
            public decimal Amount { get; set; }

            public string SourceArticleColumn
            {
                get
                {
                    return SourceArticleInstance?.ToString() ?? SourceArticleSummary?.ToString();
                }
            }

            public object TargetArticleColumn
            {
                get
                {
                    return TargetArticleInstance?.ToString() ?? TargetArticleSummary?.ToString();
                }
            }
        }
    }
}
