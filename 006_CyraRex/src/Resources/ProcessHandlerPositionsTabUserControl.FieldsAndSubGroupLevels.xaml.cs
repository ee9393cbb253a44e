/*
 * Manages the positions tab's own state: working-day lists, the routed commands the view binds to,
 * and helpers that refresh sub-group navigation, warehouse labels, availability columns and weight
 * totals. The constructor sets the control as its own DataContext and subscribes to
 * PositionsChanged. CreatePositionSubGroupLevels turns the positions into sub-group items and
 * stacked selection levels. With sub-groups off, that is one flat level. With them on, it builds
 * one level per group on the path to the single selected group, plus a level for that group's
 * children. RefreshPositionSubGroupDetails filters the positions and hands them to
 * PositionSubGroupItemUserControl, choosing the AugmentForm overload by how many sub-groups are
 * selected.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region CreateExtension

        #region Fields
        private List<WorkingDay> _workingDays = new List<WorkingDay>();
        private List<Position> _changedPositions = new List<Position>();
        private List<Position> _changedPositionsAnswer = new List<Position>();
        private bool _fullEdit = true;

        #endregion

        #region Properties

        public List<WorkingDay> RemovedWorkingDays { get; set; } = new List<WorkingDay>();

        #endregion

        #region Commands

        //Positions
        public RoutedCommand CommandRefresh = new RoutedCommand();
        /// <summary>
        /// Each command is its own RoutedCommand object, and WPF routes commands by object
        /// identity. CommandBindings and the XAML that uses them must therefore refer to these
        /// exact instances; a new RoutedCommand would never reach their handlers.
        /// </summary>
        public RoutedCommand CommandAddArticles = new RoutedCommand();
        public RoutedCommand CommandAddArticlesToContainer = new RoutedCommand();
        public RoutedCommand CommandEditOptionalContainerChildren = new RoutedCommand();
        public RoutedCommand CommandCreateAddArticles = new RoutedCommand();
        public RoutedCommand CommandAddPosition = new RoutedCommand();
        public RoutedCommand CommandAddMarkupPosition = new RoutedCommand();
        public RoutedCommand CommandOpenCaseConfigurator = new RoutedCommand();
        public RoutedCommand CommandAddText = new RoutedCommand();
        public RoutedCommand CommandSelectText = new RoutedCommand();
        public RoutedCommand CommandAddTransportInsurance = new RoutedCommand();
        public RoutedCommand CommandChangePositionSubGroup = new RoutedCommand();
        public RoutedCommand CommandAddSubtotal = new RoutedCommand();
        public RoutedCommand CommandAddWrap = new RoutedCommand();
        public RoutedCommand CommandAddLine = new RoutedCommand();
        public RoutedCommand CommandAddSubGroup = new RoutedCommand();
        public RoutedCommand CommandAddSubGroupFromTree = new RoutedCommand();
        public RoutedCommand CommandAddSubGroupChild = new RoutedCommand();
        public RoutedCommand CommandRemoveOldRevisions = new RoutedCommand();
        public RoutedCommand CommandSetIsRequestable = new RoutedCommand();
        public RoutedCommand CommandEditPlannedInstallationDate = new RoutedCommand();
        public RoutedCommand CommandEditPlannedRequestableDate = new RoutedCommand();
        public RoutedCommand CommandSyncTranslationsFromSourceArticleSelection = new RoutedCommand();
        public RoutedCommand CommandSyncNameInfosFromSourceArticleSelection = new RoutedCommand();
        public RoutedCommand CommandSyncPriceSelection = new RoutedCommand();
        public RoutedCommand CommandSyncFromSourceArticleSelection = new RoutedCommand();
        public RoutedCommand CommandSyncFromSourceArticleAll = new RoutedCommand();
        public RoutedCommand CommandEditSubGroup = new RoutedCommand();
        public RoutedCommand CommandReplaceArticle = new RoutedCommand();
        public RoutedCommand CommandReplaceArticleWithAlternative = new RoutedCommand();
        public RoutedCommand CommandSetPositionAlternativeCurrent = new RoutedCommand();
        public RoutedCommand CommandToggleOptionalPosition = new RoutedCommand();
        public RoutedCommand CommandDeleteSubGroup = new RoutedCommand();
        public RoutedCommand CommandMoveSubGroupUp = new RoutedCommand();
        public RoutedCommand CommandMoveSubGroupDown = new RoutedCommand();
        public RoutedCommand CommandFilterPositionsFocusSearch = new RoutedCommand();
        public RoutedCommand CommandFilterPositionsSearch = new RoutedCommand();
        public RoutedCommand CommandFilterPositionsReset = new RoutedCommand();
        public RoutedCommand CommandEditPosition = new RoutedCommand();
        public RoutedCommand CommandCreatePositionRevision = new RoutedCommand();
        public RoutedCommand CommandEditWorkingDaysPositions = new RoutedCommand();
        public RoutedCommand CommandDeletePosition = new RoutedCommand();
        public RoutedCommand CommandDayFactorDiscountPositions = new RoutedCommand();
        public RoutedCommand CommandPositionDiscount = new RoutedCommand();
        public RoutedCommand CommandProcessDiscount = new RoutedCommand();
        public RoutedCommand CommandWarrantyDiscount = new RoutedCommand();
        public RoutedCommand CommandArticleCondition = new RoutedCommand();
        public RoutedCommand CommandDiscountToPrice = new RoutedCommand();
        public RoutedCommand CommandMovePositionUp = new RoutedCommand();
        public RoutedCommand CommandMovePositionDown = new RoutedCommand();
        public RoutedCommand CommandMovePositionLeft = new RoutedCommand();
        public RoutedCommand CommandMovePositionRight = new RoutedCommand();
        public RoutedCommand CommandValidateSelectedPositions = new RoutedCommand();
        public RoutedCommand CommandValidateProcess = new RoutedCommand();
        public RoutedCommand CommandReservePositions = new RoutedCommand();
        public RoutedCommand CommandUnReservePositions = new RoutedCommand();
        /// <summary>
        /// Unlike the fields around it, this command is an auto-property. With DataContext set to
        /// the control itself, a XAML {Binding} path can reach it, because WPF binding resolves
        /// properties but not fields.
        /// </summary>
        public RoutedCommand CommandOpenPositionSubGroup { get; set; } = new RoutedCommand();

        public RoutedCommand CommandShowManufacturer = new RoutedCommand();
        public RoutedCommand CommandShowManufacturerName = new RoutedCommand();
        public RoutedCommand CommandShowArticleNumber = new RoutedCommand();
        public RoutedCommand CommandShowInfo1 = new RoutedCommand();
        public RoutedCommand CommandShowInfo2 = new RoutedCommand();
        public RoutedCommand CommandShowInfo3 = new RoutedCommand();
        public RoutedCommand CommandShowPieces = new RoutedCommand();
        public RoutedCommand CommandShowPerformancePeriod = new RoutedCommand();
        public RoutedCommand CommandShowDayFactor = new RoutedCommand();
        public RoutedCommand CommandShowSerials = new RoutedCommand();
        public RoutedCommand CommandShowDiscount = new RoutedCommand();
        public RoutedCommand CommandShowDayFactorDiscount = new RoutedCommand();
        public RoutedCommand CommandShowWorkingDays = new RoutedCommand();
        public RoutedCommand CommandShowDifferentWorkingDays = new RoutedCommand();
        public RoutedCommand CommandShowProjectNumber = new RoutedCommand();
        public RoutedCommand CommandShowDynamicUnit = new RoutedCommand();

        public RoutedCommand CommandCutPosition = new RoutedCommand();
        public RoutedCommand CommandCopyPosition = new RoutedCommand();
        public RoutedCommand CommandPastePosition = new RoutedCommand();

        public bool EnableCutPosition = true;

        // Visiblity
        public RoutedCommand CommandHidePositionInProcess = new RoutedCommand();
        public RoutedCommand CommandHidePricesOnPrintout = new RoutedCommand();
        public RoutedCommand CommandHidePositionOnPacklist = new RoutedCommand();

        public RoutedCommand CommandToggleIgnoreDispo = new RoutedCommand();
        public RoutedCommand CommandToggleIgnoreForDelivery = new RoutedCommand();

        public RoutedCommand CommandAcceptSuggestedPlannedInstallationDate = new RoutedCommand();
        public RoutedCommand CommandDeclineSuggestedPlannedInstallationDate = new RoutedCommand();

        public RoutedCommand CommandCalculateSellingPriceByTargetMargin = new RoutedCommand();

        public RoutedCommand CommandPositionCopy = new RoutedCommand();
        public RoutedCommand CommandCalculateCashDiscount = new RoutedCommand();

        public RoutedCommand CommandImportRealizzerFile = new RoutedCommand();
        public RoutedCommand CommandImportPythaFile = new RoutedCommand();
        public RoutedCommand CommandImportLiNearFile = new RoutedCommand();
        public RoutedCommand CommandImportEasyRaumFile = new RoutedCommand();
        public RoutedCommand CommandImportSketchUpFile = new RoutedCommand();


        //Edit Position
        public RoutedCommand CommandEditPositionAccount = new RoutedCommand();
        public RoutedCommand CommandEditPositionDayFactor = new RoutedCommand();
        public RoutedCommand CommandEditPositionCostCenter = new RoutedCommand();
        public RoutedCommand CommandEditPositionCounterCostCenter = new RoutedCommand();
        public RoutedCommand CommandEditPositionLinkedProcess = new RoutedCommand();
        public RoutedCommand CommandEditPositionComment = new RoutedCommand();
        public RoutedCommand CommandEditPositionComment2 = new RoutedCommand();

        public RoutedCommand CommandNewArticleSelectionGroup = new RoutedCommand();
        public RoutedCommand CommandEditArticleSelectionGroup = new RoutedCommand();
        public RoutedCommand CommandRemoveArticleSelectionGroup = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup1 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup2 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup3 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup4 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup5 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup6 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup7 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup8 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup9 = new RoutedCommand();
        public RoutedCommand CommandArticleSelectionGroup0 = new RoutedCommand();

        public RoutedCommand CommandExportPrintPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedByTradePackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintNonGroupedPackagingList = new RoutedCommand();

        #region Quick Availability

        public RoutedCommand CommandShowAvailabilities = new RoutedCommand();

        #endregion

        #region Quick Add Setting

        public RoutedCommand CommandQuickAddSettings = new RoutedCommand();

        #endregion

        #region Order lack quantity

        public RoutedCommand CommandOrderLackQuantityRenting = new RoutedCommand();
        public RoutedCommand CommandOrderLackQuantityPurchase = new RoutedCommand();
        public RoutedCommand CommandCancelPositionsOrderLackQuantity = new RoutedCommand();

        #region Dictionary to control sorting in the DataGrid

        /// <summary>
        /// A SortDescriptionCollection keeps its SortDescription entries in order. The first entry
        /// is the primary sort key and later ones break ties. It starts empty.
        /// </summary>
        private SortDescriptionCollection _sortCollection = new SortDescriptionCollection();

        #endregion

        #endregion

        #endregion

        #endregion


        /// <summary>
        /// Keys are matched by ArticleSummary's own Equals and GetHashCode. Only the dictionary
        /// reference is readonly; entries can still be added and removed.
        /// </summary>
        private readonly Dictionary<ArticleSummary, List<PopUpSuggestionEntry>> _summarySuggestions =
            new Dictionary<ArticleSummary, List<PopUpSuggestionEntry>>();

        /// <summary>
        /// Sets up the XAML tree, makes the control its own binding source, and attaches
        /// PositionsChanged once per instance.
        /// </summary>
        public ProcessHandlerPositionsTabUserControl()
        {
            // InitializeComponent creates the named elements from XAML, so it must run before any
            // code here that touches them.
            InitializeComponent();
            // Bindings without an explicit source resolve against this control's properties, and
            // INotifyPropertyChanged on the class lets them update.
            DataContext = this;
            PositionsChanged += PositionsChangedEvent;
        }

        /// <summary>
        /// Shows a warehouse label only when the current process has that warehouse, filling it
        /// from a translated format string with the warehouse name. For example, with a source
        /// warehouse and no target, the source label is visible, the target label is collapsed and
        /// the border stays visible.
        /// </summary>
        private void HandleSourceWarehouseTargetWarehouseLabelTranslationVisibility()
        {
            // Starts as true and becomes false as soon as either label is shown. The border is
            // therefore hidden only when both warehouses are missing or there is no current
            // process.
            bool hideBorder = true;
            if (CurrentProcess != null && CurrentProcess.SourceWarehouse != null)
            {
                LabelSourceWarehouse.Visibility = Visibility.Visible;
                // The translation is used as the composite format for string.Format, and the
                // warehouse name fills placeholder {0}.
                LabelSourceWarehouse.Content = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSourceWarehouseIncludingValue"), CurrentProcess.SourceWarehouse.Name);
                hideBorder = false;
            }
            else
            {
                LabelSourceWarehouse.Visibility = Visibility.Collapsed;
            }

            if (CurrentProcess != null && CurrentProcess.TargetWarehouse != null)
            {
                LabelTargetWarehouse.Visibility = Visibility.Visible;
                LabelTargetWarehouse.Content = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTargetWarehouseIncludingValue"), CurrentProcess.TargetWarehouse.Name);
                hideBorder = false;
            }
            else
            {
                LabelTargetWarehouse.Visibility = Visibility.Collapsed;
            }

            // Collapsed, not Hidden, so an empty border takes no layout space.
            BorderSourceTargetWarehouse.Visibility = hideBorder ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Adds columns for temporary warehouse minimum availabilities to the articles grid. The
        /// grid is rebuilt only when the controller reports that it added columns.
        /// </summary>
        private void CreateTemporaryWarehouseAvailabilityColumns()
        {
            // Uses the dictionary from the first position that has one. If every position has
            // null, or there are no positions, null is passed on to the controller.
            Dictionary<string, decimal> minAvailabilities = _positions.FirstOrDefault(pos => pos.TemporaryWarehouseMinAvailabilities != null)?.TemporaryWarehouseMinAvailabilities;
            List<GridColumnRepresentative> columns = GetColumnsForProcessType();
            if (TemporaryWarehouseAvailabilityController.AddTemporaryWarehouseMinAvailabilityColumns(_dataCollection, minAvailabilities, columns))
            {
                InitializeDataGridArticlesColumns(DataGridArticles, true);
            }
        }

        /// <summary>
        /// Fills the caller's items and levels lists, which are expected to start empty. Items get
        /// one entry per sub-group with its positions. Levels become the stacked selector rows;
        /// each begins with an all-selector entry at index 0 and marks its first and last real
        /// entries.
        /// </summary>
        private void CreatePositionSubGroupLevels(IEnumerable<Position> filteredPositions, List<PositionSubGroupItem> items, List<PositionSubGroupItemLevel> levels)
        {
            // Without sub-groups, every filtered position goes into one item for the general
            // group. A single level lists the all-selector followed by that item, with the item
            // preselected.
            if (!_useSubGroups)
            {
                PositionSubGroupItem generalItem = new PositionSubGroupItem();
                generalItem.Group = _generalGroup;
                generalItem.Positions = filteredPositions.ToList();
                items.Add(generalItem);

                PositionSubGroupItemLevel generalLevel = new PositionSubGroupItemLevel();
                generalLevel.Items = new List<PositionSubGroupItem> { new PositionSubGroupItem { IsAllSelector = true }, generalItem };
                generalLevel.SelectedItem = generalItem;
                levels.Add(generalLevel);
                return;
            }

            // A lookup returns an empty sequence for a missing key. A sub-group without positions
            // therefore gets an empty list instead of throwing.
            ILookup<string, Position> positionsBySubGroup = filteredPositions.ToLookup(pos => pos.SubGroupHashcode);
            // Items follow the groups' Order values, so each level's entries appear in that order
            // too.
            foreach (PositionSubGroup group in PositionSubGroups.OrderBy(psg => psg.Order))
            {
                PositionSubGroupItem item = new PositionSubGroupItem();
                item.Group = group;
                // The arrow is shown when any group names this one as its parent. Hidden keeps the
                // arrow's space, so rows stay aligned whether or not a group has children.
                item.SubArrowVisibility = PositionSubGroups.Any(psg => psg.ParentPositionSubGroupHashcode == group.Hashcode) ? Visibility.Visible : Visibility.Hidden;
                item.Positions = positionsBySubGroup[group.Hashcode].ToList();
                items.Add(item);
            }

            // Null entries are removed before counting, so a list holding one real group and nulls
            // still counts as a single selection.
            SelectedSubGroups.RemoveAll(psg => psg == null);
            // A path is built only for exactly one selected group that is still in
            // PositionSubGroups. Zero, several, or a group no longer present yields null.
            PositionSubGroup selectedGroup = SelectedSubGroups.Count == 1 && PositionSubGroups.Contains(SelectedSubGroups[0]) ? SelectedSubGroups[0] : null;
            List<PositionSubGroup> path = GetPathToSubGroup(PositionSubGroups, selectedGroup);

            // Each group on the path becomes one level, with that group preselected. An empty path
            // adds no levels here.
            for (int index = 0; index < path.Count; index++)
            {
                PositionSubGroup selectedLayerGroup = path[index];
                PositionSubGroupItemLevel level = new PositionSubGroupItemLevel();
                level.SelectedItem = items.FirstOrDefault(item => item.Group.Hashcode == selectedLayerGroup.Hashcode);
                // The all-selector always sits at index 0. From the second level on it carries the
                // previous path group, tying this row to its parent.
                level.Items = new List<PositionSubGroupItem> { new PositionSubGroupItem { IsAllSelector = true } };
                if (index > 0)
                {
                    level.Items[0].Group = path[index - 1];
                }

                // Keeps the selected group's siblings, meaning items whose parent hashcode equals
                // the selected one's. If both are roots, or nothing was selected, the item is
                // kept. For example, with roots A and B and C under A, path [A, C] gives level 0 =
                // [All, A, B] and level 1 = [All(A), C].
                level.Items.AddRange(items.Where(item =>
                {
                    bool hasParent = !string.IsNullOrEmpty(item.Group.ParentPositionSubGroupHashcode)
                        || (level.SelectedItem != null && !string.IsNullOrEmpty(level.SelectedItem.Group.ParentPositionSubGroupHashcode));
                    if (hasParent && level.SelectedItem != null)
                    {
                        return item.Group.ParentPositionSubGroupHashcode == level.SelectedItem.Group.ParentPositionSubGroupHashcode;
                    }
                    return true;
                }));
                // The selected item always passes its own sibling test, so index 1 exists whenever
                // a selected item was found.
                level.Items[1].IsFirst = true;
                level.Items.Last().IsLast = true;
                levels.Add(level);
            }

            // The next level offers the children of the last path group, or the root groups when
            // there is no path.
            IEnumerable<PositionSubGroupItem> childItems;
            if (path.Count > 0)
            {
                // This query is deferred, so it runs again at each of Count() and AddRange below.
                childItems = items.Where(i => i.Group.ParentPositionSubGroupHashcode == path.Last().Hashcode);
            }
            else
            {
                childItems = items.Where(i => string.IsNullOrEmpty(i.Group.ParentPositionSubGroupHashcode));
            }

            // A child level is added only when children exist, and it starts with the all-selector
            // chosen. For example, path [A] with child C adds [All, C] with All selected.
            if (childItems.Count() > 0)
            {
                PositionSubGroupItemLevel childLevel = new PositionSubGroupItemLevel();
                childLevel.Items = new List<PositionSubGroupItem> { new PositionSubGroupItem { IsAllSelector = true } };
                childLevel.SelectedItem = childLevel.Items[0];
                childLevel.Items.AddRange(childItems);
                childLevel.Items[1].IsFirst = true;
                childLevel.Items.Last().IsLast = true;
                levels.Add(childLevel);
            }
        }

        /// <summary>
        /// Pushes the current positions into the sub-group detail control.
        /// </summary>
        private void RefreshPositionSubGroupDetails()
        {
            // Without sub-groups, all positions go to the detail control together with the process
            // discount, and the level building is skipped.
            if (!_useSubGroups)
            {
                PositionSubGroupItemUserControl.AugmentForm(_positions.ToList(), _processDiscount);
                return;
            }

            // Save runs on the detail control before any AugmentForm call below replaces its
            // content. Moving it later would make it act on the new content instead.
            PositionSubGroupItemUserControl.Save();
            List<PositionSubGroupItem> items = new List<PositionSubGroupItem>();
            List<PositionSubGroupItemLevel> levels = new List<PositionSubGroupItemLevel>();
            CreatePositionSubGroupLevels(_positions, items, levels);
            // Only the positions kept by FilterPositionsBySubGroup reach the detail control in the
            // sub-group case.
            List<Position> filteredPositions = FilterPositionsBySubGroup(_positions);
            SelectedSubGroups.RemoveAll(psg => psg == null);
            // With exactly one selected group, the overload that takes the group is used. No
            // selection, or several, falls through to the overload without a group.
            if (SelectedSubGroups != null && SelectedSubGroups.Count == 1)
            {
                PositionSubGroup selectedGroup = SelectedSubGroups.First();
                PositionSubGroupItemUserControl.AugmentForm(PositionSubGroups, selectedGroup, filteredPositions, _processDiscount);
                return;
            }

            PositionSubGroupItemUserControl.AugmentForm(PositionSubGroups, filteredPositions, _processDiscount);
        }

        /// <summary>
        /// Computes net and gross weight and volume over the given positions and writes them to the
        /// labels. The weight icons receive the raw values.
        /// </summary>
        private void RenderWeight(IEnumerable<Position> positions)
        {
            decimal netWeight = Process.CalculateTotalNetWeight(positions);
            decimal netVolume = Process.CalculateTotalNetVolume(positions);
            decimal grossWeight = Process.CalculateTotalGrossWeight(positions);
            decimal grossVolume = Process.CalculateTotalGrossVolume(positions);

            NetWeightIconUserControlArticles.SetIcon(_dataCollection, netWeight);
            // "N2" formats with group separators and two decimals in the current culture. For
            // example, 1234.5 shows as "1,234.50 kg" under en-US.
            LabelArticlesNetWeight.Content = string.Format("{0} kg", netWeight.ToString("N2"));
            LabelArticlesNetVolume.Content = string.Format("{0} m³", netVolume.ToString("N2"));
            GrossWeightIconUserControlArticles.SetIcon(_dataCollection, grossWeight);
            LabelArticlesGrossWeight.Content = string.Format("{0} kg", grossWeight.ToString("N2"));
            LabelArticlesGrossVolume.Content = string.Format("{0} m³", grossVolume.ToString("N2"));
        }
    }
}
