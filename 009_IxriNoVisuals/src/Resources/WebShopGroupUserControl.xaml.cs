/*
 * Shows web shop groups in a tree view and lets the user create, edit, delete and search them
 * through ribbon buttons bound to routed commands. Initialize must run after construction: it
 * stores the owner window and the shared DataCollection that every handler reads, wires command
 * bindings and filter events, and fills the tree. The CanExecute handlers enable actions from the
 * current user's rights, and edit and delete also need a selected item. After each change the tree
 * is rebuilt by RefreshTreeViewWebShopGroup, either through the SQL filter built from the ribbon
 * inputs or from the full group list. Edit locks the group in the synchronizing log while its
 * dialog is open, or opens it read-only if it is already locked.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class WebShopGroupUserControl : UserControl
    {
        /// <summary>
        /// Parent window handed to the grouping dialogs and the delete confirmation.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Stays null until Initialize runs; the search handlers test it before refreshing.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Created in Initialize and used only by the edit path to test, take and release object
        /// locks.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        #region RoutedCommands

        /// <summary>
        /// Each control instance owns its own commands; HandleCommandBindings attaches them to
        /// handlers and ribbon buttons.
        /// </summary>
        public RoutedCommand CommandNewWebShopGroup = new RoutedCommand();
        public RoutedCommand CommandEditWebShopGroup = new RoutedCommand();
        public RoutedCommand CommandDeleteWebShopGroup = new RoutedCommand();
        public RoutedCommand CommandSearchWebShopGroup = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        #endregion

        #region CTOR

        public WebShopGroupUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region new Initialize

        /// <summary>
        /// _dataCollection is assigned first because binding, translation and the DAO all read it.
        /// The final refresh passes false, so the first view lists every group unfiltered. Each
        /// call subscribes the filter events again, so this is meant to run once per control.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            HandleCommandBindings();
            InitializeWebShopGroupFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            RefreshTreeViewWebShopGroup(false);
        }

        #endregion

        #region Controller

        private void TranslateControls()
        {
            ControlTranslator.Instance(_dataCollection);
            RibbonBaseArticleGroup.TranslateControls(_dataCollection);
        }

        #endregion

        #region Create, Edit, Delete, Read with UserRights

        private void CanCreateWebShopGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.WebShopGroup, "CREATE");
        }

        private void CanEditWebShopGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit and delete need both a selection and the right, so the ribbon buttons and the
            // Delete key stay disabled while nothing is selected in the tree.
            e.CanExecute = TreeViewWebShopGroup.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.WebShopGroup, "EDIT");
        }

        private void CanDeleteWebShopGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = TreeViewWebShopGroup.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.WebShopGroup, "DELETE");
        }

        private void CanReadWebShopGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.WebShopGroup, "READ");
        }

        #endregion

        #region Command Bindings

        /// <summary>
        /// Bindings go on this control's CommandBindings, so commands raised from ribbon buttons
        /// inside it resolve here. The search binding has no CanExecute handler, so search is never
        /// disabled by user rights.
        /// </summary>
        private void HandleCommandBindings()
        {
            //CommandNew //RoutedCommand
            var commandBindingNew = new CommandBinding(CommandNewWebShopGroup, CommandNewWebShopGroupExecuted, CanCreateWebShopGroup);
            this.CommandBindings.Add(commandBindingNew);
            RibbonBaseArticleGroup.NewButton.Command = CommandNewWebShopGroup;

            //CommandEdit
            var commandBindingEdit = new CommandBinding(CommandEditWebShopGroup, CommandEditWebShopGroupExecuted, CanEditWebShopGroup);
            this.CommandBindings.Add(commandBindingEdit);
            RibbonBaseArticleGroup.EditButton.Command = CommandEditWebShopGroup;

            //CommandDelete
            var commandBindingDelete = new CommandBinding(CommandDeleteWebShopGroup, CommandDeleteWebShopGroupExecuted, CanDeleteWebShopGroup);
            this.CommandBindings.Add(commandBindingDelete);
            RibbonBaseArticleGroup.DeleteButton.Command = CommandDeleteWebShopGroup;
            // The Delete key on the tree routes through the same command, so it passes the same
            // CanDeleteWebShopGroup check as the ribbon button.
            Auxiliaries.AddKeyGesture(TreeViewWebShopGroup, Key.Delete, ModifierKeys.None, CommandDeleteWebShopGroup);

            //CommandSearch
            var commandBindingSearch = new CommandBinding(CommandSearchWebShopGroup, SearchWebShopGroupExecuted);
            this.CommandBindings.Add(commandBindingSearch);
            RibbonBaseArticleGroup.SearchButton.Command = CommandSearchWebShopGroup;
        }

        #endregion

        #region Create

        private void CommandNewWebShopGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The button's enabled state mirrors CanCreateWebShopGroup, so the dialog only
                // opens when the user holds the CREATE right.
                if (RibbonBaseArticleGroup.NewButton.IsEnabled)
                {
                    // An owner type is passed instead of an existing group, so the dialog starts a
                    // new web shop group.
                    BaseArticleGroupingHandler groupingHandler = new BaseArticleGroupingHandler(_owner, _dataCollection, OwnerType.WebShopGroup, WebShopGroup.AllGroups, true);
                    groupingHandler.ShowDialog();

                    // Refreshing with the SQL filter keeps the current search text and article
                    // type applied after the dialog closes.
                    RefreshTreeViewWebShopGroup(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Edit

        private void CommandEditWebShopGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash screen is shown before the try so the finally always stops it, even when
            // the lookup inside the try throws because nothing is selected.
            SplashScreenFactory.ShowSplashScreen();
            WebShopGroup webShopGroup = null;
            var objectLocked = false;

            try
            {
                webShopGroup = _dataCollection.GetWebShopGroup((TreeViewWebShopGroup.SelectedItem as TreeViewItem).Uid);
                if (RibbonBaseArticleGroup.EditButton.IsEnabled && webShopGroup != null)
                {
                    // The dialog receives the existing group, so it edits that object rather than
                    // creating one.
                    var groupingHandler = new BaseArticleGroupingHandler(_owner, _dataCollection, webShopGroup, WebShopGroup.AllGroups, true);

                    // A group already locked opens read-only with a translated notice, and no lock
                    // is taken. Otherwise this call takes the lock and sets the flag, so the
                    // finally block releases only locks it acquired itself.
                    if (_syncLogDao.ObjectIsLocked(webShopGroup))
                        groupingHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    else
                    {
                        _syncLogDao.LockObject(webShopGroup);
                        objectLocked = true;
                    }

                    groupingHandler.ShowDialog();
                    RefreshTreeViewWebShopGroup(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (objectLocked)
                    _syncLogDao.ReleaseObject(webShopGroup);

                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion

        #region Delete

        private void CommandDeleteWebShopGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The checks short-circuit, so the confirmation dialog only appears when deleting
                // is enabled and something is selected; any answer other than OK cancels.
                if (RibbonBaseArticleGroup.DeleteButton.IsEnabled && TreeViewWebShopGroup.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.WebShopGroup.DisplayName) == MessageBoxResult.OK)
                {
                    WebShopGroup webShopGroup = _dataCollection.GetWebShopGroup((TreeViewWebShopGroup.SelectedItem as TreeViewItem).Uid);
                    // References are cleared first, then the group leaves the in-memory list. It
                    // is flagged as deleted and queued in Storables for persisting rather than
                    // being removed from storage here.
                    _dataCollection.RemoveReferencesForBaseArticleGroup(webShopGroup);
                    _dataCollection.WebShopGroups.Remove(webShopGroup);
                    webShopGroup.IsDeleted = true;
                    _dataCollection.Storables.Enqueue(webShopGroup);
                    // Records a history entry for the deletion before the tree is rebuilt without
                    // the removed group.
                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.WebShopGroup, webShopGroup);
                    RefreshTreeViewWebShopGroup(true);

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region SelectedItemChanged

        private void TreeViewWebShopGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (_dataCollection != null && TreeViewWebShopGroup.SelectedItem != null)
                {
                    _dataCollection.GetWebShopGroup((TreeViewWebShopGroup.SelectedItem as TreeViewItem).Uid);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region MouseDoubleClick

        private void TreeViewWebShopGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    // With a null target, WPF routes the command from the element that has
                    // keyboard focus, normally the double-clicked tree. The edit handler checks
                    // the button state and the selection itself.
                    CommandEditWebShopGroup.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region RefreshTreeview

        /// <summary>
        /// When useSqlFilter is true, the search text and the selected article type are sent to the
        /// SQL filter together with the full group list. When it is false, or the filter returns
        /// null, every group in the DataCollection is shown. Example: after a reset the call passes
        /// false, so the whole hierarchy is rebuilt.
        /// </summary>
        public void RefreshTreeViewWebShopGroup(bool useSqlFilter)
        {
            List<BaseArticleGroup> filteredGroups = null;

            if (useSqlFilter)
            {
                var filterText = RibbonBaseArticleGroup.TextBoxSearchUserControl.TextBoxSearch.Text;
                var type = (ArticleType)ComboBoxController.GetSelectedComboBoxItem(RibbonBaseArticleGroup.ComboBoxFilterArticleType);
                filteredGroups = BaseArticleGroupSqlFilter.Filter(_dataCollection, filterText, type, WebShopGroup.TABLE_NAME, _dataCollection.WebShopGroups.ToList<BaseArticleGroup>());
            }

            // Items are cleared before rebuilding so that repeated refreshes do not add the groups
            // twice.
            TreeViewWebShopGroup.Items.Clear();
            TreeViewWebShopGroup.AugmentTreeViewHierachyFromGroups(filteredGroups ?? _dataCollection.WebShopGroups.ToList<BaseArticleGroup>(), false);
        }

        #endregion

        #region Filter Webshopgroups

        public void FillWebShopGroupFilter()
        {
            // Fills the article type combo box through ComboBoxController.CreateNullableSource; a
            // reset clears the selection by setting it to null.
            RibbonBaseArticleGroup.ComboBoxFilterArticleType.ItemsSource = ComboBoxController.CreateNullableSource(ArticleType.GetTypes(false));
        }

        private void InitializeWebShopGroupFilter()
        {
            FillWebShopGroupFilter();
            // These handlers re-run the filtered refresh whenever the search text or the type
            // selection changes, and the reset button clears both inputs.
            RibbonBaseArticleGroup.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchWebShopGroup_KeyDown;
            RibbonBaseArticleGroup.ComboBoxFilterArticleType.SelectionChanged += ComboBoxFilterArticleType_WebShopGroup_SelectionChanged;
            RibbonBaseArticleGroup.ResetButton.Button.Click += ResetButton_WebShopGroup_Click;
        }

        private void TextBoxSearchWebShopGroup_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Only the Return key starts a search; typing other keys leaves the tree
                    // unchanged.
                    if (e.Key == Key.Return)
                    {
                        RefreshTreeViewWebShopGroup(true);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SearchWebShopGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshTreeViewWebShopGroup(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterArticleType_WebShopGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Any selection change refreshes at once, including the change a reset causes when
                // it clears a previously chosen type.
                RefreshTreeViewWebShopGroup(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ResetButton_WebShopGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing a selected type raises SelectionChanged, which triggers one filtered
                // refresh with empty inputs. The explicit unfiltered refresh that follows then
                // rebuilds the full list.
                RibbonBaseArticleGroup.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                RibbonBaseArticleGroup.ComboBoxFilterArticleType.SelectedItem = null;
                RefreshTreeViewWebShopGroup(false);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        #endregion

    }
}
