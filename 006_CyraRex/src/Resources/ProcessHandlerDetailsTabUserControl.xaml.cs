/*
 * Implements the position-grid side of a process editor: moving selected positions between
 * subgroups, creating subgroups through a picker dialog, dropping old revisions, editing grid
 * cells, filter and validation toggles, selection and price totals. AugmentForm loads a Process
 * and assigns the state the other handlers read: _positions, PositionSubGroups, _useSubGroups,
 * CurrentProcess and the variation, type and billing fields. Creating a subgroup runs
 * CreateSubGroup, then AddSubGroup, then optionally builds a block of template positions that go
 * in through InsertNewPositions. When PositionOnlyEditingEnabled is set, each change is stored at
 * once through StoringProcessor.HandleStorable. Handlers catch and log their own exceptions
 * instead of letting them reach the UI.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, IxriNo.Visuals.Commands.ICommandPostProcessor
    {
        /// <summary>
        /// Moves the selected positions into the subgroup whose hashcode is the command parameter.
        /// They are placed directly before that group's last subtotal row, and later rows are pushed
        /// down to make room.
        /// </summary>
        private void CommandChangePositionSubGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Method: CommandChangePositionSubGroup_Executed
            try
            {
                if (DataGridArticles.SelectedItems.Count > 0)
                {
                    var subGroup = PositionSubGroups.FirstOrDefault(sg => sg.Hashcode == (string)e.Parameter);
                    // Sorting by Pos keeps the moved block in its previous relative order when it
                    // is renumbered below.
                    var positions = DataGridArticles.SelectedItems.Cast<Position>().OrderBy(p => p.Pos).ToList();

                    if (subGroup != null && positions.Count > 0)
                    {
                        // The list becomes the result of GetChildPositionsRecursive, sorted again
                        // by Pos, so every position that call adds is moved and renumbered with
                        // the selection.
                        positions = GetChildPositionsRecursive(positions, true).OrderBy(p => p.Pos).ToList();

                        // Example: the target's last subtotal has Pos 12 and 3 positions move.
                        // Other rows with Pos 12 or more shift up by 3, so the subtotal becomes
                        // 15, and the moved rows take 12, 13 and 14. With no subtotal row in the
                        // group, posIdx stays 999.
                        var lastPositionOfTargetGroup = _positions.LastOrDefault(pos => pos.PositionType == PositionType.SubTotal && pos.SubGroupHashcode == subGroup.Hashcode);
                        var posIdx = 999;
                        if (lastPositionOfTargetGroup != null)
                        {
                            posIdx = lastPositionOfTargetGroup.Pos;
                        }

                        // Moved positions are left out of the shift because they receive their
                        // numbers in the next loop. The numbers they leave behind are not
                        // reassigned here.
                        _positions.Where(ap => ap.Pos >= posIdx && !positions.Contains(ap)).ToList().ForEach(ap =>
                        {
                            ap.Pos += positions.Count;
                            ap.ForcePos = true;
                            ap.HasChanged = true;
                        });

                        positions.ForEach(p =>
                        {
                            p.PositionSubGroup = subGroup;
                            p.SubGroupHashcode = subGroup.Hashcode;
                            p.Pos = posIdx;
                            p.ForcePos = true;
                            posIdx++;
                            p.HasChanged = true;
                        });

                        // Working days of the moved positions are adjusted from the control's
                        // WorkingDays to the target subgroup's WorkingDays.
                        ProcessUIController.ChangePositionWorkingDays(_owner, _dataCollection, _process, positions, WorkingDays, subGroup.WorkingDays);

                        SubGroupsChanged?.Invoke(this, null);

                        RefreshDataGridPositions();

                        if (PositionOnlyEditingEnabled)
                        {
                            StoringProcessor.HandleStorable(CurrentProcess);
                        }
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandAddSubGroup_Executed(object sender, RoutedEventArgs e)
        {
            // Method: CommandAddSubGroup_Executed
            try
            {
                if (!IsReadOnly)
                {   
                    // The clicked element's DataContext must be a ListCollectionView over a
                    // List<PositionSubGroupItem>. If it is some other type, selectedItem is null
                    // and the new group gets no parent from the caller. The parent hashcode is
                    // read from the element at index 1, so the list needs at least two items. A
                    // failed cast or a shorter list throws, and the catch logs it.
                    var selectedItem = (List<PositionSubGroupItem>)(((e.OriginalSource as FrameworkElement).DataContext as ListCollectionView)?.SourceCollection);

                    string parentPositionSubGroupHashcode = selectedItem != null ? selectedItem[1].Group.ParentPositionSubGroupHashcode : string.Empty;

                    CreateSubGroup(parentPositionSubGroupHashcode);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Same steps as CommandAddSubGroup_Executed: read-only check, parent hashcode from the
        /// second item of the bound view, then CreateSubGroup.
        /// </summary>
        private void CommandAddSubGroupFromTree_Executed(object sender, RoutedEventArgs e)
        {
            // Method: CommandAddSubGroupFromTree_Executed
            try
            {
                if (!IsReadOnly)
                {
                    var selectedItem = (List<PositionSubGroupItem>)(((e.OriginalSource as FrameworkElement).DataContext as ListCollectionView)?.SourceCollection);

                    string parentPositionSubGroupHashcode = selectedItem != null ? selectedItem[1].Group.ParentPositionSubGroupHashcode : string.Empty;

                    CreateSubGroup(parentPositionSubGroupHashcode);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandAddSubGroupChild_Executed(object sender, RoutedEventArgs e)
        {
            // Method: CommandAddSubGroupChild_Executed
            try
            {
                // The parent is the PositionSubGroup bound to the clicked element. If the
                // DataContext is of another type, the next line throws and the catch logs it.
                var selectedItem = (e.OriginalSource as FrameworkElement).DataContext as PositionSubGroup;
                string parentPositionSubGroupHashcode = selectedItem.Hashcode;
                
                CreateSubGroup(parentPositionSubGroupHashcode);
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Shows the subgroup dialog and, once it is saved, turns subgrouping on, fills the new
        /// group's defaults, links it to its parent and registers it. Depending on settings, it
        /// then builds the group's template positions and selects one of them. An empty parent
        /// hashcode gives a top-level group unless the dialog itself chose a parent.
        /// </summary>
        private void CreateSubGroup(string parentPositionSubGroupHashcode)
        {
            // Method: CreateSubGroup
            var posIdx = int.MaxValue;
            PositionSubGroup subGroupToAdd = null;

            var picker = new IxriNo.Visuals.Handler.PositionSubGroupHandler(_dataCollection, posIdx, PositionSubGroups) { Owner = _owner };

            // ShowDialog blocks until the dialog closes, so Saved and CurrentStorable below hold
            // the dialog's final state.
            picker.ShowDialog();

            // check whether position subgroups were enabled before saving the position subgroup
            var posSubgrNotEnabled = _useSubGroups;

            if (picker.Saved)
            {
                // Adding the first subgroup turns subgrouping on for the control. The process flag
                // is written and stored only in position-only editing mode.
                if (!_useSubGroups)
                {
                    _useSubGroups = true;

                    if (PositionOnlyEditingEnabled)
                    {
                        CurrentProcess.UsePositionSubGroups = true;
                        CurrentProcess.HasChanged = true;
                        StoringProcessor.HandleStorable(CurrentProcess);
                    }
                }

                // The new group takes the process, billing type and default flat-rate discount
                // from the control, and is set to use the process's working days.
                picker.CurrentStorable.Process = CurrentProcess;
                picker.CurrentStorable.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
                picker.CurrentStorable.BillingType = CurrentBillingType;
                picker.CurrentStorable.DefaultDiscountForFlatRates = CurrentDefaultDiscountForFlatRates;

                // Entered when the caller passed a parent hashcode or the dialog already picked a
                // parent. A parent picked in the dialog wins, because the caller's hashcode is
                // applied only while ParentPositionSubGroup is still null.
                if (!string.IsNullOrEmpty(parentPositionSubGroupHashcode) || picker.CurrentStorable.ParentPositionSubGroup != null)
                {
                    // when there was present a subgroup in the add subgroup command, set it as parent subgroup for this new subgroup
                    if (!string.IsNullOrEmpty(parentPositionSubGroupHashcode) && picker.CurrentStorable.ParentPositionSubGroup == null)
                    {
                        picker.CurrentStorable.ParentPositionSubGroup = PositionSubGroups.FirstOrDefault(psg => psg.Hashcode == parentPositionSubGroupHashcode);
                    }

                    // parent positionGroup has to be applied to these position anyway after saving
                    if (_dataCollection.IxriNoSettings.RestrictPositionsToSubGroupEndPoint)
                    {
                        // With endpoint restriction, positions may only sit in leaf groups.
                        // Positions that belonged to the parent are therefore moved into the new
                        // child. The lookup uses the hashcode of the parent that applies.
                        foreach (var pos in _positions.Index.GetIndexed(p => p.SubGroupHashcode, picker.CurrentStorable.ParentPositionSubGroup?.Hashcode ?? parentPositionSubGroupHashcode))
                        {
                            // Example: parent P holds positions and child C is created under it;
                            // every position indexed under P's hashcode now gets C's hashcode and
                            // C as its group. If the caller's hashcode matches no subgroup, the
                            // lookup falls back to that hashcode itself.
                            pos.PositionSubGroup = picker.CurrentStorable;
                            pos.SubGroupHashcode = picker.CurrentStorable.Hashcode;
                        }
                    }
                }

                // The group is added to the process only when one is loaded. AddSubGroup below
                // still adds it to the control's list either way.
                if (CurrentProcess != null)
                {
                    CurrentProcess.PositionSubGroups.Add(picker.CurrentStorable);
                }

                AddSubGroup(picker.CurrentStorable);

                // subGroupToAdd stays null when the dialog was not saved, so none of the steps
                // below run.
                subGroupToAdd = picker.CurrentStorable;
            }

            // Give the newly added subgroup a unique positions set containing start text position, subtotal and end text position
            string posToSelect = null;
            if (subGroupToAdd != null)
            {
                // The template rows are collected in this order: optional empty row, header text,
                // optional empty row, optional empty row, subtotal, optional empty row, optional
                // line, optional page break. The whole list is inserted in one call at the end.
                if (_dataCollection.IxriNoSettings.DefaultSubGroupCreatePosition)
                {
                    DataGridArticles.SelectedItem = null;

                    var newPositions = new List<Position>();

                    if (_dataCollection.IxriNoSettings.HeadlineTextSetting.CreateEmptyRowStart)
                    {
                        // CreateAddEmptyPosition receives newPositions and the subgroup as
                        // arguments. The text and subtotal rows below, by contrast, are added to
                        // the list explicitly here.
                        PositionController.CreateAddEmptyPosition(_dataCollection, subGroupToAdd, newPositions, _dataCollection.IxriNoSettings.HeadlineTextSetting);
                    }

                    var titleText = subGroupToAdd.Name;

                    var hdr = PositionController.CreateAddPositionText(_dataCollection, titleText, _dataCollection.IxriNoSettings.HeadlineTextSetting, false);
                    hdr.SubGroupHashcode = subGroupToAdd.Hashcode;
                    hdr.PositionSubGroup = subGroupToAdd;
                    hdr.ShowOnPacklist = false;

                    // posSubgrNotEnabled holds _useSubGroups as it was before the dialog. This
                    // branch therefore runs only when subgrouping was off until now, and it pins
                    // the first group's header to Pos 0.
                    if (!posSubgrNotEnabled)
                    {
                        hdr.Pos = 0;
                        hdr.ForcePos = true;
                    }

                    newPositions.Add(hdr);

                    // The header is selected afterwards, unless an empty row follows it; then that
                    // empty row's hashcode takes its place.
                    posToSelect = hdr.Hashcode;

                    if (_dataCollection.IxriNoSettings.HeadlineTextSetting.CreateEmptyRowEnd)
                    {
                        posToSelect = PositionController.CreateAddEmptyPosition(_dataCollection, subGroupToAdd, newPositions, _dataCollection.IxriNoSettings.HeadlineTextSetting).Hashcode;
                    }

                    if (_dataCollection.IxriNoSettings.SubtotalTextSetting.CreateEmptyRowStart)
                    {
                        PositionController.CreateAddEmptyPosition(_dataCollection, subGroupToAdd, newPositions, _dataCollection.IxriNoSettings.SubtotalTextSetting);
                    }

                    var subTitleText = subGroupToAdd.Name;

                    var ZS = PositionController.CreateAddPositionSubtotal(_dataCollection, subTitleText, _dataCollection.IxriNoSettings.SubtotalTextSetting, _dataCollection.IxriNoSettings.DefaultResetSubtotal);

                    ZS.SubGroupHashcode = subGroupToAdd.Hashcode;
                    ZS.PositionSubGroup = subGroupToAdd;

                    newPositions.Add(ZS);

                    if (_dataCollection.IxriNoSettings.SubtotalTextSetting.CreateEmptyRowEnd)
                    {
                        PositionController.CreateAddEmptyPosition(_dataCollection, subGroupToAdd, newPositions, _dataCollection.IxriNoSettings.SubtotalTextSetting);
                    }

                    // Line and pagebreak after Position for subgroup subtotal will be created newly, not copied from settings to work correctly with complex structures
                    if (_dataCollection.IxriNoSettings.DefaultSubtotalCreateLineAfter)
                    {
                        var pL = PositionController.CreateAddPositionLine(_dataCollection);

                        pL.SubGroupHashcode = subGroupToAdd.Hashcode;
                        pL.PositionSubGroup = subGroupToAdd;

                        newPositions.Add(pL);
                    }

                    if (_dataCollection.IxriNoSettings.DefaultSubtotalCreatePagebreakAfter)
                    {
                        var pW = CreateAddPositionWrap(false, false);

                        pW.SubGroupHashcode = subGroupToAdd.Hashcode;
                        pW.PositionSubGroup = subGroupToAdd;

                        newPositions.Add(pW);
                    }

                    InsertNewPositions(newPositions);
                }

                // The grid is refreshed even when template creation is switched off.
                RefreshDataGridPositions();

                // select the newly added positiongroup to be able to edit it next
                if (!string.IsNullOrEmpty(posToSelect))
                {
                    // _selectedItems holds position hashcodes. It is reduced to the one target,
                    // applied to the grid by SetSelectedItems, and the grid is refreshed again.
                    _selectedItems.Clear();
                    _selectedItems.Add(posToSelect);

                    SetSelectedItems();

                    RefreshDataGridPositions();
                }
            }
        }

        /// <summary>
        /// Links the group to the current process and appends it to PositionSubGroups. It then
        /// makes the group the only selected subgroup and stores it in position-only editing mode.
        /// </summary>
        private void AddSubGroup(PositionSubGroup subGroup)
        {
            // Method: AddSubGroup
            subGroup.Process = CurrentProcess;

            PositionSubGroups.Add(subGroup);

            // Check for positions that has no subgroup hashcode set, when subgroups assigned to this process became active
            foreach (var pos in _positions.Where(p => string.IsNullOrEmpty(p.SubGroupHashcode) || p.SubGroupHashcode == "TempItemNotSaved"))
            {
                // Positions with an empty hashcode or the "TempItemNotSaved" value join the new
                // group. When the first subgroup is created, this puts every existing ungrouped
                // position into it.
                pos.SubGroupHashcode = subGroup.Hashcode;
                pos.PositionSubGroup = subGroup;
            }

            SubGroupsChanged?.Invoke(this, null);

            SelectedSubGroups.Clear();
            SelectedSubGroups.Add(subGroup);

            if (PositionOnlyEditingEnabled) StoringProcessor.HandleStorable(subGroup);
        }

        private void CommandRemoveOldRevisions_Executed(object sender, RoutedEventArgs e)
        {
            // Method: CommandRemoveOldRevisions_Executed
            try
            {
                // ToList takes a snapshot, so the loop can remove items from Positions without
                // enumerating the collection it is changing.
                var notLatestPositions = Positions.Where(p => !p.IsLastRevision).ToList();

                foreach (var np in notLatestPositions)
                {
                    // Removed revisions are marked deleted and moved to RemovedPositions rather
                    // than simply discarded.
                    np.IsDeleted = true;

                    Positions.Remove(np);

                    RemovedPositions.Add(np);
                }

                // The refresh reapplies the current search box text.
                RefreshDataGridPositions(TextBoxPositionsSearch.Text);
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void DataGridArticles_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Method: DataGridArticles_BeginningEdit
            try
            {
                // Cancel is set on every begin-edit request, whatever the row or column.
                e.Cancel = true;
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void DataGridArticles_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            // Method: DataGridArticles_PreparingCellForEdit
            try
            {
                // The cell value is read through the column's SortMemberPath. A null value makes
                // ToString throw, and the catch logs it. The editing element is assumed to be a
                // TextBox.
                var cellContent = e.Row.DataContext.GetPropertyByPath(e.Column.SortMemberPath).ToString();

                var sortMemberPath = e.Column.SortMemberPath;
                (e.EditingElement as TextBox).Text = cellContent;

                // Input validation is attached per column: positive numbers for the charged
                // amount, decimals for the single price.
                if (sortMemberPath == "ChargedAmount")
                {
                    (e.EditingElement as TextBox).EnableTextBoxValidationPositiveNumeric();
                }
                if (sortMemberPath == "SinglePrice")
                {
                    (e.EditingElement as TextBox).EnableTextBoxValidationDecimalN5();
                }
                
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void DataGridArticles_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Method: DataGridArticles_CellEditEnding
            try
            {
                var textBox = e.EditingElement as TextBox;

                var currentPosition = e.Row.DataContext as Position;

                var sortMemberPath = e.Column.SortMemberPath;

                var positionChanged = false;

                if (currentPosition != null)
                {
                    // The amount is written only when the parsed text differs from the current
                    // value, and the change is then passed on through
                    // ContainerOrReferenceAmountChanged.
                    if (sortMemberPath == "ChargedAmount" && currentPosition.ChargedAmount != textBox.Text.ToDecimal())
                    {
                        currentPosition.ChargedAmount = textBox.Text.ToDecimal();

                        PositionUIController.ContainerOrReferenceAmountChanged(_owner, _dataCollection, _positions, currentPosition);

                        positionChanged = true;
                    }
                    else if (sortMemberPath == "SinglePrice")
                    {
                        // Normalizes decimal-comma input before comparing it. "12,500" becomes
                        // "12,5" and then "12,50", because the comma is second to last. "12,000"
                        // trims to "12," and stays that way, because the second-last character is
                        // "2".
                        if (textBox.Text.Contains(","))
                        {
                            textBox.Text = textBox.Text.TrimEnd('0');

                            if (textBox.Text[textBox.Text.Length - 2] == ',')
                            {
                                textBox.Text += "0";
                            }
                        }

                        // The comparison is between strings, so the same amount written
                        // differently from SinglePrice.ToString() also counts as a change.
                        if (currentPosition.SinglePrice.ToString() != textBox.Text)
                        {
                            currentPosition.SinglePrice = textBox.Text.ToDecimal();

                            // Orders copy the price into SourceSinglePrice and incoming invoices
                            // into EffectiveSinglePrice; other variations change SinglePrice only.
                            if (CurrentProcessVariation == ProcessVariation.Order)
                            {
                                currentPosition.SourceSinglePrice = currentPosition.SinglePrice;
                            }
                            else if (CurrentProcessVariation == ProcessVariation.IncomingInvoice)
                            {
                                currentPosition.EffectiveSinglePrice = currentPosition.SinglePrice;
                            }
                            positionChanged = true;
                        }
                    }
                    else if (sortMemberPath == "NameTranslated" && currentPosition.NameTranslated != textBox.Text)
                    {
                        currentPosition.NameTranslated = textBox.Text;
                        // The formatted name is rebuilt by placing the plain text, padded with
                        // spaces, between the RTF block start and end markers.
                        currentPosition.FormattedNameTranslated = $"{RtfController.RtfBlockStart} {textBox.Text} {RtfController.RtfBlockEnd}";
    
                        positionChanged = true;
                    }

                    if (positionChanged)
                    {
                        // delay call
                        var dt = new DispatcherTimer(DispatcherPriority.Send);
                        // The timer stops on its first tick, so it refreshes the grid once, about
                        // 100 ms later at Send priority, in addition to the immediate refresh or
                        // validation below.
                        dt.Tick += (s, esub) => { dt.Stop(); RefreshDataGridPositions(); };
                        dt.Interval = TimeSpan.FromMilliseconds(100);
                        dt.Start();

                        currentPosition.HasChanged = true;

                        // In position-only mode the process is marked changed and stored, and the
                        // edit lock on the position is released.
                        if (PositionOnlyEditingEnabled)
                        {
                            CurrentProcess.HasChanged = true;

                            StoringProcessor.HandleStorable(CurrentProcess);

                            _positionLockHelper.ReleaseObject(currentPosition);
                        }

                        // With automated validation and an owner window, validation with save
                        // takes the place of the plain refresh.
                        if (_dataCollection.Configuration.AutomateProcessValidation && _owner != null)
                        {
                            ValidatePositionsWithSave();
                        }
                        else
                        {
                            RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CheckboxAutomateValidation_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Method: CheckboxAutomateValidation_CheckedChanged
            try
            {
                // A null IsChecked makes .Value throw, and the catch logs it.
                var isChecked = CheckboxAutomateValidation.IsChecked.Value;

                // The flag is kept in the configuration. Checking the box also validates at once,
                // while unchecking only stores the flag.
                _dataCollection.Configuration.AutomateProcessValidation = isChecked;
                
                if (isChecked)
                {
                    ValidatePositionsWithSave();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void MultiComboBoxPositionsFilter_Checked(object sender, SelectionChangedEventArgs e)
        {
            // Method: MultiComboBoxPositionsFilter_Checked
            try
            {
                // Selection changes that arrive before initialization has finished are ignored.
                if (_isInitialized)
                {
                    List<PositionFilter> selectedPositionsFilterCollection = null;
                    if (MultiComboBoxPositionsFilter.SelectedItems != null)
                    {
                        selectedPositionsFilterCollection = MultiComboBoxPositionsFilter.SelectedItems.Cast<PositionFilter>().ToList();
                    }

                    // Filters are kept as lists of NumericValue, under separate settings for the
                    // planning UI and the normal UI. The setting becomes null when SelectedItems
                    // is null.
                    if (!IsPlanningUI)
                    {
                        _dataCollection.Configuration.SelectedPositionsFilter = selectedPositionsFilterCollection != null ?
                            selectedPositionsFilterCollection.Select(f => f.NumericValue).ToList() :
                            null;
                    }
                    else
                    {
                        _dataCollection.Configuration.SelectedPositionsFilterForPlanningUI = selectedPositionsFilterCollection != null ?
                            selectedPositionsFilterCollection.Select(f => f.NumericValue).ToList() :
                            null;
                    }

                    // Validation runs only when the source-warehouse-not-OK filter is selected and
                    // CanValidate allows it, so that filter has fresh status data.
                    if (selectedPositionsFilterCollection != null && selectedPositionsFilterCollection.Contains(PositionFilter.StatusSourceWarehouseNotOk) && CanValidate())
                    {
                        ValidatePositions(false);
                    }

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void DataGridArticles_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Method: DataGridArticles_PreviewKeyDown
            try
            {
                if (e.Key == Key.Delete)
                {
                    // The Delete key runs CommandDeletePosition with a null parameter and target.
                    // The key is not marked handled, so the grid still receives it.
                    CommandDeletePosition.Execute(null, null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        public void SelectPositions(IEnumerable<Position> positions)
        {
            // Method: SelectPositions
            foreach (var pos in positions)
            {
                // Only positions currently listed in the grid's Items are added. The existing
                // selection is kept, so the new positions add to it.
                if (DataGridArticles.Items.Contains(pos))
                {
                    DataGridArticles.SelectedItems.Add(pos);
                }
            }
        }

        /// <summary>
        /// All three totals are computed by Process's static methods from the same positions and
        /// discount, then shown with format N2: two decimals with culture group separators, so
        /// 1234.5 appears as "1,234.50" in an en-US culture.
        /// </summary>
        public void CalculateAndRenderPrices(IEnumerable<Position> positions, decimal processDiscount)
        {
            var subTotal = Process.CalculateSubtotalDiscounted(positions, processDiscount);
            var taxvalue = Process.CalculateTaxValue(positions, processDiscount);
            var totalValue = Process.CalculateTotalValue(positions, processDiscount);

            LabelPositionsSubtotalProcessDiscountValue.Content = processDiscount.ToString("N2");
            LabelPositionsSubtotalValue.Content = subTotal.ToString("N2");
            LabelPositionsTaxValue.Content = taxvalue.ToString("N2");
            LabelPositionsTotalValue.Content = totalValue.ToString("N2");
        }

        /// <summary>
        /// Loads a process into the control. Positions and subgroups are set before CurrentProcess,
        /// derived quantities and approvals are computed next, child controls and visibility
        /// follow, and validation or a refresh runs last.
        /// </summary>
        public void AugmentForm(Process process)
        {
            // Method: AugmentForm
            _processDiscount = process.ProcessDiscount;
            _positions = process.Positions;
            PositionController.ResetIsWarranty(_positions, process.Date);

            // Both subgroup lists are cleared before filling, so they hold exactly this process's
            // groups and none from a previously loaded process.
            PositionSubGroups.Clear();
            PositionSubGroups.AddRange(process.PositionSubGroups);
            RemovedPositionSubGroups.Clear();
            RemovedPositionSubGroups.AddRange(process.RemovedPositionSubGroups);

            _useSubGroups = process.UsePositionSubGroups;

            CurrentProcessProject = _dataCollection.ProcessProjects[process.ProcessProjectHashcode];

            CurrentProcess = process;
            CurrentProcessVariation = process.ProcessVariation;
            CurrentProcessType = process.ProcessType;
            CurrentBillingType = process.BillingType;

            // Ordered quantities and approvals are computed before the child controls receive the
            // process.
            OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, CurrentProcess, _positions);
            ProcessController.CalculateProcessApprovals(_dataCollection, CurrentProcess, _positions);

            DownPaymentsUserControl.AugmentForm(process);
            InstanceChooseUserControl.AugmentForm(process);

            ServicePositionsSparePartsAssignmentUserControl.AugmentForm(CurrentProcess, _positions);

            HandleVisibilityForProcessVariation(process.ProcessType, process.ProcessVariation);

            // With automated validation on, ValidatePositions(true) takes the place of the plain
            // refresh.
            if (_dataCollection.Configuration.AutomateProcessValidation)
            {
                ValidatePositions(true);
            }
            else
            {
                RefreshDataGridPositions();
            }
        }
    }
}
