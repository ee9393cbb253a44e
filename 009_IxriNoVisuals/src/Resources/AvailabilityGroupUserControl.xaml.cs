/*
 * Shows availability groups in a tree view and rebuilds that tree whenever groups are created,
 * edited, deleted or searched. Initialize must be called once after construction. It stores the
 * owner window and the shared DataCollection, which every handler reads. It then binds the ribbon
 * buttons and the Delete key to routed commands, hooks the search box, type filter and reset
 * button, creates the sync-log object used for locking, and fills the tree without filtering.
 * Editing holds a lock through the sync log while the dialog is open. Deleting flags the group and
 * enqueues it into the collection's Storables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for AvailabilityGroupUserControl.xaml
    /// </summary>
    public partial class AvailabilityGroupUserControl : System.Windows.Controls.UserControl
    {
        #region Members
            
        /// <summary>
        /// Passed as the owner to the grouping dialog and the delete confirmation popup.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Stays null until Initialize runs; the selection and search handlers test for that before
        /// they use it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Created in Initialize; the edit handler uses it to test, take and release the lock on a
        /// group.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
            
        /// <summary>
        /// Instance commands that HandleCommandBindings binds to handlers and ribbon buttons.
        /// </summary>
        public RoutedCommand CommandNewAvailabilityGroup = new RoutedCommand();
        public RoutedCommand CommandEditAvailabilityGroup = new RoutedCommand();
        public RoutedCommand CommandDeleteAvailabilityGroup = new RoutedCommand();
        public RoutedCommand CommandSearchAvailabilityGroup = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
            
        #endregion Members

        #region Constructors

        /// <summary>
        /// Default constructor of <see cref="AvailabilityGroupUserControl"/>.
        /// </summary>
        public AvailabilityGroupUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the <see cref="AvailabilityGroupUserControl"/>.
        /// </summary>
        /// <param name="owner">The owner <see cref="Window"/>.</param>
        /// <param name="dataCollection">The <see cref="DataCollection"/>.</param>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // The owner and collection are stored first because the handlers registered from here
            // on read them. Initialize subscribes events and adds command bindings with no guard,
            // so a second call would make each event refresh the tree twice.
            HandleCommandBindings();
            InitializeAvailabilityGroupFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            // Passing false ignores the search box and article-type filter, so the first fill
            // shows every availability group.
            RefreshTreeViewAvailabilityGroup(false);
        }

        /// <summary>
        /// Translates all <see cref="AvailabilityGroupUserControl"/>.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator.Instance(_dataCollection);
            RibbonBaseArticleGroup.TranslateControls(_dataCollection);
        }

        /// <summary>
        /// Specifies if thre is enough user right to create <see cref="AvailabilityGroup"/>.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CanCreateAvailabilityGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike edit and delete, this needs no selection: the result depends only on the
            // CREATE right in the current user's combined rights bitmask for the AvailabilityGroup
            // container.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.AvailabilityGroup, "CREATE");
        }

        /// <summary>
        /// Specifies if thre is enough user right to edit <see cref="AvailabilityGroup"/>.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CanEditAvailabilityGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a selected tree item as well as the EDIT right, because the edit handler
            // reads the selected item's Uid.
            e.CanExecute = TreeViewAvailabilityGroup.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.AvailabilityGroup, "EDIT");
        }

        /// <summary>
        /// Specifies if thre is enough user right to delete <see cref="AvailabilityGroup"/>.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CanDeleteAvailabilityGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same pattern as edit, with the DELETE right; this check also governs the Delete key
            // gesture bound to the same command.
            e.CanExecute = TreeViewAvailabilityGroup.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.AvailabilityGroup, "DELETE");
        }

        private void CanReadAvailabilityGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.AvailabilityGroup, "READ");
        }

        /// <summary>
        /// Links every <see cref="ICommand"/> with the control.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each binding pairs a command with its executed handler and can-execute check.
            // Assigning the command to a ribbon button makes WPF enable or disable that button
            // from the check, and the executed handlers read the button's IsEnabled.
            var commandNewAvailabilityGroupBinding = new CommandBinding(CommandNewAvailabilityGroup, CommandNewAvailabilityGroupExecuted, CanCreateAvailabilityGroup);
            CommandBindings.Add(commandNewAvailabilityGroupBinding);
            RibbonBaseArticleGroup.NewButton.Command = CommandNewAvailabilityGroup;

            var commandEditAvailabilityGroupBinding = new CommandBinding(CommandEditAvailabilityGroup, CommandEditAvailabilityGroupExecuted, CanEditAvailabilityGroup);
            CommandBindings.Add(commandEditAvailabilityGroupBinding);
            RibbonBaseArticleGroup.EditButton.Command = CommandEditAvailabilityGroup;

            var commandDeleteAvailabilityGroupBinding = new CommandBinding(CommandDeleteAvailabilityGroup, CommandDeleteAvailabilityGroupExecuted, CanDeleteAvailabilityGroup);
            CommandBindings.Add(commandDeleteAvailabilityGroupBinding);
            RibbonBaseArticleGroup.DeleteButton.Command = CommandDeleteAvailabilityGroup;

            // Delete with no modifier on the tree is tied to the delete command, so it is subject
            // to the same rights and selection check as the ribbon button.
            TreeViewAvailabilityGroup.AddKeyGesture(Key.Delete, ModifierKeys.None, CommandDeleteAvailabilityGroup);

            // This binding has no can-execute handler, so WPF treats search as always executable
            // whatever the user's rights.
            var commandSearchAvailabilityGroup = new CommandBinding(CommandSearchAvailabilityGroup, SearchAvailabilityGroupExecuted);
            CommandBindings.Add(commandSearchAvailabilityGroup);
            RibbonBaseArticleGroup.SearchButton.Command = CommandSearchAvailabilityGroup;
        }

        /// <summary>
        /// Opens a <see cref="BaseArticleGroupingHandler"/> to a newly created <see cref="AvailabilityGroup"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandNewAvailabilityGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The button state mirrors CanCreateAvailabilityGroup, so this test applies the
                // CREATE right even when the handler runs by another route.
                if (RibbonBaseArticleGroup.NewButton.IsEnabled)
                {
                    // Passing OwnerType.AvailabilityGroup instead of an existing group makes the
                    // dialog work on a new group; the edit handler passes the selected group
                    // instead.
                    var availabilityGroupingHandler = new BaseArticleGroupingHandler(_owner, _dataCollection, OwnerType.AvailabilityGroup, AvailabilityGroup.AllGroups, false);
                    availabilityGroupingHandler.ShowDialog();
                    // Refreshes with filtering on, so the current search text and article type
                    // still apply after the dialog closes.
                    RefreshTreeViewAvailabilityGroup(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Opens a <see cref="BaseArticleGroupingHandler"/> to the selected <see cref="AvailabilityGroup"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandEditAvailabilityGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash screen is stopped in the finally block below.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            // The selected TreeViewItem's Uid is the key into the data collection; a null result
            // is handled by the guard below.
            var availabilityGroup = _dataCollection.GetAvailabilityGroup(((TreeViewItem)TreeViewAvailabilityGroup.SelectedItem).Uid);

            // Records whether this call took the lock, so the finally block releases only a lock
            // this call acquired and never one held elsewhere.
            var objectIsLocked = false;
            
            try
            {
                if (RibbonBaseArticleGroup.EditButton.IsEnabled && availabilityGroup != null)
                {
                    var availabilityGroupingHandler = new BaseArticleGroupingHandler(_owner, _dataCollection, availabilityGroup, AvailabilityGroup.AllGroups, false);

                    // When another holder has locked the group, the dialog opens read-only with
                    // the translated "InfoNoticeObjectLocked" notice; otherwise this call takes
                    // the lock itself.
                    if (_syncLogDao.ObjectIsLocked(availabilityGroup))
                    {
                        availabilityGroupingHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(availabilityGroup);
                        objectIsLocked = true;
                    }

                    // ShowDialog blocks until the dialog closes, so the lock spans the whole
                    // editing session, and the tree is rebuilt afterwards.
                    availabilityGroupingHandler.ShowDialog();
                    RefreshTreeViewAvailabilityGroup(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
            finally
            {
                // Runs in finally, so an exception from the dialog or the refresh still frees the
                // lock and stops the splash screen.
                if (objectIsLocked)
                {
                    _syncLogDao.ReleaseObject(availabilityGroup);
                }

                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Removes the selected <see cref="AvailabilityGroup"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandDeleteAvailabilityGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Both the button state and the selection are checked, because this handler can
                // also run from the Delete key.
                if (RibbonBaseArticleGroup.DeleteButton.IsEnabled)
                {
                    if (TreeViewAvailabilityGroup.SelectedItem != null)
                    {
                        var dialogueResult = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.AvailabilityGroup.DisplayName);
                        // Any answer other than OK leaves the data untouched.
                        if (dialogueResult == MessageBoxResult.OK)
                        {
                            // The steps run in this order: references to the group are removed,
                            // then it leaves the in-memory AvailabilityGroups list, is flagged
                            // IsDeleted and is enqueued in Storables, so whatever reads that queue
                            // sees the deletion. A history entry is written, and the tree is
                            // rebuilt.
                            var availabilityGroupToRemove = _dataCollection.GetAvailabilityGroup(((TreeViewItem)TreeViewAvailabilityGroup.SelectedItem).Uid);
                            _dataCollection.RemoveReferencesForBaseArticleGroup(availabilityGroupToRemove);
                            _dataCollection.AvailabilityGroups.Remove(availabilityGroupToRemove);
                            availabilityGroupToRemove.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(availabilityGroupToRemove);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.AvailabilityGroup, availabilityGroupToRemove);
                            RefreshTreeViewAvailabilityGroup(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Handles the change of the selected <see cref="AvailabilityGroup"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewAvailabilityGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (_dataCollection != null && TreeViewAvailabilityGroup.SelectedItem != null)
                {
                    var availabilityGroup = _dataCollection.GetAvailabilityGroup(((TreeViewItem)TreeViewAvailabilityGroup.SelectedItem).Uid);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Opens a <see cref="AvailabilityGroup"/> if mouse double clicked over a treeviewitem of <see cref="TreeViewAvailabilityGroup"/>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewAvailabilityGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a left-button double click opens the editor; other buttons are ignored.
                if (e.ChangedButton == MouseButton.Left)
                {
                    // The edit handler re-checks EditButton.IsEnabled, so the EDIT right and the
                    // selection requirement still apply to this path.
                    CommandEditAvailabilityGroup.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Refreshes the tree view of the availability groups.
        /// </summary>
        /// <param name="useSqlFilter">Use filter from sql results.</param>
        public void RefreshTreeViewAvailabilityGroup(bool useSqlFilter)
        {
            // Stays null when filtering is off, so the fallback below hands the full list to the
            // tree builder.
            List<BaseArticleGroup> filteredAvailabilityGroups = null;
            
            if (useSqlFilter)
            {
                // Filtering reads the live search text and the selected article type straight from
                // the ribbon controls.
                var search = RibbonBaseArticleGroup.TextBoxSearchUserControl.TextBoxSearch.Text;
                var filteredArticleType = (ArticleType) RibbonBaseArticleGroup.ComboBoxFilterArticleType.GetSelectedComboBoxItem();
                // The SQL filter receives the search text, the article type, the availability
                // group table name and every group as BaseArticleGroup, and its result replaces
                // the full list for this rebuild.
                filteredAvailabilityGroups = BaseArticleGroupSqlFilter.Filter(_dataCollection, search, filteredArticleType, AvailabilityGroup.TABLE_NAME, _dataCollection.AvailabilityGroups.ToList<BaseArticleGroup>());
            }
            
            // Clearing first makes each refresh rebuild the tree from scratch instead of appending
            // to the existing items.
            TreeViewAvailabilityGroup.Items.Clear();
            BaseArticleGroupHierachyController.AugmentTreeViewHierachyFromGroups(TreeViewAvailabilityGroup, filteredAvailabilityGroups ?? _dataCollection.AvailabilityGroups.ToList<BaseArticleGroup>(), false);
        }

        /// <summary>
        /// Fills the availability Filter with all <see cref="ArticleType"/>.
        /// </summary>
        public void FillAvailabilityGroupFilter()
        {
            // Fills the article-type combo from ArticleType.GetTypes(false); it is public, so the
            // list can be refilled after Initialize.
            RibbonBaseArticleGroup.ComboBoxFilterArticleType.ItemsSource = ComboBoxController.CreateNullableSource(ArticleType.GetTypes(false));
        }

        /// <summary>
        /// Initializes the availability filter.
        /// </summary>
        private void InitializeAvailabilityGroupFilter()
        {
            // Wires the search box, type combo and reset button to handlers that each rebuild the
            // tree.
            FillAvailabilityGroupFilter();
            RibbonBaseArticleGroup.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchAvailabilityGroup_KeyDown;
            RibbonBaseArticleGroup.ComboBoxFilterArticleType.SelectionChanged += ComboBoxFilterArticleType_AvailabilityGroup_SelectionChanged;
            RibbonBaseArticleGroup.ResetButton.Button.Click += ResetButton_AvailabilityGroup_Click;
        }

        private void TextBoxSearchAvailabilityGroup_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Only Return starts a filtered refresh; other keys just edit the search text.
                    if (e.Key == Key.Return)
                    {
                        this.RefreshTreeViewAvailabilityGroup(true);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void SearchAvailabilityGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The ribbon search button follows the same path as pressing Return in the search
                // box.
                if (_dataCollection != null)
                {
                    this.RefreshTreeViewAvailabilityGroup(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void ComboBoxFilterArticleType_AvailabilityGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Any change of the selected article type rebuilds the filtered tree at once,
                // including the change the reset button makes.
                this.RefreshTreeViewAvailabilityGroup(true);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void ResetButton_AvailabilityGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reset clears the search text, then sets the combo selection to null. If a type
                // was selected, that raises SelectionChanged, which runs a filtered refresh with
                // the empty search first. The final unfiltered refresh then rebuilds the tree
                // again from every group, so one reset can rebuild it twice.
                RibbonBaseArticleGroup.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                RibbonBaseArticleGroup.ComboBoxFilterArticleType.SelectedItem = null;
                this.RefreshTreeViewAvailabilityGroup(false);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }
        #endregion Constructors
    }
}
