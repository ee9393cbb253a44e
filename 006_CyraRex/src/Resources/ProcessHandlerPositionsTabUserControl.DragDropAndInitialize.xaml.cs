/*
 * Handles closing the positions tab, dragging and dropping positions and position sub-groups onto
 * the article grid, and one-time setup of the tab. Initialize must run before the other methods.
 * It assigns the data collection, owner and lock helper, replaces every position and sub-group
 * list, and wires child controls and handlers. Close detaches those handlers and the grid's
 * drag-drop callbacks, and may send a reminder. A drop enters DropCallbackPosition, which picks a
 * move or copy helper by item type and drag effect and refreshes the grid once at the end. Copies
 * go through PastePosition and, for sub-groups, recurse through child groups.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region Methods

        /// <summary>
        /// Closes the resources.
        /// </summary>
        /// <param name="saved">if set to <c>true</c> [saved].</param>
        public void Close(bool saved)
        {
            // The reminder goes out when the tab was saved, and also on any close while
            // position-only editing is enabled, even without a save.
            if (saved || PositionOnlyEditingEnabled)
            {
                ReminderController.SendReminderPositionIsRequestable(_dataCollection, CurrentProcess);
            }

            // Unsubscribing here stops the closed control from receiving more callbacks from these
            // sources.
            this.PositionsChanged -= this.PositionsChangedEvent;
            // The drag source and drop target are removed with the same start, end, drop and
            // can-drop methods defined below.
            IxriNo.Visuals.Controller.DragDropController.RemoveDragSource(DataGridArticles, this.LeftDragStartPosition, this.LeftDragEndPosition); //dnd
            IxriNo.Visuals.Controller.DragDropController.RemoveDropTarget(DataGridArticles, this.DropCallbackPosition, this.CanDropPosition); //dnd
            ComboBoxFilterTypeQuickAdd.SelectionChanged -= ComboBoxFilterType_Checked;
            TextBoxQuickAdd.KeyUp -= QuickAdd_KeyUp;
            NumCounterQuickAdd.txtNum.KeyUp -= QuickAdd_KeyUp;
            NumCounterQuickDayFactor.KeyUp -= QuickAdd_KeyUp;
            // The instance chooser cleans up first, and only then are its four event handlers
            // detached.
            InstanceChooseUserControl.CleanUpGarbage();
            InstanceChooseUserControl.OnNewPositionsCreated -= InstanceChooseUserControl_NewPositionsCreated;
            InstanceChooseUserControl.OnArticleAddedToPosition -= InstanceChooseUserControl_ArticleAddedToPosition;
            InstanceChooseUserControl.OnArticleRemovedFromPosition -= InstanceChooseUserControl_ArticleRemovedFromPosition;
            InstanceChooseUserControl.OnNotificationMessageSent -= InstanceChooseUserControl_NotificationMessageSent;
            // Detaches the handlers held on the current positions dictionary, which Initialize
            // replaced with a fresh one.
            RemoveEventHandler(_positions);

            AdditionalWorkspaceArticleProcessOverviewUserControl additionalWorkspaceArticleProcessOverviewUserControl = TabManager.GetInstantiatedTabManager().AdditionalWorkspaceArticleProcessOverviewUserControlInstance;
            // The shared overview is cleared only when it shows this tab's process, so an overview
            // of another process is left intact.
            if (additionalWorkspaceArticleProcessOverviewUserControl != null && additionalWorkspaceArticleProcessOverviewUserControl.CurrentProcess == CurrentProcess)
            {
                additionalWorkspaceArticleProcessOverviewUserControl.ClearAll();
            }
        }

        /// <summary>
        /// Handles PositionsChanged by passing the current process and the changed dictionary to
        /// the spare-parts assignment control. A failure is logged and not rethrown, so it never
        /// reaches whoever raised the event.
        /// </summary>
        private void PositionsChangedEvent(object sender, IndexedStorableDictionary<Position> positions)
        {
            try
            {
                ServicePositionsSparePartsAssignmentUserControl.AugmentForm(CurrentProcess, positions);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Drag and Drop

        /// <summary>
        /// Decides whether a drop is allowed. A read-only tab or null data always refuses.
        /// Otherwise at least one dragged item must be a Position or PositionSubGroup, and every
        /// dragged item must be a stored IStorable. For example, a stored position dragged together
        /// with an unsaved one is refused.
        /// </summary>
        private bool CanDropPosition(IxriNo.Visuals.Controller.DragDropData data)
        {
            if (IsReadOnly)
            {
                return false;
            }

            if (data != null)
            {
                if (data.Data.Any(o => o is Position || o is PositionSubGroup)) //Position or Position group
                {
                    return data.Data.All(o => o is IStorable && ((IStorable)o).IsStored);
                }
            }

            return false;
        }

        /// <summary>
        /// The grid is refreshed only after a move, because a move changes positions in place. A
        /// copy refreshes in DropCallbackPosition instead.
        /// </summary>
        private void LeftDragEndPosition(IxriNo.Visuals.Controller.DragDropData data)
        {
            if (data.CurrentAction.HasFlag(DragDropEffects.Move))
            {
                RefreshDataGridPositions();
            }
        }

        private void LeftDragStartPosition(IxriNo.Visuals.Controller.DragDropData data)
        {
            // do nothing
        }

        /// <summary>
        /// Each dragged item is handled in turn while a splash screen shows. The finally block
        /// stops the splash even if a drop throws, and the exception is only logged.
        /// </summary>
        private void DropCallbackPosition(IxriNo.Visuals.Controller.DragDropData data)
        {
            new SplashScreenFactory();
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.BasicLoad);

            try
            {
                foreach (var draggedItem in data.Data)
                {
                    if (draggedItem is Position)
                    {
                        // Move is checked before Copy, so an effect that carries both flags is
                        // treated as a move.
                        if (data.CurrentAction.HasFlag(DragDropEffects.Move))
                        {
                            this.DropMovePosition(draggedItem as Position);
                        }
                        else if (data.CurrentAction.HasFlag(DragDropEffects.Copy))
                        {
                            this.DropCopyPosition(draggedItem as Position);
                        }
                    }

                    if (draggedItem is PositionSubGroup)
                    {
                        if (data.CurrentAction.HasFlag(DragDropEffects.Move))
                        {
                            // A moved sub-group becomes top-level (null parent) with order 999.
                            this.DropMovePositionSubGroup(draggedItem as PositionSubGroup, null, 999);
                        }
                        else if (data.CurrentAction.HasFlag(DragDropEffects.Copy))
                        {
                            this.DropCopyPositionSubGroup(draggedItem as PositionSubGroup);
                        }
                    }
                }

                // The grid is refreshed once after all items, not once per item.
                this.RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Copies a sub-group into the current process under an optional new parent. The parent is
        /// set both as a reference and as a hashcode. The copy joins PositionSubGroups in normal
        /// mode, or is stored at once through StoringProcessor in position-only mode. The source
        /// group's positions are then pasted and re-pointed to the copy, and child groups are
        /// copied recursively.
        /// </summary>
        public void DropCopyPositionSubGroup(PositionSubGroup sourceGroup, bool suppressEvents = false, PositionSubGroup newParent = null)
        {
            PositionSubGroup newSubGroup = new PositionSubGroup()
            {
                Name = sourceGroup.Name,
                ProcessHashcode = CurrentProcess.Hashcode,
            };
            
            if (newParent != null)
            {
                newSubGroup.ParentPositionSubGroup = newParent;
                newSubGroup.ParentPositionSubGroupHashcode = newParent.Hashcode;
            }

            if (PositionOnlyEditingEnabled == false)
            {
                PositionSubGroups.AddUnique(newSubGroup);
            }
            else
            {
                StoringProcessor.HandleStorable(newSubGroup);
            }

            // Source positions are looked up in the whole data collection by group reference.
            // ToArray fixes their hashcodes before PastePosition runs.
            var itemsToBeUpdated = _dataCollection.Positions.Where(i => i.PositionSubGroup == sourceGroup).Select(i => i.Hashcode).ToArray();

            // PastePosition returns the new copies, and each copy is moved into the new group by
            // both reference and hashcode.
            foreach (var positionToCopy in this.PastePosition(itemsToBeUpdated, false, false))
            {
                positionToCopy.PositionSubGroup = newSubGroup;
                positionToCopy.SubGroupHashcode = newSubGroup.Hashcode;
            }
            
            // Children are found by their parent reference to the source group. Each one is copied
            // under the new group with events suppressed. For example, copying A with child B and
            // grandchild C yields A', B' under A', and C' under B', and SubGroupsChanged fires
            // once, for A.
            var subGroups = _dataCollection.PositionSubGroups.Where(p => p.ParentPositionSubGroup == sourceGroup);

            foreach (var subGroup in subGroups)
            {
                DropCopyPositionSubGroup(subGroup, true, newSubGroup);
            }
            
            // Copying always creates a group, so sub-group display is switched on.
            _useSubGroups = true;
            
            if (!suppressEvents)
            {
                SubGroupsChanged?.Invoke(this, _positions);
            }
        }

        /// <summary>
        /// A group already in this tab's PositionSubGroups is only re-parented and re-ordered in
        /// place. A group from elsewhere is copied with default arguments instead: it becomes
        /// top-level and raises SubGroupsChanged, and newParent and order are not applied on that
        /// path.
        /// </summary>
        private void DropMovePositionSubGroup(PositionSubGroup positionSubGroup, PositionSubGroup newParent, int order)
        {
            if (PositionSubGroups.Contains(positionSubGroup))
            {
                positionSubGroup.ParentPositionSubGroup = newParent;
                positionSubGroup.Order = order;
            }
            else
            {
                DropCopyPositionSubGroup(positionSubGroup);
            }
        }

        private void DropCopyPosition(Position position)
        {
            // Copies a single position through the same paste path as group copies, passing its
            // hashcode.
            this.PastePosition(new string[] { position.Hashcode }, false, false);
        }

        private void DropMovePosition(Position position)
        {
            // A position already in this tab moves into the first selected sub-group. With no
            // selection, both the group and its hashcode become null. A position from elsewhere is
            // copied instead.
            if (this.Positions.Contains(position))
            {
                position.PositionSubGroup = this.SelectedSubGroups.FirstOrDefault();
                position.SubGroupHashcode = position.PositionSubGroup?.Hashcode;
            }
            else
            {
                this.DropCopyPosition(position);
            }
        }

        #endregion

        /// <summary>
        /// Initializes the display of the ProcessHandlerPositionsTabUserControl.
        /// </summary>
        /// <param name="owner">The main window of the running application instance.</param>
        /// <param name="dataCollection">The datacollection object for this current data instance.</param>
        /// <param name="processType">Type of the process.</param>
        public void Initialize(System.Windows.Window owner, DataCollection dataCollection, ProcessType processType, bool isPlanningUI = false)
        {
            // The flag stays false while setup runs and is set true only at the end, so code that
            // checks it can tell setup is in progress.
            _isInitialized = false;
            _owner = owner;
            _dataCollection = dataCollection;
            IsPlanningUI = isPlanningUI;
            // The lock helper must exist before InitializeInstanceChooseUserControl hands it to
            // the instance chooser.
            _positionLockHelper = new SynchronizingLockObjectHelper(dataCollection);

            // The general group is built once per control instance and kept across later
            // Initialize calls. It has a translated name, a fixed placeholder hashcode and Order
            // -1.
            if (_generalGroup == null)
            {
                _generalGroup = new PositionSubGroup()
                {
                    Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemGeneral"),
                    Hashcode = "TempItemNotSaved",
                    Order = -1
                };
            }

            // Every list below is replaced, so calling Initialize again discards the positions,
            // sub-groups, removals and accepted positions from the earlier run.
            SelectedSubGroups = new List<PositionSubGroup>();
            _positions = new IxriNo.DataWarehouse.Models.IndexedStorableDictionary<Position>();
            // Indexes are added to the new positions dictionary while it is still empty.
            Process.AddPositionListIndizes(_positions);
            CurrentProcessType = processType;
            RemovedPositions = new List<Position>();
            PositionSubGroups = new List<PositionSubGroup>();
            RemovedPositionSubGroups = new List<PositionSubGroup>();
            _acceptedPositions = new List<Position>();

            this.PositionSubGroupItemUserControl.Initialize(_owner, _dataCollection);
            // The subscription lets billing-type changes on a sub-group ask the user before
            // positions are updated.
            this.PositionSubGroupItemUserControl.OnBillingTypeChanged += PositionSubGroupItemUserControl_OnBillingTypeChanged;

            NumCounterQuickDayFactor.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            EnableInfoCheckBoxes(false, null);

            HandleCommandBindings();

            // Rights are checked and controls translated after the command bindings are set up.
            CheckRights();
            TranslateControls();
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);

            InitializeExpanderInfos(dataCollection);
            InitializeCheckBoxAutomateValidation(dataCollection);
            InitializeCheckBoxFilter(dataCollection);
            InitializeQuickAdd(dataCollection, processType);
            InitializeArticleSelectionGroups(dataCollection);
            InitializeInstanceChooseUserControl(owner, dataCollection);
            DownPaymentsUserControl.Initialize(_owner, _dataCollection);

            LabelProcessDayFactor.Visibility = Visibility.Collapsed;
            TextBoxProcessDayFactor.Visibility = Visibility.Collapsed;
            BorderDayFactorLeft.Visibility = Visibility.Collapsed;
            BorderDayFactorRight.Visibility = Visibility.Collapsed;
            // These three check boxes take their initial state from the stored configuration.
            CheckBoxAutoSelectLastInsertedPosition.IsChecked = _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlAutoSelectLastInsertedPosition;
            CheckBoxAutoChooseInstance.IsChecked = _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlAutoChooseInstance;
            CheckBoxUseCachedAvailabilityValues.IsChecked = _dataCollection.Configuration.UseCachedAvailabilityValues;

            // The previously active expander button is restored by name. A stored name with no
            // matching button is ignored.
            if (!string.IsNullOrWhiteSpace(_dataCollection.Configuration.ProcessHandlerPositionsTabUserControlCurrentPositionExpanderButton))
            {
                var expButton = GetAllPositionExpanderButtons().FirstOrDefault(e => e.Name == _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlCurrentPositionExpanderButton);
                if (expButton != null)
                {
                    expButton.IsActive = true;
                }
            }

            // Charter and purchase processes hide the grid for showing or hiding positions and
            // prices.
            if (processType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess))
            {
                GridShowHidePositionAndPrices.Visibility = Visibility.Collapsed;
            }

            // Only selling, rental, installation and manufacturing processes keep the
            // create-and-add-article button. EnableRestrictionChecks repeats this rule.
            if (processType != ProcessType.SellingProcess && processType != ProcessType.RentalProcess && processType != ProcessType.InstallationProcess && processType != ProcessType.ManufacturingProcess)
            {
                ButtonPositionsCreateAddArticle.Visibility = Visibility.Collapsed;
            }

            ServicePositionsSparePartsAssignmentUserControl.Initialize(_owner, _dataCollection);

            InitializeDataGridArticlesColumns(DataGridArticles, true);

            EnableRestrictionChecks(processType);

            // TryFindResource yields null when the style is missing, which leaves the rows with no
            // container style rather than throwing.
            DataGridArticles.ItemContainerStyle = (Style)this.TryFindResource("ListViewRowStylePosition");

            _isInitialized = true;
        }

        /// <summary>
        /// Asks the user to confirm a changed billing type. Only a Yes answer applies the new type
        /// (Item2) to the positions of the sub-group (Item1). Errors are logged.
        /// </summary>
        private void PositionSubGroupItemUserControl_OnBillingTypeChanged(object sender, Tuple<PositionSubGroup, IxriNo.DataWarehouse.Models.Enum.BillingType> e)
        {
            try
            {
                if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedBillingType"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureChangedBillingTypeHeadline")) == MessageBoxResult.Yes)
                {
                    SetBillingTypeForPositions(e.Item2, e.Item1);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Enables the restriction checks.
        /// </summary>
        private void EnableRestrictionChecks(ProcessType processType)
        {
            // Each control is tied to a restriction key. Several controls can share one key, as
            // the three net-weight controls do.
            RestrictionController.EnableRestrictionChecks(ButtonPositionsAddConfigurablePosition, OwnerType.Process, "PositionsAddConfigurablePosition");
            RestrictionController.EnableRestrictionChecks(ButtonPositionsCreateAddArticle, OwnerType.Process, "PositionsCreateAddArticle");
            RestrictionController.EnableRestrictionChecks(BorderPositionsCreateAddArticle, OwnerType.Process, "PositionsCreateAddArticle");
            RestrictionController.EnableRestrictionChecks(ExpanderButtonInstanceChoose, OwnerType.Process, "PositionsInstanceChoose");

            RestrictionController.EnableRestrictionChecks(NetWeightIconUserControlArticles, OwnerType.Process, "NetWeight");
            RestrictionController.EnableRestrictionChecks(LabelArticlesNetWeight, OwnerType.Process, "NetWeight");
            RestrictionController.EnableRestrictionChecks(LabelArticlesNetWeightLabel, OwnerType.Process, "NetWeight");

            RestrictionController.EnableRestrictionChecks(LabelArticlesNetVolume, OwnerType.Process, "NetVolume");

            RestrictionController.EnableRestrictionChecks(GrossWeightIconUserControlArticles, OwnerType.Process, "GrossWeight");
            RestrictionController.EnableRestrictionChecks(LabelArticlesGrossWeight, OwnerType.Process, "GrossWeight");
            RestrictionController.EnableRestrictionChecks(LabelArticlesGrossWeightLabel, OwnerType.Process, "GrossWeight");

            RestrictionController.EnableRestrictionChecks(LabelArticlesGrossVolume, OwnerType.Process, "GrossVolume");

            // Hides the add-article button again for other process types, after its restriction
            // checks are registered.
            if (processType != ProcessType.SellingProcess && processType != ProcessType.RentalProcess && processType != ProcessType.InstallationProcess && processType != ProcessType.ManufacturingProcess)
            {
                ButtonPositionsCreateAddArticle.Visibility = Visibility.Collapsed;
            }
        }

        private void CheckRights()
        {
            // Without the PROCESS/READ_PRICES right, the process price grid is collapsed. Nothing
            // here makes it visible again.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES") == false)
            {
                GridProcessPrice.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Initializes the expander infos.
        /// </summary>
        /// <param name="dataCollection">The datacollection object for this current data instance.</param>
        private void InitializeExpanderInfos(DataCollection dataCollection)
        {
            this.ExpanderInfos.IsExpanded = dataCollection.Configuration.ExpanderPositionLineItemsInfosIsExpanded;
        }

        /// <summary>
        /// Initializes the state of the Check-Button AutomateValidation.
        /// </summary>
        /// <param name="dataCollection">The datacollection object for this current data instance.</param>
        private void InitializeCheckBoxAutomateValidation(DataCollection dataCollection)
        {
            // When automatic validation is off in the settings, the check box and its border are
            // hidden and the configuration flag is forced to false, so a stored true cannot turn
            // validation on.
            if (dataCollection.IxriNoSettings.AutomateProcessValidation)
            {
                CheckboxAutomateValidation.Visibility = Visibility.Visible;
                ValidationBorder.Visibility = Visibility.Visible;
                CheckboxAutomateValidation.IsChecked = dataCollection.Configuration.AutomateProcessValidation;
            }
            else
            {
                CheckboxAutomateValidation.Visibility = Visibility.Collapsed;
                ValidationBorder.Visibility = Visibility.Collapsed;
                dataCollection.Configuration.AutomateProcessValidation = false;
            }
        }

        /// <summary>
        /// Initializes the check box filter.
        /// </summary>
        /// <param name="dataCollection">The datacollection object for this current data instance.</param>
        private void InitializeCheckBoxFilter(DataCollection dataCollection)
        {
            // Three filters are left out of the choices: critical positions, only fully ordered,
            // and only not fully ordered.
            var positionFilters = PositionFilter.GetObjects().Where(p => p.In(
                PositionFilter.ShowCriticalPosition,
                PositionFilter.ShowOnlyFullyOrdered,
                PositionFilter.ShowOnlyNotFullyOrdered) == false);

            this.MultiComboBoxPositionsFilter.ItemsSource = positionFilters;
            // A saved filter selection is restored only when one exists. Otherwise the combo box
            // keeps its default selection.
            if (_dataCollection.Configuration.SelectedPositionsFilter != null)
            {
                this.MultiComboBoxPositionsFilter.SelectedItems = PositionFilter.GetObjects(_dataCollection.Configuration.SelectedPositionsFilter);
            }
        }

        /// <summary>
        /// Initializes the article selection groups.
        /// </summary>
        /// <param name="dataCollection">The datacollection object for this current data instance.</param>
        private void InitializeArticleSelectionGroups(DataCollection dataCollection)
        {
            // Only selection groups created by the current user are listed, sorted by Order and
            // then by Name.
            _articleSelectionGroups = _dataCollection.ArticleSelectionGroups
                .Where(a => a.CreatedByHashcode == _dataCollection.CurrentUser.Hashcode).OrderBy(o => o.Order).ThenBy(a => a.Name).ToList();
            // The grid's source is cleared before the new list is assigned, so it rebinds to the
            // rebuilt list.
            DataGridArticleSelectionGroups.ItemsSource = null;
            DataGridArticleSelectionGroups.ItemsSource = _articleSelectionGroups;
        }

        /// <summary>
        /// Initializes the instance choose user control.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="dataCollection">The data collection.</param>
        private void InitializeInstanceChooseUserControl(Window owner, DataCollection dataCollection)
        {
            InstanceChooseUserControl.Initialize(owner, dataCollection, _positionLockHelper);
            // The create-position callback is assigned rather than added, so it replaces any
            // earlier one. The four events below use += and are removed again in Close.
            InstanceChooseUserControl.OnCreateNewPosition = this.InstanceChooseUserControl_CreateNewPosition;
            InstanceChooseUserControl.OnNewPositionsCreated += InstanceChooseUserControl_NewPositionsCreated;
            InstanceChooseUserControl.OnArticleAddedToPosition += InstanceChooseUserControl_ArticleAddedToPosition;
            InstanceChooseUserControl.OnArticleRemovedFromPosition += InstanceChooseUserControl_ArticleRemovedFromPosition;
            InstanceChooseUserControl.OnNotificationMessageSent += InstanceChooseUserControl_NotificationMessageSent;
            // FindResource throws when the brush is missing, unlike the TryFindResource call used
            // for the row style.
            this.ProgressBarDisposalProgress.Foreground = (Brush)this.FindResource("BackgroundBrush");
        }
        #endregion
    }
}
