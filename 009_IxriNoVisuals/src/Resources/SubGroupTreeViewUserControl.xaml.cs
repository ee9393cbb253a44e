/*
 * Shows a flat list of sub-groups as a WPF tree, lets the user select, drag and drop them, and
 * turns a chosen sub-group template into new groups. Initialize stores the data collection,
 * translates the buttons, registers the tree for drag and drop and hooks the window's Closed event
 * so Close can undo that registration. AugmentForm replaces Groups, rebuilds the tree under a
 * synthetic "Alle" item and restores the selection by Hashcode. SelectedGroups follows user
 * selection through the Selecting handler, and _disableSelecting mutes that handler while code
 * sets the selection. The command pre- and post-processors hand Groups or SelectedGroups to
 * commands and add cloned template groups afterwards.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for SubGroupTreeViewUserControl.xaml
    /// </summary>
    public partial class SubGroupTreeViewUserControl : UserControl, ICommandPreProcessor, ICommandPostProcessor
    {
        /// <summary>
        /// Set by Initialize and read by Translate to get the translator, so Initialize stores it
        /// before translating.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Registered under the name EnableEditing and read and written through EditingEnabled. It
        /// defaults to true, and every change goes to OnEnableEditingChanged.
        /// </summary>
        public static readonly DependencyProperty EnableEditingProperty =
            DependencyProperty.Register("EnableEditing", typeof(bool), typeof(SubGroupTreeViewUserControl),
                new PropertyMetadata(true, OnEnableEditingChanged));

        public bool EditingEnabled
        {
            get => (bool)GetValue(EnableEditingProperty);
            set => SetValue(EnableEditingProperty, value);
        }

        /// <summary>
        /// False collapses the button panel and true shows it again. Exceptions are logged instead
        /// of being rethrown into the property system.
        /// </summary>
        private static void OnEnableEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var treeViewPurchaseListsUserControl = d as SubGroupTreeViewUserControl;
                if (treeViewPurchaseListsUserControl != null)
                {
                    if (!(bool)e.NewValue)
                    {
                        treeViewPurchaseListsUserControl.DisableButtons();
                    }
                    else
                    {
                        treeViewPurchaseListsUserControl.EnableButtons();
                    }
                }
            }
            catch (Exception E)
            {
                E.Log();
            }
        }

        /// <summary>
        /// DataContext = this lets the XAML bind to the control's own properties. Because true is
        /// also the metadata default, the assignment below does not change the effective value.
        /// </summary>
        public SubGroupTreeViewUserControl()
        {
            InitializeComponent();

            DataContext = this;

            EditingEnabled = true;
        }

        /// <summary>
        /// Runs on the window's Closed event, which Initialize subscribes. It unsubscribes itself
        /// first, then Close removes the drag and drop registration and empties the tree.
        /// </summary>
        private void SubGroupTreeViewUserControl_Unloaded(object sender, EventArgs e)
        {
            try
            {
                Window.GetWindow(this).Closed -= SubGroupTreeViewUserControl_Unloaded;
                Close();
            }
            catch (Exception E)
            {
                E.Log();
            }
        }



        /// <summary>
        /// The full flat list of groups, not only roots. AugmentForm replaces it and the template
        /// post-processor appends to it. A dropped group that is in this list is moved, and any
        /// other dropped group is passed on as a copy.
        /// </summary>
        public List<SubGroupBase> Groups { get; set; } = new List<SubGroupBase>();

        #region Delegates & Events

        /// <summary>
        /// Raised for copy drops, and for move drops of groups that are not in Groups.
        /// </summary>
        public delegate void GroupDropForCopyEventHandler(SubGroupBase sourceGroup);

        public GroupDropForCopyEventHandler GroupDropForCopy;

        /// <summary>
        /// Raised with the groups created from a selected template, after they are appended to
        /// Groups.
        /// </summary>
        public delegate void GroupInsertEventHandler(List<SubGroupBase> sourceGroup);

        public GroupInsertEventHandler GroupInsert;
        #endregion

        /// <summary>
        /// Must run before selection is used, because it creates SelectedGroups. It registers the
        /// tree as both drag source and drop target, and it needs the control to be in a window
        /// already so it can subscribe to Closed.
        /// </summary>
        public void Initialize<T>(DataCollection dataCollection) where T : TypedSubGroupBase<T>
        {
            _dataCollection = dataCollection;
            Translate();

            SelectedGroups = new List<SubGroupBase>();

            DragDropController.SetDragSource(SubGroupTreeView, LeftDragStart, LeftDragEnd);
            DragDropController.SetDropTarget(SubGroupTreeView, DropCallback, CanDrop);
            Window.GetWindow(this).Closed += SubGroupTreeViewUserControl_Unloaded;
        }

        /// <summary>
        /// Accepts a drop only while editing is enabled and at least one dragged item is a
        /// SubGroupBase.
        /// </summary>
        private bool CanDrop(DragDropData data)
        {
            return EditingEnabled && data != null && data.Data.Any(o => o is SubGroupBase);
        }

        private void LeftDragEnd(DragDropData data)
        {
           
        }

        private void LeftDragStart(DragDropData data)
        {
         
        }

        /// <summary>
        /// Shows the loading indicator for the whole drop, and the finally block stops it even when
        /// an item throws. Move is tested before Copy, so when both flags are set the group is
        /// moved. On a move, only PositionSubGroup and SubGroupTemplateSubGroup items are handled.
        /// </summary>
        private void DropCallback(DragDropData data)
        {
            if (EditingEnabled == true)
            {


                SplashScreenFactory SplashScreen = new SplashScreenFactory();
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                try
                {
                    foreach (var d in data.Data)
                    {
                        if (d is SubGroupBase)
                        {
                            if ((data.CurrentAction & DragDropEffects.Move) == DragDropEffects.Move)
                            {
                                var positionSubGroup = d as PositionSubGroup;
                                if (positionSubGroup != null)
                                {
                                    // The first selected group becomes the new parent. If nothing
                                    // is selected, FirstOrDefault gives null and the group becomes
                                    // top-level.
                                    DropMovePositionSubGroup<PositionSubGroup>(positionSubGroup, SelectedGroups.FirstOrDefault(), 999);
                                }

                                var substituteGroup = d as SubGroupTemplateSubGroup;
                                if (substituteGroup != null)
                                {
                                    DropMovePositionSubGroup<SubGroupTemplateSubGroup>(substituteGroup, SelectedGroups.FirstOrDefault(), 999);
                                }
                            }
                            else if ((data.CurrentAction & DragDropEffects.Copy) == DragDropEffects.Copy)
                            {
                                DropCopyPositionSubGroup(d as SubGroupBase);
                            }
                        }
                    }

                }
                catch (Exception E)
                {
                    E.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        private void DropCopyPositionSubGroup(SubGroupBase positionSubGroup)
        {
            GroupDropForCopy?.Invoke(positionSubGroup);
        }

  

        /// <summary>
        /// Walks up from newParent through ParentPositionSubGroup. If the walk reaches the dragged
        /// group, newParent is its descendant and the move is skipped. Example: with A over B over
        /// C, dropping A on C walks C, B, A and stops at A, so nothing changes. Dropping C on A
        /// walks A, then null, so C becomes A's child.
        /// </summary>
        private void DropMovePositionSubGroup<T>(SubGroupBase positionSubGroup, SubGroupBase newParent, int order) where T : TypedSubGroupBase<T>
        {
            if (Groups.Contains(positionSubGroup))
            {
                if (positionSubGroup != newParent)
                {
                    var ancestor = (T)newParent;
                    while (ancestor != null && ancestor != positionSubGroup)
                    {
                        ancestor = ancestor.ParentPositionSubGroup;
                    }
                    // A null ancestor means the walk reached the top without meeting the dragged
                    // group, so reparenting cannot form a cycle.
                    if (ancestor == null)
                    {
                        ((T)positionSubGroup).ParentPositionSubGroup = (T)newParent;
                        positionSubGroup.Order = order;
                    }
                }
            }
            else
            {
                DropCopyPositionSubGroup(positionSubGroup);
            }

        }

        public void DisableButtons()
        {
            ButtonPanel.Visibility = Visibility.Collapsed;
        }

        public void EnableButtons()
        {
            ButtonPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Needs _dataCollection to be set. The two template buttons get their Text from tooltip
        /// translation codes.
        /// </summary>
        public void Translate()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
         
            translator.TranslateButton(ButtonValidateSubgroup, "ButtonValidate");


            ButtonSelectGroupTemplate.Text = translator.TranslateCode("ToolTipSelectSubGroupTemplate");


            ButtonCreateGroupTemplate.Text = translator.TranslateCode("ToolTipCreateSubGroupTemplate");
        }

        /// <summary>
        /// A null list counts as empty. The tree is built from a copy sorted by Order, and OrderBy
        /// keeps the input order for equal values. Without a reset, the previous selection is
        /// restored by Hashcode after the rebuild.
        /// </summary>
        public void AugmentForm<T>(List<T> groups, bool resetSelectedGroups = false) where T : TypedSubGroupBase<T>
        {
            if (resetSelectedGroups)
            {
                SelectedGroups = new List<SubGroupBase>();
            }
            if (groups == null)
            {
                groups = new List<T>();
            }

            Groups = groups.Cast<SubGroupBase>().ToList(); // Alle

            AugmentTreeViewHierachyFromPositionSubGroups(SubGroupTreeView, groups.ToList().OrderBy(g => g.Order).ToList());

            ReSelectSelectedSubGroups();
        }


        /// <summary>
        /// SelectSubGroups also sets and clears the flag, so it is false afterwards either way.
        /// </summary>
        public void ReSelectSelectedSubGroups()
        {
            _disableSelecting = true;
            SelectSubGroups(SelectedGroups);
            _disableSelecting = false;
        }

        /// <summary>
        /// Raised with null event args after a selection change made by the user.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Raised for double-clicks, except those that come from inside a scroll bar.
        /// </summary>
        public event MouseButtonEventHandler DoubleClick;

        /// <summary>
        /// Null until Initialize, or AugmentForm with a reset, assigns a list.
        /// </summary>
        public List<SubGroupBase> SelectedGroups { get;  private set; }

        /// <summary>
        /// Does nothing when treeView is null. Otherwise it replaces all items with the "Alle"
        /// item, whose DataContext is null, followed by the top-level groups as its siblings and
        /// not as its children.
        /// </summary>
        public static void AugmentTreeViewHierachyFromPositionSubGroups<T>(TreeViewEx treeView, List<T> list) where T : TypedSubGroupBase<T>
        {
            if (treeView == null)
            {
                return;
            }

            var items = new List<TreeViewItem>();

            items.Add(new TreeViewItem
            {
                Header = "Alle",
                DataContext = null,
                IsExpanded = true,
                Opacity = 1.0

            });

            items.AddRange(CreateTreeViewItemFromPositionSubGroups(list));

            treeView.Items.Clear();
            for (var i = 0; i < items.Count; i++)
            {
                treeView.Items.Add(items[i]);
                items[i].Items.Refresh();
            }

            treeView.Items.Refresh();
        }

        /// <summary>
        /// Top-level groups are those whose ParentPositionSubGroup reference equals parentSubGroup,
        /// which is null on the first call. The code recurses only when some group's
        /// ParentPositionSubGroupHashcode matches, so a child shows only when both its hash and its
        /// reference point to the parent. A group whose parent is missing from the list is never
        /// reached.
        /// </summary>
        static List<TreeViewItem> CreateTreeViewItemFromPositionSubGroups<T>(List<T> articleGroups, T parentSubGroup = null) where T : TypedSubGroupBase<T>
        {
            var items = new List<TreeViewItem>();

            var parentGroups = articleGroups.Where(psg => psg.ParentPositionSubGroup == parentSubGroup).ToList();
            for (int i = 0; i < parentGroups.Count; i++)
            {
                var item = CreateTreeViewItemForPositionSubGroup(parentGroups[i]);
                items.Add(item);

                // if there is any subgroup with this subgroup as parent...
                var ag = articleGroups.ToList().Where(psg => psg.ParentPositionSubGroupHashcode == parentGroups[i].Hashcode).ToList();
                if (ag.Count > 0)
                {

                    var childItems = CreateTreeViewItemFromPositionSubGroups(articleGroups, parentGroups[i]);

                    for (int j = 0; j < childItems.Count; j++)
                    {
                        item.Items.Add(childItems[j]);
                    }

                    item.Items.Refresh();
                }
            }

            return items;
        }

        /// <summary>
        /// A PositionSubGroup header adds its position count, for example "Walls (3)". The group is
        /// kept in DataContext, which the selection code reads back.
        /// </summary>
        private static TreeViewItem CreateTreeViewItemForPositionSubGroup(SubGroupBase group)
        {
            string altHeader;
            if (group is PositionSubGroup psg)
            {
                altHeader = $"{group.Name} ({psg.PositionCount})";
            }
            else
            {
                altHeader = group.Name;
            }

            return new TreeViewItem()
            {
                Header = altHeader,
                DataContext = group,
                Uid = group.Hashcode,
                IsExpanded = true,
                Opacity = 1.0
            };
        }

        /// <summary>
        /// True while selection is changed from code, so SubGroupTreeView_OnSelecting neither
        /// rewrites SelectedGroups nor raises SelectionChanged.
        /// </summary>
        private bool _disableSelecting;

        /// <summary>
        /// Clears the tree's selection, walks every item and re-adds those whose group Hashcode is
        /// in the list. Matching by Hashcode lets groups rebuilt by AugmentForm be found again.
        /// </summary>
        public void SelectSubGroups(List<SubGroupBase> selectedGroups)
        {
            _disableSelecting = true;
            SubGroupTreeView.SelectedItems.Clear();
            foreach (TreeViewItem item in SubGroupTreeView.Items)
            {
                SelectSubGroupLevel(item, selectedGroups);
            }
            SubGroupTreeView.Items.Refresh();

            // The copy is needed because ReSelectSelectedSubGroups passes SelectedGroups itself,
            // which is cleared on the next line.
            var groupsToSelect = selectedGroups.ToList();
            SelectedGroups.Clear();
            SelectedGroups.AddRange(groupsToSelect);
            _disableSelecting = false;

        }

        void SelectSubGroupLevel(TreeViewItem item, List<SubGroupBase> selectedGroups)
        {

            // Children are visited first, so nested matches are added before their parent is
            // checked.
            if (item.Items.Count > 0)
            {
                foreach (TreeViewItem treeViewItem in item.Items)
                {
                    SelectSubGroupLevel(treeViewItem, selectedGroups);
                }
            }

            // Any SubGroupBase item can match here. For the "Alle" root, the lookup key is null,
            // so it is never re-selected in the tree.
            if (selectedGroups != null && selectedGroups.Where(g => g is not null).Select(g => g.Hashcode).Contains((item.DataContext as SubGroupBase)?.Hashcode))
            {
                SubGroupTreeView.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// FindParent looks up from the original source, so double-clicks on a scroll bar are
        /// ignored. Failures are logged.
        /// </summary>
        void SubGroupTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((e.OriginalSource as UIElement).FindParent<System.Windows.Controls.Primitives.ScrollBar>() == null)
                {
                    DoubleClick?.Invoke(sender, e);
                }
            }
            catch (Exception E)
            {
                ExceptionLog.Log(E, null);
            }
        }

        #region ICommand Implementation

        /// <summary>
        /// Rebuilds SelectedGroups from the tree's current selection, then adds the items being
        /// selected and removes those being unselected. Null groups from "Alle" are skipped when
        /// adding. Example: A is selected and B is ctrl-clicked, giving [A], then [A, B].
        /// </summary>
        private void SubGroupTreeView_OnSelecting(object sender, SelectionChangedCancelEventArgs e)
        {
            if (_disableSelecting == true)
            {
                return;
            }
            SelectedGroups.Clear();
            SelectedGroups.AddRange(SubGroupTreeView.SelectedItems.Cast<TreeViewItem>().Select(tvi=>tvi.DataContext as SubGroupBase));


            IEnumerable<SubGroupBase> toAdd = e.ItemsToSelect.Cast<TreeViewItem>().Select(tvi =>tvi.DataContext as SubGroupBase);
            IEnumerable<SubGroupBase> toRemove = e.ItemsToUnSelect.Cast<TreeViewItem>().Select(tvi => tvi.DataContext as SubGroupBase);


            SelectedGroups.AddRange(toAdd.Where(i=>i is not null));

            toRemove.ToList().ForEach(group =>
            {
                SelectedGroups.Remove(group);
            });
          
            SelectionChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Removes exactly the callbacks Initialize registered. After the tree field is set to
        /// null, the methods that use SubGroupTreeView can no longer run.
        /// </summary>
        private void Close()
        {
            DragDropController.RemoveDragSource(SubGroupTreeView, LeftDragStart, LeftDragEnd);
            DragDropController.RemoveDropTarget(SubGroupTreeView, DropCallback, CanDrop);
            SubGroupTreeView.Items.Clear();
            SubGroupTreeView = null;
        }

        /// <summary>
        /// The Create command receives all of Groups and Validate receives SelectedGroups. Other
        /// commands are left unchanged.
        /// </summary>
        public void OnBeforeCommandExecuted(ICommand command, CommandPreProcessorArgs e)
        {
            if (command == SubGroupTemplateCommands.Create)
            {
                this.FindAncestor<IStorableHandlerUserControl>();
                e.DataContext = Groups;
            }
            else if (command == SubGroupTemplateCommands.Validate)
            {
                e.DataContext = SelectedGroups;
            }
        }

 

        /// <summary>
        /// For the Select command, DataContext is cast to SubGroupTemplate. Each template group is
        /// cloned into a new PositionSubGroup, and old-to-new Hashcode pairs are recorded. The tree
        /// is not rebuilt here.
        /// </summary>
        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e)
        {
            if (command == SubGroupTemplateCommands.Select)
            {

                var subGroupTemplate = e.DataContext as SubGroupTemplate;

                var psgs = new List<SubGroupBase>();

                var dict = new Dictionary<string, string>();

                foreach (var subGroup in subGroupTemplate.SubGroups)
                {
                    var psg = new PositionSubGroup();
                    subGroup.Clone(psg);
                    dict[subGroup.Hashcode] = psg.Hashcode;
                    psgs.Add(psg);
                }

                // Change Hashcodes for new created Subgroups...
                foreach (var psg in psgs.ToList())
                {
                    // Example: template X is parent of Y. The clone of Y gets its parent hash
                    // changed from X's hash to the hash of X's clone, and then its reference is
                    // set to that clone.
                    if (!string.IsNullOrEmpty(psg.ParentPositionSubGroupHashcode))
                    {
                        // A parent hash that belongs to no template group maps to null, so that
                        // group becomes top-level.
                        psg.ParentPositionSubGroupHashcode = dict.GetValueOrDefault(psg.ParentPositionSubGroupHashcode);
                    }
                    if (psg is PositionSubGroup positionSubGroup)
                    {
                        // The reference is set as well as the hash, because the tree builder links
                        // children by reference.
                        positionSubGroup.ParentPositionSubGroup = psgs.FirstOrDefault(g=>g.Hashcode == positionSubGroup.ParentPositionSubGroupHashcode) as PositionSubGroup;
                    }
                }


                // Must run before CreateSubGroupPositions, which receives each group's HasChildren
                // flag.
                MarkHasChildren(psgs);
                  foreach (var psg in psgs.ToList())
                    {
                        if (psg is PositionSubGroup)
                        {
                            var psge = (PositionSubGroup)psg;
                            PositionController.CreateSubGroupPositions(psge, psge.HasChildren);
                        }
                    }

                Groups.AddRange(psgs);

                GroupInsert?.Invoke(psgs);
            }
        }
        /// <summary>
        /// Groups children by parent hash, ignoring empty ones, and marks each group whose Hashcode
        /// is a key. Only this list is checked, and every group's previous flag is overwritten.
        /// Example: A and a child B of A give A true and B false.
        /// </summary>
        public static void MarkHasChildren(List<SubGroupBase> allSubgroups) 
        {
            var nonNullForeignIdsGrouping = allSubgroups.Where(x => !string.IsNullOrEmpty(x.ParentPositionSubGroupHashcode)).GroupBy(x => x.ParentPositionSubGroupHashcode).ToDictionary(g=>g.Key,g=>g.ToList());

            foreach (var subgroup in allSubgroups)
            {
                subgroup.HasChildren = nonNullForeignIdsGrouping.ContainsKey(subgroup.Hashcode);
            }
        }
        #endregion
    }
}
