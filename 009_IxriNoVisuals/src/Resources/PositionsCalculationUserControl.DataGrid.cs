/*
 * Wires the billing commands of the positions calculation control and reacts to edits made in its
 * data grids. HandleCommandBindings registers each routed command with its Executed and CanExecute
 * handlers and attaches it to a button. In billing mode it also adds Delete key gestures and
 * builds a process context menu. The CanExecute handlers enable commands based on billing mode, a
 * selected billing basket, grid selections and credit note mode. After AddPropertyChangedEvent
 * subscribes the positions, edits arrive at Pos_PropertyChanged, which dispatches by property name
 * to column handlers that check or pass on the change and then call CalculateSummaryValues.
 */
namespace IxriNo.Visuals.Resources
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using RenreTra.TransferModels;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class PositionsCalculationUserControl
    {
        #region Private Methods
        /// <summary>
        /// Builds the command wiring for the control; it is meant to run once, since every call
        /// adds another CommandBinding for the same commands. Each routed command gets a binding on
        /// the control so that a button inside it finds the Executed and CanExecute handlers as the
        /// command bubbles up, and WPF then enables or disables that button from the CanExecute
        /// result.
        /// </summary>
        private void HandleCommandBindings()
        {
            // CommandAddBillingBasket
            var cb_CommandAddBillingBasket = new CommandBinding(CommandAddBillingBasket, CommandAddBillingBasket_Executed, CommandAddBillingBasket_CanExecute);
            // The binding sits on the control rather than on the button, so any element inside the
            // control that uses this command, including a key gesture, reaches the same handlers.
            CommandBindings.Add(cb_CommandAddBillingBasket);
            this.ButtonNewBillingBasket.Command = CommandAddBillingBasket; // MenuItem can only have a command, not an event

            // CommandEditBillingBasket
            var cb_CommandEditBillingBasket = new CommandBinding(CommandEditBillingBasket, CommandEditBillingBasket_Executed, CommandEditBillingBasket_CanExecute);
            CommandBindings.Add(cb_CommandEditBillingBasket);
            this.ButtonEditBillingBasket.Command = CommandEditBillingBasket;

            // CommandDeleteBillingBasket
            var cb_CommandDeleteBillingBasket = new CommandBinding(CommandDeleteBillingBasket, CommandDeleteBillingBasket_Executed, CommandDeleteBillingBasket_CanExecute);
            CommandBindings.Add(cb_CommandDeleteBillingBasket);
            this.ButtonDeleteBillingBasket.Command = CommandDeleteBillingBasket;

            // CommandAddBillingBasketTextPosition
            var cb_CommandAddBillingBasketTextPosition = new CommandBinding(CommandAddBillingBasketTextPosition, CommandAddBillingBasketTextPosition_Executed, CommandAddBillingBasketTextPosition_CanExecute);
            CommandBindings.Add(cb_CommandAddBillingBasketTextPosition);
            this.ButtonNewBillingBasketTextPosition.Command = CommandAddBillingBasketTextPosition; // MenuItem can only have a command, not an event

            // CommandAddBillingBasketFlatRatePosition
            var cb_CommandAddBillingBasketFlatRatePosition = new CommandBinding(CommandAddBillingBasketFlatRatePosition, CommandAddBillingBasketFlatRatePosition_Executed, CommandAddBillingBasketFlatRatePosition_CanExecute);
            CommandBindings.Add(cb_CommandAddBillingBasketFlatRatePosition);
            this.ButtonNewBillingBasketFlatRatePosition.Command = CommandAddBillingBasketFlatRatePosition; // MenuItem can only have a command, not an event

            // CommandDeleteBillingBasketPosition
            var cb_CommandDeleteBillingBasketPosition = new CommandBinding(CommandDeleteBillingBasketPosition, CommandDeleteBillingBasketPosition_Executed, CommandDeleteBillingBasketPosition_CanExecute);
            CommandBindings.Add(cb_CommandDeleteBillingBasketPosition);
            this.ButtonDeleteBillingBasketPosition.Command = CommandDeleteBillingBasketPosition;

            // CommandMoveBillingBasketPositionUp
            var cb_CommandMoveBillingBasketPositionUp = new CommandBinding(CommandMoveBillingBasketPositionUp, CommandMoveBillingBasketPositionUp_Executed, CommandMoveBillingBasketPositionUp_CanExecute);
            CommandBindings.Add(cb_CommandMoveBillingBasketPositionUp);
            this.ButtonMoveBillingBasketPositionUp.Command = CommandMoveBillingBasketPositionUp;

            // CommandMoveBillingBasketPositionDown
            var cb_CommandMoveBillingBasketPositionDown = new CommandBinding(CommandMoveBillingBasketPositionDown, CommandMoveBillingBasketPositionDown_Executed, CommandMoveBillingBasketPositionDown_CanExecute);
            CommandBindings.Add(cb_CommandMoveBillingBasketPositionDown);
            this.ButtonMoveBillingBasketPositionDown.Command = CommandMoveBillingBasketPositionDown;

            // CommandAddAllPositionsToBasket
            var cb_CommandAddAllPositionsToBasket = new CommandBinding(CommandAddAllPositionsToBasket, CommandAddAllPositionsToBasket_Executed, CommandAddAllPositionsToBasket_CanExecute);
            CommandBindings.Add(cb_CommandAddAllPositionsToBasket);
            this.ButtonAddToBasketPositionAll.Command = CommandAddAllPositionsToBasket; // MenuItem can only have a command, not an event

            // CommandAddAllVisiblePositionsToBasket
            var cb_CommandAddAllVisiblePositionsToBasket = new CommandBinding(CommandAddAllVisiblePositionsToBasket, CommandAddAllVisiblePositionsToBasket_Executed, CommandAddAllVisiblePositionsToBasket_CanExecute);
            CommandBindings.Add(cb_CommandAddAllVisiblePositionsToBasket);
            this.ButtonAddToBasketPositionVisible.Command = CommandAddAllVisiblePositionsToBasket;

            // CommandPlanBillingSetDate
            var cb_CommandPlanBillingSetDate = new CommandBinding(CommandPlanBillingSetDate, CommandPlanBillingSetDate_Executed, CommandPlanBillingSetDate_CanExecute);
            CommandBindings.Add(cb_CommandPlanBillingSetDate);
            this.ButtonPlanBillingSetDate.Command = CommandPlanBillingSetDate; // MenuItem can only have a command, not an event

            // CommandPlanBillingSetDayFactor
            var cb_CommandPlanBillingSetDayFactor = new CommandBinding(CommandPlanBillingSetDayFactor, CommandPlanBillingSetDayFactor_Executed, CommandPlanBillingSetDayFactor_CanExecute);
            CommandBindings.Add(cb_CommandPlanBillingSetDayFactor);
            this.ButtonPlanBillingSetDayFactor.Command = CommandPlanBillingSetDayFactor; // MenuItem can only have a command, not an event

            // CommandPlanBillingMaxValues
            var cb_CommandPlanBillingMaxValues = new CommandBinding(CommandPlanBillingMaxValues, CommandPlanBillingMaxValues_Executed, CommandPlanBillingMaxValues_CanExecute);
            CommandBindings.Add(cb_CommandPlanBillingMaxValues);
            this.ButtonPlanBillingMaxValues.Command = CommandPlanBillingMaxValues;

            // CommandProformaInvoice
            var cb_CommandProformaInvoice = new CommandBinding(CommandProformaInvoice, CommandProformaInvoice_Executed, CommandProformaInvoice_CanExecute);
            CommandBindings.Add(cb_CommandProformaInvoice);
            this.ButtonProformaInvoice.Command = CommandProformaInvoice;

            // CommandInvoice
            var cb_CommandInvoice = new CommandBinding(CommandInvoice, CommandInvoice_Executed, CommandInvoice_CanExecute);
            CommandBindings.Add(cb_CommandInvoice);
            this.ButtonInvoice.Command = CommandInvoice;

            // CommandCreditNote
            var cb_CommandCreditNote = new CommandBinding(CommandCreditNote, CommandCreditNote_Executed, CommandCreditNote_CanExecute);
            CommandBindings.Add(cb_CommandCreditNote);
            this.ButtonCreditNote.Command = CommandCreditNote;

            // CommandSetPositionDiscount
            var cb_CommandSetPositionDiscount = new CommandBinding(CommandSetPositionDiscount, CommandSetPositionDiscount_Executed, CommandSetPositionDiscount_CanExecute);
            CommandBindings.Add(cb_CommandSetPositionDiscount);
            this.ButtonSetPositionDiscount.Command = CommandSetPositionDiscount;

            // CommandSetPositionDiscount2
            var cb_CommandSetPositionDiscount2 = new CommandBinding(CommandSetPositionDiscount2, CommandSetPositionDiscount2_Executed, CommandSetPositionDiscount2_CanExecute);
            CommandBindings.Add(cb_CommandSetPositionDiscount2);
            this.ButtonSetPositionDiscount2.Command = CommandSetPositionDiscount2;

            // The process commands, the Delete shortcuts and the context menu exist only in
            // billing mode; outside it these commands have no binding, so WPF reports them as not
            // executable.
            if (_isBilling)
            {
                // CommandAddProcessFlatRateToBasket
                var cb_CommandAddProcessFlatRateToBasket = new CommandBinding(CommandAddProcessFlatRateToBasket, CommandAddProcessFlatRateToBasket_Executed, CommandAddProcessFlatRateToBasket_CanExecute);
                CommandBindings.Add(cb_CommandAddProcessFlatRateToBasket);

                // CommandAddProcessToBasket
                var cb_CommandAddProcessToBasket = new CommandBinding(CommandAddProcessToBasket, CommandAddProcessToBasket_Executed, CommandAddProcessToBasket_CanExecute);
                CommandBindings.Add(cb_CommandAddProcessToBasket);

                // add shortcouts
                Auxiliaries.AddKeyGesture(this.DataGridBasketPositions, Key.Delete, ModifierKeys.None, CommandDeleteBillingBasketPosition);
                Auxiliaries.AddKeyGesture(this.DataGridBillingBaskets, Key.Delete, ModifierKeys.None, CommandDeleteBillingBasket);

                // Stored in a field rather than attached here, so another part of the control can
                // assign it to the process rows.
                _processContextMenu = new ContextMenu();

                // ContextMenuAddProcessToBasket
                var miCommandAddProcessToBasket = new MenuItem();
                miCommandAddProcessToBasket.Header = _dataCollection.GetTranslation("ContextMenuAddProcessToBasket");
                miCommandAddProcessToBasket.ToolTip = _dataCollection.GetTranslation("ContextMenuAddProcessToBasketToolTip");
                miCommandAddProcessToBasket.Command = CommandAddProcessToBasket; // MenuItem can only have a command, not an event
                // The binding is also added to the menu item itself, because a context menu opens
                // in its own popup tree and a command routed from it would otherwise not bubble
                // through this control's CommandBindings.
                miCommandAddProcessToBasket.CommandBindings.Add(cb_CommandAddProcessToBasket);

                // ContextMenuAddProcessFlatRateToBasket
                var miCommandAddProcessFlatRateToBasket = new MenuItem();
                miCommandAddProcessFlatRateToBasket.Header = _dataCollection.GetTranslation("ContextMenuAddProcessFlatRateToBasket");
                miCommandAddProcessFlatRateToBasket.ToolTip = _dataCollection.GetTranslation("ContextMenuAddProcessFlatRateToBasketToolTip");
                miCommandAddProcessFlatRateToBasket.Command = CommandAddProcessFlatRateToBasket; // MenuItem can only have a command, not an event
                miCommandAddProcessFlatRateToBasket.CommandBindings.Add(cb_CommandAddProcessFlatRateToBasket);

                // Menu order is fixed here: add the process first, then add it as a flat rate.
                _processContextMenu.Items.Add(miCommandAddProcessToBasket);
                _processContextMenu.Items.Add(miCommandAddProcessFlatRateToBasket);
            }
        }

        /// <summary>
        /// Adding a basket needs only billing mode. No basket has to be selected, unlike the other
        /// basket commands.
        /// </summary>
        private void CommandAddBillingBasket_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling;
        }

        private void CommandEditBillingBasket_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing, like most basket commands below, needs billing mode and a basket selected
            // in the baskets grid.
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandDeleteBillingBasket_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandAddBillingBasketTextPosition_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandAddBillingBasketFlatRatePosition_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandDeleteBillingBasketPosition_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting positions also needs at least one row selected in the basket positions
            // grid, not just a selected basket.
            e.CanExecute = _isBilling && _selectedBillingBasket != null && this.DataGridBasketPositions.SelectedItems.Count > 0;
        }

        private void CommandMoveBillingBasketPositionUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // SelectedItems is filtered to BillingBasketPosition so that rows of other types, such
            // as a placeholder row, do not take part in the check.
            var basketPositions = DataGridBasketPositions.SelectedItems?.OfType<BillingBasketPosition>().ToList();

            // The parent hashcode of the first selected row is the reference. It is null when that
            // row has no parent, and then every other selected row must have none either.
            var firstHashcode = basketPositions?.FirstOrDefault()?.ParentBillingBasketPositionHashcode;

            // Moving is allowed only when all selected rows share one parent. For example, two
            // children of the same process position can move together, but a child selected
            // together with a top-level row disables the command because their parent hashcodes
            // differ.
            e.CanExecute = _isBilling
                            && _selectedBillingBasket != null
                            && basketPositions != null
                            && basketPositions.Count > 0
                            && basketPositions.All(bbpos => bbpos.ParentBillingBasketPositionHashcode == firstHashcode);
        }

        private void CommandMoveBillingBasketPositionDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same check as for moving up: the selected basket positions must all share the first
            // row's parent hashcode, so a block only ever moves among its siblings.
            var basketPositions = DataGridBasketPositions.SelectedItems?.OfType<BillingBasketPosition>().ToList();

            var firstHashcode = basketPositions?.FirstOrDefault()?.ParentBillingBasketPositionHashcode;

            e.CanExecute = _isBilling
                            && _selectedBillingBasket != null
                            && basketPositions != null
                            && basketPositions.Count > 0
                            && basketPositions.All(bbpos => bbpos.ParentBillingBasketPositionHashcode == firstHashcode);
        }

        /// <summary>
        /// Adding all positions and adding only the visible ones share the same rule: billing mode
        /// and a selected basket.
        /// </summary>
        private void CommandAddAllPositionsToBasket_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandAddAllVisiblePositionsToBasket_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandPlanBillingSetDate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The planning commands for date, day factor and maximum values apply to the selected
            // basket, so each needs one.
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandPlanBillingSetDayFactor_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandPlanBillingMaxValues_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandProformaInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Proforma invoice and invoice are offered only outside credit note mode, and credit
            // note only inside it, so the two kinds of document are never both enabled.
            e.CanExecute = _isBilling && _selectedBillingBasket != null && !_isCreditNoteMode;
        }

        private void CommandInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null && !_isCreditNoteMode;
        }

        private void CommandCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null && _isCreditNoteMode;
        }

        private void CommandAddProcessFlatRateToBasket_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // These CanExecute handlers are reached only in billing mode, because their bindings
            // are added only then; the _isBilling check still keeps them consistent with the
            // others.
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandAddProcessToBasket_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _isBilling && _selectedBillingBasket != null;
        }

        private void CommandSetPositionDiscount_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The discount commands work on the billing positions grid, not on the basket. They
            // need neither billing mode nor a basket, only at least one selected row.
            e.CanExecute = this.DataGridBillingPositions.SelectedItems?.Count > 0;
        }

        private void CommandSetPositionDiscount2_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridBillingPositions.SelectedItems?.Count > 0;
        }

        /// <summary>
        /// Subscribes every current billing position's Position to change notifications. It removes
        /// the handler before adding it, so calling this again after the list changes never
        /// attaches the handler twice to the same Position and each edit is handled once.
        /// </summary>
        public void AddPropertyChangedEvent()
        {
            foreach (var billingPos in _billingPositions)
            {
                billingPos.Position.PropertyChanged -= Pos_PropertyChanged;
                billingPos.Position.PropertyChanged += Pos_PropertyChanged;
            }
        }

        /// <summary>
        /// Detaches the handler from every current position. Positions removed from
        /// _billingPositions before this call keep their subscription.
        /// </summary>
        public void RemovePropertyChangedEvent()
        {
            foreach (var billingPos in _billingPositions)
            {
                billingPos.Position.PropertyChanged -= Pos_PropertyChanged;
            }
        }

        /// <summary>
        /// Routes a Position change to the matching column handler. The old value comes from the
        /// Position's GetOldValue and is unboxed to that column's type, decimal or BillingType.
        /// </summary>
        private void Pos_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var pos = sender as Position;
            // Looks up the billing position that wraps the changed Position by reference, so the
            // handlers get access to basket data such as AmountAlreadyDelivered.
            var billingPos = _billingPositions.FirstOrDefault(bp => bp.Position == pos);

            // The property names are checked separately and not with else, but a single
            // notification carries one name, so at most one handler runs per event.
            if (e.PropertyName == nameof(Position.ChargedAmount))
            {
                OnColumnChargedAmount_Changed(billingPos, (decimal)pos.GetOldValue(nameof(Position.ChargedAmount)), pos.ChargedAmount);
            }

            if (e.PropertyName == nameof(Position.BillingType))
            {
                OnColumnBillingType_Changed(billingPos, (BillingType)pos.GetOldValue(nameof(Position.BillingType)), pos.BillingType);
            }

            if (e.PropertyName == nameof(Position.Discount))
            {
                OnColumnDiscount_Changed(billingPos, (decimal)pos.GetOldValue(nameof(Position.Discount)), pos.Discount);
            }

            if (e.PropertyName == nameof(Position.Discount2))
            {
                OnColumnDiscount2_Changed(billingPos, (decimal)pos.GetOldValue(nameof(Position.Discount2)), pos.Discount2);
            }

            if (e.PropertyName == nameof(Position.SinglePrice))
            {
                OnColumnSinglePrice_Changed(billingPos, (decimal)pos.GetOldValue(nameof(Position.SinglePrice)), pos.SinglePrice);
            }
        }

        /// <summary>
        /// Handles a changed <see cref="Position.ChargedAmount"/>: checks it against the already delivered amount,
        /// recalculates the <see cref="Position.SinglePrice"/> and updates the linked positions of the process.<br />
        /// </summary>
        /// <param name="billingPos"></param>
        /// <param name="oldValue"></param>
        /// <param name="value"></param>
        private void OnColumnChargedAmount_Changed(BillingPosition billingPos, decimal oldValue, decimal value)
        {
            // _avoidOnColumnChargedAmountChanged blocks re-entry. Writing ChargedAmount below
            // raises PropertyChanged again and calls this method from inside itself, and the flag
            // makes that nested call do nothing.
            try
            {
                // Like the other column handlers, nothing happens before the control is
                // initialized and augmented or while PreventColumnChangeEvent is set, so loading
                // data or bulk updates do not trigger checks or recalculation.
                if (!_avoidOnColumnChargedAmountChanged && _isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    // Important: Check already delivered amount

                    if (billingPos.Position.ChargedAmount < billingPos.AmountAlreadyDelivered)
                    {
                        // The charged amount may not drop below what has already been delivered.
                        // For example, with 5 delivered and 3 entered, the popup is shown and
                        // ChargedAmount is reset to 5.
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, "InfoMessageChargedAmountCannotBeSmallerThanAlreadyDeliveredAmount");

                        _avoidOnColumnChargedAmountChanged = true;
                        // The flag is set before this assignment, so the nested change event it
                        // raises is skipped and only this outer call carries on.
                        billingPos.Position.ChargedAmount = billingPos.AmountAlreadyDelivered;
                    }

                    // --- get the new SignelPrice when article SinglePrice has interval ---

                    PositionUIController.HandleChargedAmountChanging(
                        _owner,
                        _dataCollection,
                        billingPos.Position,
                        oldValue,
                        value,
                        billingPos.Position.ArticleSummary,
                        billingPos.Position.Process.Date,
                        billingPos.Position.Process.Person,
                        billingPos.Position.CalculationBase,
                        billingPos.Position.PriceGroup,
                        billingPos.Position.Process.Client,
                        out decimal? newSinglePrice);

                    // A new single price is applied only when the controller returns one, for
                    // instance when the article's price depends on the charged amount; otherwise
                    // the current SinglePrice stays.
                    if (newSinglePrice.HasValue)
                        billingPos.Position.SinglePrice = newSinglePrice.Value;

                    // -------------------------------------

                    // ------- update FlatRate and DayLead(WorkTime) when changed -------

                    if (_processPositions.TryGetValue(billingPos.Position.Process, out var processToPosDic))
                    {
                        // Other positions of the same process are updated only when the process
                        // has an entry in _processPositions.
                        PositionUIController.HandleChargedAmoungChanged(_owner, _dataCollection, processToPosDic, billingPos.Position, oldValue, value);
                    }

                    // ------------------------------------------------------------------

                    CalculateSummaryValues();

                    // The flag is cleared at the end of the guarded block and also in the catch,
                    // so a failure does not leave later charged amount edits blocked.
                    _avoidOnColumnChargedAmountChanged = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed edit does not end the UI;
                // changes written before the failure stay in place.
                ex.Log();
                _avoidOnColumnChargedAmountChanged = false;
            }
        }

        private void OnColumnSinglePrice_Changed(BillingPosition billingPos, decimal oldValue, decimal value)
        {
            try
            {
                // A changed single price only affects totals, so the only step is to recalculate
                // the summary values.
                if (_isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    CalculateSummaryValues();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridBillingPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first selected billing position is considered when several rows are
                // selected.
                var billingPosition = DataGridBillingPositions.SelectedItems.OfType<BillingPosition>().FirstOrDefault();

                if (billingPosition != null)
                {
                    // Takes the cell of the current column in that row. If there is no current
                    // column or the cell is not realized, nothing is focused.
                    var fElement = DataGridBillingPositions.CurrentColumn?.GetCellContent(billingPosition);

                    if (fElement != null)
                    {
                        var cTextbox = fElement.FindChild<TextBox>();

                        // Focusing the cell's enabled TextBox lets the user type straight into the
                        // cell after selecting a row; disabled text boxes are skipped so read-only
                        // cells are left alone.
                        if (cTextbox != null && cTextbox.IsEnabled)
                        {
                            cTextbox.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edit the Position Discount.
        /// </summary>
        /// <param name="billingPos"></param>
        /// <param name="oldValue"></param>
        /// <param name="value"></param>
        private void OnColumnDiscount_Changed(BillingPosition billingPos, decimal oldValue, decimal value)
        {
            try
            {
                if (_isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    // check maximum discount for articles
                    var maxDiscount = billingPos.Position?.ArticleSummary?.GetMaximumDiscount(null) ?? 100;
                    // An article without a maximum discount is limited to 100. Users with the
                    // overwrite right may go higher. For example, with a maximum of 20, an entry
                    // of 35 is reset to 20.
                    if (value > maxDiscount && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "OVERWRITE_MAIXMUMDISCOUNT"))
                    {
                        // Setting Discount raises the change again, and the nested call sees a
                        // value equal to the maximum, which is not greater, so it only
                        // recalculates; this does not loop.
                        billingPos.Position.Discount = maxDiscount;

                        // The translated message is a format string that receives the maximum in
                        // the configured default decimal format.
                        string message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaxDiscount"), maxDiscount.ToString(_dataCollection.IxriNoSettings.DefaultDecimalsFormat));
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, message);
                    }

                    CalculateSummaryValues();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edit the Position Discount2.
        /// </summary>
        /// <param name="billingPos"></param>
        /// <param name="oldValue"></param>
        /// <param name="value"></param>
        private void OnColumnDiscount2_Changed(BillingPosition billingPos, decimal oldValue, decimal value)
        {
            try
            {
                // Discount2 has no maximum check, unlike Discount; it only triggers a
                // recalculation.
                if (_isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    CalculateSummaryValues();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void OnColumnBillingType_Changed(BillingPosition calculationPos, BillingType oldValue, BillingType value)
        {
            try
            {
                if (_isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    // Flat rate and free positions hide their prices, and every other billing type
                    // shows them again, so switching back restores the display.
                    if (value.In(BillingType.FlatRate, BillingType.Free))
                    {
                        calculationPos.Position.ShowPrices = false;
                    }
                    else
                    {
                        calculationPos.Position.ShowPrices = true;
                    }

                    // The flat rate share is recalculated across all positions from the process
                    // daily flat rate before the totals, so CalculateSummaryValues sees the new
                    // distribution.
                    CalculatePositionFlatRateBasedOnProcessFlatRate(_processDailyFlatRate, _positions);

                    CalculateSummaryValues();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// This can be used when an element arrives at an event in CommandBinding, so the DataGrid Column can not be used to trigger this.
        /// </summary>
        /// <param name="bbPosition"></param>
        /// <param name="oldValue"></param>
        /// <param name="value"></param>
        private void OnColumnSelectedLastBilledDayPlaned_Changed(BillingBasketPosition bbPosition, decimal oldValue, decimal value)
        {
            try
            {
                if (_isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    if (bbPosition != null)
                    {
                        // Only a process position passes its billing end on to its children; other
                        // basket position types just trigger the recalculation.
                        if (bbPosition.BillingBasketPositionType == BillingBasketPositionType.ProcessPosition)
                        {
                            bbPosition.ChildBasketPositions.ForEach(c =>
                            {
                                // Each child gets the parent's BillingEnd. Inside the same loop
                                // the day factor setter is called on the parent itself with null,
                                // once per child.
                                PartialRuntimeController.SetBillingBasketPositionBillingEndDate(c, bbPosition.BillingEnd, false);
                                PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(bbPosition, null, false);
                            });
                        }
                    }

                    CalculateSummaryValues();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Note: BillPosition belongs to BillingBasketPosition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnColumnBillPosition_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    // Events raised while the element is still loading, for example when a row
                    // template is created and bound, are ignored, so only real user changes
                    // recalculate the totals.
                    if ((sender as FrameworkElement).IsLoaded)
                    {
                        CalculateSummaryValues();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// This can be used when an element arrives at an event in CommandBinding, so the DataGrid Column can not be used to trigger this.
        /// </summary>
        /// <param name="bbPosition"></param>
        /// <param name="oldValue"></param>
        /// <param name="value"></param>
        private void OnColumnDayFactor_Changed(BillingBasketPosition bbPosition, decimal oldValue, decimal value)
        {
            try
            {
                if (_isInitialized && _isAugmented && !PreventColumnChangeEvent)
                {
                    if (bbPosition != null)
                    {
                        // The new value is written to the basket position here because this
                        // handler can be called directly and not only from a binding that has
                        // already set it.
                        bbPosition.DayFactor = value;

                        // For a process position the day factor is copied to every child, so a
                        // parent and its positions are billed with the same factor.
                        if (bbPosition.BillingBasketPositionType == BillingBasketPositionType.ProcessPosition)
                        {
                            bbPosition.ChildBasketPositions.ForEach(c =>
                            {
                                PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(c, bbPosition.DayFactor, false);
                            });
                        }
                    }

                    // Totals are recalculated once after the parent and all children are updated,
                    // not once per child.
                    CalculateSummaryValues();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
