/*
 * Shows a set of processes as a multi-select tree and keeps a flat set of the processes that lie
 * under the selected nodes. Initialize must run first, since it supplies the data collection and
 * selection list that every later call uses. AugmentForm then loads a project's processes or takes
 * a given list, and RerenderTreeViewProcesses rebuilds all nodes from Processes. Regular and
 * additional processes are nested by variation, warehouse and production type, while invoice-like
 * variations sit under one invoice node by warehouse and production type. Each rebuild restores
 * the earlier selection by matching node Uids, each selection change recomputes SelectedProcesses
 * and raises OnSelectionChanged, and double-clicking a process opens it for editing if the user
 * holds the edit right.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Models;
using static IxriNo.DataWarehouse.Controller.Extensions;
using static IxriNo.Visuals.Controller.Extensions;

namespace IxriNo.Visuals.Resources
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
    /// <summary>
    /// Interaktionslogik für TreeViewProcesses.xaml
    /// </summary>
    public partial class TreeViewProcesses
    {
        /// <summary>
        /// Set by Initialize; read by AugmentForm, every rebuild for translations, and the edit
        /// path for rights and the handler call.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        private ProcessProject _processProject;
        /// <summary>
        /// When true, edits open as a dialog and the tree rebuilds after a save; when false, the
        /// opened handler is passed to OnProcessHandlerOpened subscribers instead.
        /// </summary>
        public bool ShowProcessHandlerDialog { get; set; }


        public List<Process> Processes { get; set; }
        public StorableDictionary<Process> SelectedProcesses { get; set; }

        /// <summary>
        /// Bound as the tree's ItemsSource, so clearing and refilling it replaces the visible nodes
        /// without rebinding.
        /// </summary>
        private ObservableCollection<TreeViewItem> _treeViewItems;
        /// <summary>
        /// The nodes currently selected, kept in step with the control by TreeView_OnSelecting and
        /// rebuilt on each rerender; FilterSelectedProcesses walks these to fill SelectedProcesses.
        /// </summary>
        private List<TreeViewItem> _selectedTreeViewItems;
        /// <summary>
        /// Processes with these eight variations go under the invoice node and keep their
        /// parent-child links via HierarchyProcessParentHashcode; all other variations go under the
        /// regular or additional group.
        /// </summary>
        private List<ProcessVariation> _invoiceVariations = new List<ProcessVariation> { ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote };


        private ContextMenu _processContextMenu;

        public event EventHandler<IEnumerable<Process>> OnSelectionChanged;
        public event EventHandler<IEnumerable<Process>> OnProcessesChanged;
        /// <summary>
        /// Raised only when ShowProcessHandlerDialog is false, carrying the result of OpenProcess.
        /// </summary>
        public event EventHandler<IStorableHandler<Process>> OnProcessHandlerOpened;

        public TreeViewProcesses()
        {
            InitializeComponent();
            ShowProcessHandlerDialog = true;
        }

        /// <summary>
        /// Creates fresh empty process lists and selection state, so calling it again drops any
        /// earlier selection.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Processes = new List<Process>();
            SelectedProcesses = new StorableDictionary<Process>();
            _selectedTreeViewItems = new List<TreeViewItem>();

            InitializeProcessesTreeView();
        }

        private void InitializeProcessesTreeView()
        {
            _treeViewItems = new ObservableCollection<TreeViewItem>();

            TreeView.ItemsSource = _treeViewItems;
        }

        /// <summary>
        /// A null project renders an empty tree; otherwise the project's processes are first
        /// appended to the data collection and then taken from it.
        /// </summary>
        public void AugmentForm(ProcessProject processProject, ContextMenu processContextMenu = null)
        {
            _processProject = processProject;
            _processContextMenu = processContextMenu;

            var processes = new List<Process>();

            if (processProject != null)
            {
                // Single quotes in the hashcode are doubled so the value stays inside the quoted
                // literal of the filter text.
                _dataCollection.AppendProcesses($"ProcessProjectHashcode='{processProject.Hashcode?.Replace("'", "''")}'");

                // Filters the whole loaded collection rather than using what was just appended, so
                // processes loaded earlier for the same project are included too.
                processes = _dataCollection.Processes.Where(p => p.ProcessProjectHashcode == processProject.Hashcode).ToList();
            }

            RerenderTreeViewProcesses(processes);
        }

        /// <summary>
        /// Leaves _processProject as it was; only the context menu and the process list change.
        /// </summary>
        public void AugmentForm(List<Process> processes, ContextMenu processContextMenu = null)
        {
            _processContextMenu = processContextMenu;

            RerenderTreeViewProcesses(processes);
        }

        /// <summary>
        /// Passing null keeps the current Processes, which is how the edit path redraws after a
        /// save.
        /// </summary>
        public void RerenderTreeViewProcesses(List<Process> processes = null)
        {
            if (processes != null)
            {
                Processes = processes;
            }
            if (Processes == null)
            {
                Processes = new List<Process>();
            }

            // A copy is needed because the list is cleared next and every node is rebuilt as a new
            // object; old selections are matched to new nodes by Uid only.
            var preSelectedItems = _selectedTreeViewItems.ToList();
            var selectedItems = new List<TreeViewItem>();
            _selectedTreeViewItems.Clear();

            // Non-invoice processes are built with only a key selector, so each is treated as its
            // own top-level entry here.
            var hierarchyItems = Processes.Where(p => !_invoiceVariations.Contains(p.ProcessVariation))
                .OrderBy(p => p.IsAdditionalProcess).ThenBy(p => p.ProcessType).ThenBy(p => p.ProcessVariation)
                .BuildHierarchyFromFlatList(p => p.Hashcode);

            var invoiceItem = Processes.Where(p => _invoiceVariations.Contains(p.ProcessVariation))
                .OrderBy(p => p.IsAdditionalProcess).ThenBy(p => p.ProcessType).ThenBy(p => p.ProcessVariation);

            // Invoice processes are linked to their parent processes, so a credit note, for
            // example, can sit as a child under its invoice.
            var invoiceTree = invoiceItem.BuildHierarchyFromFlatList(p => p.Hashcode, p => p.HierarchyProcessParentHashcode);

            var termTreeViewItems = new List<TreeViewItem>();
            var rootItem = new TreeViewItem
            {
                Header = _dataCollection.GetTranslation("All")
            };


            // Yields one group node per IsAdditionalProcess value present, so a list with only
            // regular processes gets no additional group.
            foreach (var isAdditionalProcessGroup in hierarchyItems.GroupBy(g => g.Item.IsAdditionalProcess))
            {
                var isAdditionalProcessGroupItem = new TreeViewItem();
                isAdditionalProcessGroupItem.Header = isAdditionalProcessGroup.Key ? _dataCollection.GetTranslation("GridAdditionalProcessConfirmations") : _dataCollection.GetTranslation("GridRegularProcessConfirmations");
                isAdditionalProcessGroupItem.DataContext = isAdditionalProcessGroup.Key;
                // A fixed Uid lets this group node be found again after a rebuild; the Uid of
                // every node below it starts with this value.
                isAdditionalProcessGroupItem.Uid = isAdditionalProcessGroup.Key ? $"isAdditionalProcessGroup=TRUE" : $"isAdditionalProcessGroup=FALSE";
                isAdditionalProcessGroupItem.IsSelected = preSelectedItems.Any(i => i.Uid == isAdditionalProcessGroupItem.Uid);
                isAdditionalProcessGroupItem.IsExpanded = true;

                if (isAdditionalProcessGroupItem.IsSelected)
                {
                    selectedItems.Add(isAdditionalProcessGroupItem);
                }

                BuildHierarchyItems(isAdditionalProcessGroupItem, isAdditionalProcessGroup.ToList(), preSelectedItems, selectedItems);

                rootItem.Items.Add(isAdditionalProcessGroupItem);
            }

            if (invoiceTree.Count > 0)
            {
                // The top-level invoice nodes are sorted again by the same keys so the variation
                // grouping below follows that order.
                invoiceTree = invoiceTree.OrderBy(g => g.Item.IsAdditionalProcess).ThenBy(g => g.Item.ProcessType).ThenBy(g => g.Item.ProcessVariation).ToList();
                var invoiceGroupItem = new TreeViewItem();
                invoiceGroupItem.Header = _dataCollection.GetTranslation("GridInvoices");
                invoiceGroupItem.Uid = $"InvoicesRoot";
                invoiceGroupItem.IsSelected = preSelectedItems.Any(i => i.Uid == invoiceGroupItem.Uid);
                invoiceGroupItem.IsExpanded = true;

                if (invoiceGroupItem.IsSelected)
                {
                    selectedItems.Add(invoiceGroupItem);
                }

                BuildHierarchyItems(invoiceGroupItem, invoiceTree, preSelectedItems, selectedItems);

                rootItem.Items.Add(invoiceGroupItem);
            }
            // The "All" root has no Uid assigned and is never matched against earlier selections;
            // it is selected only by the fallback below.
            termTreeViewItems.Add(rootItem);


            _treeViewItems.Clear();
            _treeViewItems.AddRange(termTreeViewItems);

            // If no earlier node matched, for example on the first render, the root is selected,
            // and since FilterSelectedProcesses walks the whole subtree every shown process
            // becomes selected.
            if (selectedItems.Any())
            {
                foreach (var i in selectedItems)
                {
                    TreeView.SelectedItems.Add(i);
                }

                _selectedTreeViewItems.AddRange(selectedItems);

            }
            else
            {
                TreeView.SelectedItems.Add(rootItem);

                _selectedTreeViewItems.Add(rootItem);
            }

            // Recomputes SelectedProcesses for the new nodes but raises no OnSelectionChanged.
            FilterSelectedProcesses();
        }

        /// <summary>
        /// Called once per group node; each process item is a top-level hierarchy node whose
        /// children are built recursively by BuildProcessTreeViewItem.
        /// </summary>
        private void BuildHierarchyItems(TreeViewItem parentItem, List<HierarchyTree<string, Process>> isAdditionalProcessGroup, List<TreeViewItem> preSelectedItems, List<TreeViewItem> newSelectedItems)
        {
            foreach (var processVariationGroup in isAdditionalProcessGroup.GroupBy(g => g.Item.ProcessVariation))
            {
                var processVariation = processVariationGroup.Key;
                TreeViewItem processVariationItem = null;
                // Invoice variations get no variation node, so their warehouse nodes attach
                // directly to the invoice group node.
                if (!_invoiceVariations.Contains(processVariation))
                {
                    processVariationItem = new TreeViewItem();
                    processVariationItem.Header = processVariation.DisplayNameTranslated;
                    processVariationItem.DataContext = processVariation;
                    processVariationItem.Uid = processVariation.TranslationKey;
                    processVariationItem.IsExpanded = true;
                    processVariationItem.IsSelected = preSelectedItems.Any(i => i.Uid == processVariationItem.Uid);
                    if (processVariationItem.IsSelected)
                    {
                        newSelectedItems.Add(processVariationItem);
                    }
                }
                // Warehouses are grouped across the whole list, not just the current variation;
                // the variation check further down keeps only matching processes, and the
                // empty-node checks drop warehouses without any.
                foreach (var warehouseGroup in isAdditionalProcessGroup.GroupBy(g => g.Item.SourceWarehouse))
                {
                    var warehouse = warehouseGroup.Key;

                    // Processes without a warehouse are grouped under a placeholder whose Hashcode
                    // is null; the item's Uid still carries its parent and variation.
                    if (warehouse == null)
                    {
                        warehouse = new Warehouse();
                        warehouse.Hashcode = null;
                        warehouse.Name = _dataCollection.GetTranslation("UndefinedObject");
                    }

                    var warehouseItem = new TreeViewItem();
                    warehouseItem.Header = warehouse.Name;
                    warehouseItem.DataContext = warehouse;
                    // The variation key in the Uid keeps a warehouse distinct per variation, e.g.
                    // "isAdditionalProcessGroup=FALSE|<variation key>|<warehouse hash>"; a null
                    // Hashcode leaves the last segment empty.
                    warehouseItem.Uid = $"{parentItem.Uid}|{processVariation.TranslationKey}|{warehouse.Hashcode}";
                    warehouseItem.IsExpanded = true;
                    warehouseItem.IsSelected = preSelectedItems.Any(i => i.Uid == warehouseItem.Uid);

                    if (warehouseItem.IsSelected)
                    {
                        newSelectedItems.Add(warehouseItem);
                    }
                    foreach (var productionTypeGroup in warehouseGroup.GroupBy(g => g.Item.EventProductionType))
                    {
                        var productionType = productionTypeGroup.Key;
                        // Processes without a production type get a placeholder just like missing
                        // warehouses, with a null Hashcode.
                        if (productionType == null)
                        {
                            productionType = new ProductionType();
                            productionType.Hashcode = null;
                            productionType.Name = _dataCollection.GetTranslation("UndefinedObject");
                        }

                        var productionTypeItem = new TreeViewItem();
                        productionTypeItem.Header = productionType.Name;
                        productionTypeItem.DataContext = productionType;
                        // Extends the warehouse Uid with the production type hashcode, so the same
                        // production type under another warehouse or variation gets a different
                        // Uid.
                        productionTypeItem.Uid = $"{warehouseItem.Uid}|{productionType.Hashcode}";
                        productionTypeItem.IsExpanded = true;
                        productionTypeItem.IsSelected = preSelectedItems.Any(i => i.Uid == productionTypeItem.Uid);

                        if (productionTypeItem.IsSelected)
                        {
                            newSelectedItems.Add(productionTypeItem);
                        }
                        foreach (var process in productionTypeGroup)
                        {
                            // Only processes of the variation being built are placed here; the
                            // others in this production-type group belong to another pass of the
                            // outer loop.
                            if (process.Item.ProcessVariation == processVariation)
                            {
                                BuildProcessTreeViewItem(productionTypeItem, process, preSelectedItems, newSelectedItems);
                            }
                        }
                        // Production types and warehouses with no matching process are left out,
                        // which hides the empty nodes that grouping across all variations would
                        // create.
                        if (productionTypeItem.Items.Count > 0)
                        {
                            warehouseItem.Items.Add(productionTypeItem);
                        }

                    }
                    if (warehouseItem.Items.Count > 0)
                    {
                        if (processVariationItem == null)
                        {
                            parentItem.Items.Add(warehouseItem);
                        }
                        else
                        {
                            processVariationItem.Items.Add(warehouseItem);
                        }
                    }
                }
                if (processVariationItem != null && processVariationItem.Items.Count > 0)
                {
                    parentItem.Items.Add(processVariationItem);
                }

            }
        }

        /// <summary>
        /// Adds one process node under the parent, then recurses into its hierarchy children, so a
        /// subtree is added in full before it is attached.
        /// </summary>
        private void BuildProcessTreeViewItem(TreeViewItem parent, HierarchyTree<string, Process> hierarchyProcess, List<TreeViewItem> selectedItems, List<TreeViewItem> newSelectedItems)
        {
            var processItem = new TreeViewItem();
            processItem.Header = hierarchyProcess.Item.ProcessType.ShortDisplayName + " | " + hierarchyProcess.Item.ProcessVariation.DisplayShortName + " | " + hierarchyProcess.Item.EventName + " | " + hierarchyProcess.Item.Identifier;
            processItem.DataContext = hierarchyProcess.Item;
            // Uses the process hashcode alone, so a selected process is found again after a
            // rebuild wherever it is placed in the tree.
            processItem.Uid = hierarchyProcess.Item.Hashcode;
            processItem.IsExpanded = true;
            processItem.IsSelected = selectedItems.Any(i => i.Uid == processItem.Uid);
            // Every process node shares the same menu instance passed to AugmentForm, which may be
            // null.
            processItem.ContextMenu = _processContextMenu;
            if (processItem.IsSelected)
            {
                newSelectedItems.Add(processItem);
            }

            foreach (var child in hierarchyProcess.Children)
            {
                BuildProcessTreeViewItem(processItem, child, selectedItems, newSelectedItems);
            }

            parent.Items.Add(processItem);
        }

        /// <summary>
        /// Applies the control's pending changes to _selectedTreeViewItems, then rebuilds
        /// SelectedProcesses from that list; errors are logged and not rethrown.
        /// </summary>
        private void TreeView_OnSelecting(object sender, SelectionChangedCancelEventArgs e)
        {
            try
            {
                var selectedTreeViewItems = e.ItemsToSelect.OfType<TreeViewItem>().ToList();
                var unselectedTreeViewItems = e.ItemsToUnSelect.OfType<TreeViewItem>().ToList();

                _selectedTreeViewItems.AddRange(selectedTreeViewItems);
                // Removal runs after the add, so a node listed in both sets ends up unselected.
                _selectedTreeViewItems.RemoveAll(t => unselectedTreeViewItems.Contains(t));

                FilterSelectedProcesses();
                OnSelectionChanged?.Invoke(this, SelectedProcesses);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Starts from an empty set on each call, so SelectedProcesses reflects only the nodes
        /// selected now.
        /// </summary>
        private void FilterSelectedProcesses()
        {
            SelectedProcesses.Clear();
            foreach (var treeViewItem in _selectedTreeViewItems)
            {
                GetAllSelectedProcessesRecursive(treeViewItem);
            }
        }

        /// <summary>
        /// Selecting a group node selects every process beneath it; a process reached from more
        /// than one selected node goes through AddUnique.
        /// </summary>
        private void GetAllSelectedProcessesRecursive(TreeViewItem parent)
        {
            if (parent.DataContext is Process selectedProcess)
            {
                SelectedProcesses.AddUnique(selectedProcess);
            }
            foreach (var child in parent.Items.OfType<TreeViewItem>().ToList())
            {
                GetAllSelectedProcessesRecursive(child);
            }
        }

        /// <summary>
        /// The element under the mouse carries the TreeViewItem as its DataContext because the
        /// nodes themselves are the items in ItemsSource.
        /// </summary>
        void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var element = e.MouseDevice.DirectlyOver;
                if (element != null)
                {
                    if (element is FrameworkElement frameworkElement)
                    {
                        if (frameworkElement.DataContext is TreeViewItem treeViewItem)
                        {
                            // Group, variation, warehouse and production type nodes hold other
                            // objects as DataContext, so only process nodes can be edited.
                            if (treeViewItem.DataContext is Process process)
                            {
                                // Without the EDIT right on processes nothing happens, and the
                                // event is left unhandled for the control.
                                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT"))
                                {
                                    e.Handled = true;
                                    EditProcess(process);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// A save in dialog mode redraws the tree from the current Processes list, keeping the
        /// selection by Uid, and then notifies OnProcessesChanged subscribers.
        /// </summary>
        private void EditProcess(Process process)
        {
            if (process != null)
            {
                var result = Di.Get<IProcessHandlerManager>().OpenProcess(_owner, _dataCollection, process, ShowProcessHandlerDialog);
                if (ShowProcessHandlerDialog)
                {
                    if (result.Saved)
                    {
                        RerenderTreeViewProcesses();
                        OnProcessesChanged?.Invoke(this, Processes);
                    }
                }
                else
                {
                    OnProcessHandlerOpened?.Invoke(this, result);
                }
            }
        }
    }
}
