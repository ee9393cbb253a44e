/*
 * Connects each command of the positions tab to its handlers, to the check that enables it, and
 * often to a button, a checkbox or a keyboard shortcut. Each block builds a CommandBinding from a
 * routed command, an Executed handler and usually a CanExecute handler, and adds it to this
 * control's CommandBindings. Most blocks also store the command in _commandCollection under a
 * string key. A few bindings come ready-made from PositionCommands, and cut, copy, paste and
 * several display toggles are handled by inline lambdas. The method assigns to ButtonRefresh,
 * DataGridArticles and the other named controls directly, so they must already exist, and at the
 * end it passes both dictionaries and _dataCollection to a new ProcessContextMenu.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using nGantt;
using IxriNo.Visuals.ContextMenu;
using RenreTra.LocalData.Clients;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        /// <summary>
        /// Registers everything in a single pass from top to bottom. Each call starts both
        /// dictionaries empty, but this.CommandBindings is only ever appended to in this method,
        /// never cleared. Most shortcuts are attached to this control. The clipboard shortcuts are
        /// attached to DataGridArticles instead.
        /// </summary>
        public void HandleCommandBindings()
        {
            // _commandCollection maps a string key to a routed command. Dictionary.Add throws
            // ArgumentException on a repeated key, so every key added below must be unique. A key
            // does not always match the field name; for example, "CommandDiscount" holds
            // CommandPositionDiscount.
            _commandCollection = new Dictionary<string, RoutedCommand>();
            // _bindingCollection is created here and receives no entries anywhere in this method.
            // It therefore reaches ProcessContextMenu in whatever state other code leaves it.
            _bindingCollection = new Dictionary<string, System.Windows.Data.Binding>();
            // No CanExecute handler is given here. When a CommandBinding has only an Executed
            // handler, WPF reports the command as executable, so refresh stays enabled whenever it
            // routes to this control. It is also never stored in _commandCollection.
            CommandBinding refreshCommandBinding = new CommandBinding(CommandRefresh, CommandRefresh_Executed);
            this.CommandBindings.Add(refreshCommandBinding);
            // A button whose Command is a routed command raises that command on click and takes
            // its IsEnabled from the command's CanExecute result, which is found by routing
            // through the CommandBindings added here.
            ButtonRefresh.Command = CommandRefresh;
            #region add articles

            // CanAddArticles also gates the ten article selection group commands bound near the
            // end of this method. Changing its rule enables or disables all eleven of these
            // commands together.
            CommandBinding articlesAddCommandBinding = new CommandBinding(CommandAddArticles, CommandAddArticles_Executed
                , CanAddArticles);
            this.CommandBindings.Add(articlesAddCommandBinding);
            _commandCollection.Add("CommandAddArticles", CommandAddArticles);
            ButtonPositionsAddArticle.Command = CommandAddArticles;
            #endregion
            #region create add articles

            // Creating and adding articles has its own check, CanCreateAddArticles, so it can be
            // enabled while CommandAddArticles is disabled, or the other way round.
            CommandBinding articlesCreateAddCommandBinding = new CommandBinding(CommandCreateAddArticles, CommandCreateAddArticles_Executed, CanCreateAddArticles);
            this.CommandBindings.Add(articlesCreateAddCommandBinding);
            _commandCollection.Add("CommandCreateAddArticles", CommandCreateAddArticles);
            ButtonPositionsCreateAddArticle.Command = CommandCreateAddArticles;
            #endregion
            #region add configurable position

            // CanAddPosition is shared with the markup position, case configurator, position copy
            // and cash discount bindings further down. All five commands switch on and off
            // together.
            CommandBinding articlesAddPositionCommandBinding = new CommandBinding(CommandAddPosition, CommandAddPosition_Executed, CanAddPosition);
            this.CommandBindings.Add(articlesAddPositionCommandBinding);
            _commandCollection.Add("CommandAddPosition", CommandAddPosition);
            ButtonPositionsAddConfigurablePosition.Command = CommandAddPosition;
            #endregion
            #region add markup position

            // No button is assigned for this command here. It can be reached only through its
            // "CommandAddMarkupPosition" entry in _commandCollection or through an element
            // elsewhere that uses the command.
            CommandBinding articlesAddMarkupPositionCommandBinding = new CommandBinding(CommandAddMarkupPosition, CommandAddMarkupPosition_Executed, CanAddPosition);
            this.CommandBindings.Add(articlesAddMarkupPositionCommandBinding);
            _commandCollection.Add("CommandAddMarkupPosition", CommandAddMarkupPosition);
            #endregion
            #region open case configurator

            // The case configurator reuses CanAddPosition, so it is available exactly when a
            // configurable position can be added.
            CommandBinding openCaseConfiguratorCommandBinding = new CommandBinding(CommandOpenCaseConfigurator, CommandOpenCaseConfigurator_Executed, CanAddPosition);
            this.CommandBindings.Add(openCaseConfiguratorCommandBinding);
            _commandCollection.Add("CommandOpenCaseConfigurator", CommandOpenCaseConfigurator);
            #endregion
            #region add text

            // CanAddText also decides whether CommandSelectText, bound just below, can run. Adding
            // and selecting text therefore share one enabled state.
            CommandBinding addTextCommandBinding = new CommandBinding(CommandAddText, CommandAddText_Executed, CanAddText);
            this.CommandBindings.Add(addTextCommandBinding);
            _commandCollection.Add("CommandAddText", CommandAddText);
            ButtonPositionsAddText.Command = CommandAddText;
            #endregion
            #region select text

            // Selecting text has no button of its own here. Only the "CommandSelectText" key
            // exposes it.
            CommandBinding selectTextCommandBinding = new CommandBinding(CommandSelectText, CommandSelectText_Executed, CanAddText);
            this.CommandBindings.Add(selectTextCommandBinding);
            _commandCollection.Add("CommandSelectText", CommandSelectText);
            #endregion
            #region transport certificate insurance

            // Transport insurance has a dedicated check, CanAddTransportInsurance, and no button
            // or shortcut in this method.
            CommandBinding addTransportInsuranceCommandBinding = new CommandBinding(CommandAddTransportInsurance, CommandAddTransportInsurance_Executed, CanAddTransportInsurance);
            this.CommandBindings.Add(addTransportInsuranceCommandBinding);
            _commandCollection.Add("CommandAddTransportInsurance", CommandAddTransportInsurance);

            #endregion
            #region change position subgroup

            // Moving positions to another subgroup is gated by CanChangePositionSubGroup. This is
            // separate from the subgroup edit, delete and move checks registered later.
            CommandBinding changePositionSubGroupCommandBinding = new CommandBinding(CommandChangePositionSubGroup, CommandChangePositionSubGroup_Executed, CanChangePositionSubGroup);
            this.CommandBindings.Add(changePositionSubGroupCommandBinding);
            _commandCollection.Add("CommandChangePositionSubGroup", CommandChangePositionSubGroup);
            #endregion
            #region add subtotal

            // The subtotal command is gated by CanAddSubtotal and wired to
            // ButtonPositionsSubtotal, so that button greys out whenever the check returns false.
            CommandBinding subtotalAddCommandBinding = new CommandBinding(CommandAddSubtotal, CommandAddSubtotal_Executed, CanAddSubtotal);
            this.CommandBindings.Add(subtotalAddCommandBinding);
            _commandCollection.Add("CommandAddSubtotal", CommandAddSubtotal);
            ButtonPositionsSubtotal.Command = CommandAddSubtotal;
            #endregion
            #region add line

            // Adding a line has no button in this method. Besides its _commandCollection key, its
            // only trigger set up here is the Ctrl+L shortcut below.
            CommandBinding lineAddCommandBinding = new CommandBinding(CommandAddLine, CommandAddLine_Executed, CanAddLine);
            this.CommandBindings.Add(lineAddCommandBinding);
            _commandCollection.Add("CommandAddLine", CommandAddLine);
            // Passes Ctrl+L and CommandAddLine to Auxiliaries.AddKeyGesture, with this whole
            // control as the element that carries the shortcut.
            Auxiliaries.AddKeyGesture(this, Key.L, ModifierKeys.Control, CommandAddLine);
            #endregion
            #region add sign frame

            // The local variable is named for a frame, but it binds CommandAddWrap, its handler
            // and CanAddWrap, and stores the command under the key "CommandAddWrap".
            CommandBinding frameAddCommandBinding = new CommandBinding(CommandAddWrap, CommandAddWrap_Executed, CanAddWrap);
            this.CommandBindings.Add(frameAddCommandBinding);
            _commandCollection.Add("CommandAddWrap", CommandAddWrap);
            ButtonPositionsWrap.Command = CommandAddWrap;
            #endregion

            #region focus position search
            // Focusing the search field has no CanExecute handler and no _commandCollection entry.
            // In this method it is reached only through the Ctrl+F shortcut below.
            CommandBinding filterCommandBindingFilterPositionsFocusSearch = new CommandBinding(CommandFilterPositionsFocusSearch, CommandFilterPositionsFocusSearch_Executed);
            this.CommandBindings.Add(filterCommandBindingFilterPositionsFocusSearch);

            // Ctrl+F is tied to this control, so the shortcut works wherever focus is inside the
            // positions tab.
            Auxiliaries.AddKeyGesture(this, Key.F, ModifierKeys.Control, CommandFilterPositionsFocusSearch);

            #endregion

            #region search
            // Search has no CanExecute handler, so ButtonPositionsSearch stays enabled whenever
            // the command routes here.
            CommandBinding filterCommandBindingFilterPositionsSearch = new CommandBinding(CommandFilterPositionsSearch, CommandFilterPositionsSearch_Executed);
            this.CommandBindings.Add(filterCommandBindingFilterPositionsSearch);
            _commandCollection.Add("CommandFilterPositionsSearch", CommandFilterPositionsSearch);
            ButtonPositionsSearch.Command = CommandFilterPositionsSearch;

            #endregion

            #region reset
            // Resetting the filter is likewise always enabled. It is reachable through
            // ButtonPositionsReset, through its key, and through Ctrl+R.
            CommandBinding filterCommandBindingFilterPositionReset = new CommandBinding(CommandFilterPositionsReset, CommandFilterPositionsReset_Executed);
            this.CommandBindings.Add(filterCommandBindingFilterPositionReset);
            _commandCollection.Add("CommandFilterPositionsReset", CommandFilterPositionsReset);
            ButtonPositionsReset.Command = CommandFilterPositionsReset;

            // Ctrl+R is tied to this control, which makes it reach the same reset handler as the
            // button.
            Auxiliaries.AddKeyGesture(this, Key.R, ModifierKeys.Control, CommandFilterPositionsReset);

            #endregion

            #region edit position

            // Editing uses CanOpenPosition. That check differs from CanEditPosition, which is used
            // for the alternative-current command, and from CanEditSelectedPosition, which is used
            // for the sync and price commands.
            CommandBinding editCommandBinding = new CommandBinding(CommandEditPosition, CommandEditPosition_Executed, CanOpenPosition);
            this.CommandBindings.Add(editCommandBinding);
            _commandCollection.Add("CommandEditPosition", CommandEditPosition);
            ButtonPositionsEdit.Command = CommandEditPosition;

            #endregion

            #region edit container articles

            // Adding articles to a container and editing optional container children, bound next,
            // share CanAddArticlesToContainer.
            CommandBinding editContainerChildrenCommandBinding = new CommandBinding(CommandAddArticlesToContainer, CommandAddArticlesToContainer_Executed, CanAddArticlesToContainer);
            this.CommandBindings.Add(editContainerChildrenCommandBinding);
            _commandCollection.Add("CommandAddArticlesToContainer", CommandAddArticlesToContainer);

            #endregion

            #region edit optional container articles
            // The optional container children command reuses the container check above and has no
            // button here.
            CommandBinding editOptionalContainerChildrenCommandBinding = new CommandBinding(CommandEditOptionalContainerChildren, CommandEditOptionalContainerChildren_Executed, CanAddArticlesToContainer);
            this.CommandBindings.Add(editOptionalContainerChildrenCommandBinding);
            _commandCollection.Add("CommandEditOptionalContainerChildren", CommandEditOptionalContainerChildren);

            #endregion

            #region create position revision

            // Creating a position revision is gated by CanAddPositionRevision. It is exposed only
            // through its _commandCollection key.
            CommandBinding createPositionRevisionCommandBinding = new CommandBinding(CommandCreatePositionRevision, CommandCreatePositionRevision_Executed, CanAddPositionRevision);
            this.CommandBindings.Add(createPositionRevisionCommandBinding);
            _commandCollection.Add("CommandCreatePositionRevision", CommandCreatePositionRevision);

            #endregion

            #region edit workingdayfactor

            // CanEditWorkingDaysDayFactor is shared with the day factor discount command below.
            // Both commands depend on the same condition.
            CommandBinding editWorkingDaysCommandBinding = new CommandBinding(CommandEditWorkingDaysPositions, CommandEditWorkingDaysPositions_Executed, CanEditWorkingDaysDayFactor);
            this.CommandBindings.Add(editWorkingDaysCommandBinding);

            _commandCollection.Add("CommandEditWorkingDaysPositions", CommandEditWorkingDaysPositions);
            ButtonPositionsEditWorkingDays.Command = CommandEditWorkingDaysPositions;

            #endregion

            #region delete position

            // The cut lambda further down calls CommandDeletePosition.CanExecute, so
            // CanDeletePositions also decides whether a cut removes the positions it has copied.
            CommandBinding deleteCommandBinding = new CommandBinding(CommandDeletePosition, CommandDeletePosition_Executed, CanDeletePositions);
            this.CommandBindings.Add(deleteCommandBinding);
            _commandCollection.Add("CommandDeletePosition", CommandDeletePosition);
            ButtonPositionsDelete.Command = CommandDeletePosition;

            // Ctrl+Backspace on this control triggers the same delete handler as
            // ButtonPositionsDelete.
            Auxiliaries.AddKeyGesture(this, Key.Back, ModifierKeys.Control, CommandDeletePosition);

            #endregion

            #region dayfactor discount

            // The day factor discount has no button. It is reached through its key or through the
            // Ctrl+W shortcut below.
            CommandBinding dayfactorDiscountCommandBinding = new CommandBinding(CommandDayFactorDiscountPositions, CommandDayFactorDiscountPositions_Executed, CanEditWorkingDaysDayFactor);
            this.CommandBindings.Add(dayfactorDiscountCommandBinding);
            _commandCollection.Add("CommandDayFactorDiscountPositions", CommandDayFactorDiscountPositions);
            // Ctrl+W is tied to this control and routes through the same
            // CanEditWorkingDaysDayFactor check as the button-bound working-days command above.
            Auxiliaries.AddKeyGesture(this, Key.W, ModifierKeys.Control, CommandDayFactorDiscountPositions);

            #endregion

            #region to price

            // Converting a discount to a price and applying a position discount share CanDiscount,
            // so their two buttons are enabled together.
            CommandBinding discountToPriceCommandBinding = new CommandBinding(CommandDiscountToPrice, CommandDiscountToPrice_Executed, CanDiscount);
            this.CommandBindings.Add(discountToPriceCommandBinding);
            _commandCollection.Add("CommandDiscountToPrice", CommandDiscountToPrice);
            ButtonPositionsDiscountToPrice.Command = CommandDiscountToPrice;

            #endregion

            #region discount

            // Note the key: CommandPositionDiscount is stored as "CommandDiscount". Any lookup by
            // name has to use that string, not the field name.
            CommandBinding discountCommandBinding = new CommandBinding(CommandPositionDiscount, CommandPositionDiscount_Executed, CanDiscount);
            this.CommandBindings.Add(discountCommandBinding);
            _commandCollection.Add("CommandDiscount", CommandPositionDiscount);
            ButtonPositionsDiscount.Command = CommandPositionDiscount;

            #endregion
            #region process discount

            // The discount for the whole process has its own check, CanUseProcessDiscount, and its
            // own button.
            CommandBinding processDiscountCommandBinding = new CommandBinding(CommandProcessDiscount, CommandProcessDiscount_Executed, CanUseProcessDiscount);
            this.CommandBindings.Add(processDiscountCommandBinding);
            _commandCollection.Add("CommandProcessDiscount", CommandProcessDiscount);
            ButtonProcessDiscount.Command = CommandProcessDiscount;

            #endregion
            #region warranty discount

            // The warranty discount is gated by CanWarrantyDiscount and can be reached only
            // through its key.
            CommandBinding warrantyDiscountCommandBinding = new CommandBinding(CommandWarrantyDiscount, CommandWarrantyDiscount_Executed, CanWarrantyDiscount);
            this.CommandBindings.Add(warrantyDiscountCommandBinding);
            _commandCollection.Add("CommandWarrantyDiscount", CommandWarrantyDiscount);

            #endregion

            #region mark condition

            // Marking the article condition uses CanEditArticleCondition and has no button or
            // shortcut here.
            CommandBinding articleConditionCommandBinding = new CommandBinding(CommandArticleCondition, CommandArticleCondition_Executed, CanEditArticleCondition);
            this.CommandBindings.Add(articleConditionCommandBinding);
            _commandCollection.Add("CommandArticleCondition", CommandArticleCondition);
            #endregion

            #region move position up

            // CanMoveUpDownPosition gates both up and down. Left and right each get their own
            // check below, so the indent moves can be enabled independently.
            CommandBinding moveUpCommandBinding = new CommandBinding(CommandMovePositionUp, CommandMovePositionUp_Executed, CanMoveUpDownPosition);
            this.CommandBindings.Add(moveUpCommandBinding);
            _commandCollection.Add("CommandMovePositionUp", CommandMovePositionUp);
            ButtonPositionsUp.Command = CommandMovePositionUp;
            #endregion

            #region move position down

            CommandBinding moveDownCommandBinding = new CommandBinding(CommandMovePositionDown, CommandMovePositionDown_Executed, CanMoveUpDownPosition);
            this.CommandBindings.Add(moveDownCommandBinding);
            _commandCollection.Add("CommandMovePositionDown", CommandMovePositionDown);
            ButtonPositionsDown.Command = CommandMovePositionDown;
            #endregion

            #region move position left

            // Moving left uses CanMoveLeftPosition, which is separate from the right-move check.
            CommandBinding moveLeftCommandBinding = new CommandBinding(CommandMovePositionLeft, CommandMovePositionLeft_Executed, CanMoveLeftPosition);
            this.CommandBindings.Add(moveLeftCommandBinding);
            _commandCollection.Add("CommandMovePositionLeft", CommandMovePositionLeft);
            ButtonPositionsLeft.Command = CommandMovePositionLeft;
            #endregion

            #region move position right

            // Moving right uses CanMoveRightPosition.
            CommandBinding moveRightCommandBinding = new CommandBinding(CommandMovePositionRight, CommandMovePositionRight_Executed, CanMoveRightPosition);
            this.CommandBindings.Add(moveRightCommandBinding);
            _commandCollection.Add("CommandMovePositionRight", CommandMovePositionRight);
            ButtonPositionsRight.Command = CommandMovePositionRight;
            #endregion

            #region validate selected positions

            // Validating the selected positions and validating the whole process share
            // CanValidate. Only the process validation has a button, ButtonValidate.
            CommandBinding validateSelectedPositionsCommandBinding = new CommandBinding(CommandValidateSelectedPositions, CommandValidateSelectedPositions_Executed, CanValidate);
            this.CommandBindings.Add(validateSelectedPositionsCommandBinding);
            _commandCollection.Add("CommandValidateSelectedPositions", CommandValidateSelectedPositions);

            #endregion

            #region validate process

            CommandBinding validateProcessCommandBinding = new CommandBinding(CommandValidateProcess, CommandValidateProcess_Executed, CanValidate);
            this.CommandBindings.Add(validateProcessCommandBinding);
            _commandCollection.Add("CommandValidateProcess", CommandValidateProcess);
            ButtonValidate.Command = CommandValidateProcess;
            #endregion

            #region reserve positions

            // Reserving and unreserving share CanReserve, so ButtonReserve and ButtonUnReserve
            // always have the same enabled state.
            CommandBinding reservePositionsCommandBinding = new CommandBinding(CommandReservePositions, CommandReservePositions_Executed, CanReserve);
            this.CommandBindings.Add(reservePositionsCommandBinding);
            _commandCollection.Add("CommandReservePositions", CommandReservePositions);
            ButtonReserve.Command = CommandReservePositions;
            #endregion

            #region unreserve positions

            CommandBinding unreservePositionsCommandBinding = new CommandBinding(CommandUnReservePositions, CommandUnReservePositions_Executed, CanReserve);
            this.CommandBindings.Add(unreservePositionsCommandBinding);
            _commandCollection.Add("CommandUnReservePositions", CommandUnReservePositions);
            ButtonUnReserve.Command = CommandUnReservePositions;
            #endregion

            #region SWI-Positions display selection

            // CanShowPiecesInfo gates most of the display toggles in this region: manufacturer,
            // manufacturer name, article number, the three info columns, performance period, day
            // factor, serials and project number.
            CommandBinding showManufacturerCommandBinding = new CommandBinding(CommandShowManufacturer, CommandShowManufacturer_Executed, CanShowPiecesInfo);
            this.CommandBindings.Add(showManufacturerCommandBinding);
            _commandCollection.Add("CommandShowManufacturer", CommandShowManufacturer);

            CommandBinding showManufacturerNameCommandBinding = new CommandBinding(CommandShowManufacturerName, CommandShowManufacturerName_Executed, CanShowPiecesInfo);
            this.CommandBindings.Add(showManufacturerNameCommandBinding);
            _commandCollection.Add("CommandShowManufacturerName", CommandShowManufacturerName);

            // The command only flips the checkbox. IsChecked is a nullable bool, so the negation
            // maps true to false and false to true, and leaves null as null.
            CommandBinding showArticleNumberCommandBinding = new CommandBinding(CommandShowArticleNumber, (s, e) => { CheckBoxPositionsShowArticleNumber.IsChecked = !CheckBoxPositionsShowArticleNumber.IsChecked; }, CanShowPiecesInfo);
            this.CommandBindings.Add(showArticleNumberCommandBinding);
            _commandCollection.Add("CommandShowArticleNumber", CommandShowArticleNumber);


            // The same flip pattern as the article number toggle, applied to
            // CheckBoxPositionsShowInfo. Info2 and Info3 below follow it with their own
            // checkboxes.
            CommandBinding showInfo1CommandBinding = new CommandBinding(CommandShowInfo1, (s, e) => { CheckBoxPositionsShowInfo.IsChecked = !CheckBoxPositionsShowInfo.IsChecked; }, CanShowPiecesInfo);
            this.CommandBindings.Add(showInfo1CommandBinding);
            _commandCollection.Add("CommandShowInfo1", CommandShowInfo1);

            CommandBinding showInfo2CommandBinding = new CommandBinding(CommandShowInfo2, (s, e) => { CheckBoxPositionsShowInfo2.IsChecked = !CheckBoxPositionsShowInfo2.IsChecked; }, CanShowPiecesInfo);
            this.CommandBindings.Add(showInfo2CommandBinding);
            _commandCollection.Add("CommandShowInfo2", CommandShowInfo2);

            CommandBinding showInfo3CommandBinding = new CommandBinding(CommandShowInfo3, (s, e) => { CheckBoxPositionsShowInfo3.IsChecked = !CheckBoxPositionsShowInfo3.IsChecked; }, CanShowPiecesInfo);
            this.CommandBindings.Add(showInfo3CommandBinding);
            _commandCollection.Add("CommandShowInfo3", CommandShowInfo3);

            // The performance period toggle flips CheckBoxPositionsShowPerformancePeriod. Like the
            // other lambda toggles, it has no Executed handler of its own.
            CommandBinding showPerformancePeriodCommandBinding = new CommandBinding(CommandShowPerformancePeriod, (s, e) => { CheckBoxPositionsShowPerformancePeriod.IsChecked = !CheckBoxPositionsShowPerformancePeriod.IsChecked; }, CanShowPiecesInfo);
            this.CommandBindings.Add(showPerformancePeriodCommandBinding);
            _commandCollection.Add("CommandShowPerformancePeriod", CommandShowPerformancePeriod);

            // The day factor toggle flips CheckBoxPositionsShowDayFactor and shares
            // CanShowPiecesInfo.
            CommandBinding showDayFactorCommandBinding = new CommandBinding(CommandShowDayFactor, (s, e) => { CheckBoxPositionsShowDayFactor.IsChecked = !CheckBoxPositionsShowDayFactor.IsChecked; }, CanShowPiecesInfo);
            this.CommandBindings.Add(showDayFactorCommandBinding);
            _commandCollection.Add("CommandShowDayFactor", CommandShowDayFactor);

            // The serials toggle flips CheckBoxPositionsShowSerials.
            CommandBinding showSerialCommandBinding = new CommandBinding(CommandShowSerials, (s, e) => { CheckBoxPositionsShowSerials.IsChecked = !CheckBoxPositionsShowSerials.IsChecked; }, CanShowPiecesInfo);
            this.CommandBindings.Add(showSerialCommandBinding);
            _commandCollection.Add("CommandShowSerials", CommandShowSerials);

            // The discount display uses a named Executed handler and its own check,
            // CanShowDiscountInfo, instead of a checkbox-flipping lambda.
            CommandBinding showDiscountCommandBinding = new CommandBinding(CommandShowDiscount, CommandShowDiscount_Executed, CanShowDiscountInfo);
            this.CommandBindings.Add(showDiscountCommandBinding);
            _commandCollection.Add("CommandShowDiscount", CommandShowDiscount);

            // Working days and different working days share CanShowWorkingDays.
            CommandBinding showWorkingDaysCommandBinding = new CommandBinding(CommandShowWorkingDays, CommandShowWorkingDays_Executed, CanShowWorkingDays);
            this.CommandBindings.Add(showWorkingDaysCommandBinding);
            _commandCollection.Add("CommandShowWorkingDays", CommandShowWorkingDays);

            CommandBinding showDifferentWorkingDaysCommandBinding = new CommandBinding(CommandShowDifferentWorkingDays, CommandShowDifferentWorkingDays_Executed, CanShowWorkingDays);
            this.CommandBindings.Add(showDifferentWorkingDaysCommandBinding);
            _commandCollection.Add("CommandShowDifferentWorkingDays", CommandShowDifferentWorkingDays);

            // The day factor discount display is gated separately by CanShowDayFactorDiscountInfo.
            CommandBinding showDayFactorDiscountCommandBinding = new CommandBinding(CommandShowDayFactorDiscount, CommandShowDayFactorDiscount_Executed, CanShowDayFactorDiscountInfo);
            this.CommandBindings.Add(showDayFactorDiscountCommandBinding);
            _commandCollection.Add("CommandShowDayFactorDiscount", CommandShowDayFactorDiscount);

            // After flipping the project number checkbox, the lambda calls
            // CheckBoxPositionsShowDescription_Checked directly, with a null sender and null event
            // arguments. That handler must not rely on either argument when called from this path.
            CommandBinding showProjectNumberCommandBinding = new CommandBinding(CommandShowProjectNumber, (s, e) => { CheckBoxPositionsShowProjectNumber.IsChecked = !CheckBoxPositionsShowProjectNumber.IsChecked; CheckBoxPositionsShowDescription_Checked(null, null); }, CanShowPiecesInfo);
            this.CommandBindings.Add(showProjectNumberCommandBinding);
            _commandCollection.Add("CommandShowProjectNumber", CommandShowProjectNumber);

            // Showing the dynamic unit has its own check, CanShowDynamicUnit.
            CommandBinding showDynamicUnitCommandBinding = new CommandBinding(CommandShowDynamicUnit, CommandShowDynamicUnit_Executed, CanShowDynamicUnit);
            this.CommandBindings.Add(showDynamicUnitCommandBinding);
            _commandCollection.Add("CommandShowDynamicUnit", CommandShowDynamicUnit);

            #endregion

            #region postion copy paste

            // Cut is copy followed by a guarded delete. CanCutPosition decides whether the cut can
            // start at all.
            CommandBinding cutCommandBinding = new CommandBinding(CommandCutPosition, (a, b) =>
            {
                // Copying runs first, while DataGridArticles.SelectedItems still holds the
                // positions. If the order were reversed, the copy would see them already deleted.
                CopyPosition(true);
                // The delete check is routed from this control. If deleting is not allowed,
                // CopyPosition(true) has still run, but the positions stay in the grid.
                if (CommandDeletePosition.CanExecute(null, this))
                {
                    // Cast<Position> throws InvalidCastException if the selection contains any
                    // item that is not a Position. ToList takes a snapshot, so DeletePositions
                    // does not enumerate SelectedItems while the selection changes.
                    DeletePositions(DataGridArticles.SelectedItems.Cast<Position>().ToList());
                }
            }
            , CanCutPosition);
            this.CommandBindings.Add(cutCommandBinding);
            _commandCollection.Add("CommandCutPosition", CommandCutPosition);
            // The clipboard shortcuts Ctrl+X, Ctrl+C and Ctrl+V are attached to DataGridArticles
            // rather than to this control.
            Auxiliaries.AddKeyGesture(DataGridArticles, Key.X, ModifierKeys.Control, CommandCutPosition);


            // Copy calls CopyPosition(false). The flag is the only difference from the first step
            // of cut.
            CommandBinding copyCommandBinding = new CommandBinding(CommandCopyPosition, (a, b) =>
            {
                CopyPosition(false);
            }, CanCopyPosition);
            this.CommandBindings.Add(copyCommandBinding);
            _commandCollection.Add("CommandCopyPosition", CommandCopyPosition);
            Auxiliaries.AddKeyGesture(DataGridArticles, Key.C, ModifierKeys.Control, CommandCopyPosition);
            // This attaches OnPasteCommand to the DataObject.Pasting attached event on the grid.
            // It is a separate path from CommandPastePosition, which is bound just below.
            DataObject.AddPastingHandler(DataGridArticles, OnPasteCommand);

            CommandBinding pasteCommandBinding = new CommandBinding(CommandPastePosition, (a, b) =>
            {
                // Clipboard.GetData returns null when the format is absent. The as-cast also
                // yields null for data that is not a string. Both count as empty in the checks
                // below.
                string PositionHashCodeFormat = Clipboard.GetData("IxriNoPositionHashcodeFormat") as string;
                string PositionHashCodeFormatCut = Clipboard.GetData("IxriNoPositionHashcodeFormatCut") as string;

                // A paste happens only when exactly one of the two formats holds text. If both
                // hold text, or neither does, the lambda does nothing.
                if (!string.IsNullOrEmpty(PositionHashCodeFormat) && string.IsNullOrEmpty(PositionHashCodeFormatCut))
                {
                    // Splitting "101,202" gives two entries. Split keeps empty entries, so "101,"
                    // gives "101" and an empty string.
                    string[] positionHashcodes = PositionHashCodeFormat.Split(new[] { ',' });

                    PastePosition(positionHashcodes);
                }
                else if (string.IsNullOrEmpty(PositionHashCodeFormat) && !string.IsNullOrEmpty(PositionHashCodeFormatCut))
                {
                    // In the cut case, the same comma-separated list is read from the cut format
                    // instead.
                    string[] positionHashcodes = PositionHashCodeFormatCut.Split(new[] { ',' });

                    // The true argument tells PastePosition that these hash codes come from a cut;
                    // the copy branch above omits it.
                    PastePosition(positionHashcodes, true);
                }

            }, CanPastePosition);
            this.CommandBindings.Add(pasteCommandBinding);
            _commandCollection.Add("CommandPastePosition", CommandPastePosition);
            // Ctrl+V on the grid runs the lambda above only when CanPastePosition allows it.
            Auxiliaries.AddKeyGesture(DataGridArticles, Key.V, ModifierKeys.Control, CommandPastePosition);
#endregion
            #region hide position properties

            // Hiding a position in the process is wired to CheckBoxCharge. A checkbox with a
            // command toggles IsChecked on click before the command executes, and it is disabled
            // while CanHidePosition returns false.
            CommandBinding hidePositionCommandBinding = new CommandBinding(CommandHidePositionInProcess, CommandHidePositionInProcess_Executed, CanHidePosition);
            this.CommandBindings.Add(hidePositionCommandBinding);
            CheckBoxCharge.Command = CommandHidePositionInProcess;
            _commandCollection.Add("CommandHidePositionInProcess", CommandHidePositionInProcess);
            // Ctrl+G is tied to this control, so the keyboard runs the same handler as clicking
            // CheckBoxCharge.
            Auxiliaries.AddKeyGesture(this, Key.G, ModifierKeys.Control, CommandHidePositionInProcess);

            // Hiding prices on the printout follows the same checkbox pattern with
            // CheckBoxHidePrices and CanHidePrices. Its shortcut is Ctrl+H.
            CommandBinding hidePricesCommandBinding = new CommandBinding(CommandHidePricesOnPrintout, CommandHidePricesOnPrintout_Executed, CanHidePrices);
            this.CommandBindings.Add(hidePricesCommandBinding);
            CheckBoxHidePrices.Command = CommandHidePricesOnPrintout;
            _commandCollection.Add("CommandHidePricesOnPrintout", CommandHidePricesOnPrintout);
            Auxiliaries.AddKeyGesture(this, Key.H, ModifierKeys.Control, CommandHidePricesOnPrintout);

            // Hiding a position on the packing list uses CheckBoxHideOnPacklist and
            // CanHideOnPackingList. Its shortcut is Ctrl+J.
            CommandBinding hidePackingListCommandBinding = new CommandBinding(CommandHidePositionOnPacklist, CommandHidePositionOnPacklist_Executed, CanHideOnPackingList);
            this.CommandBindings.Add(hidePackingListCommandBinding);
            CheckBoxHideOnPacklist.Command = CommandHidePositionOnPacklist;
            _commandCollection.Add("CommandHidePositionOnPacklist", CommandHidePositionOnPacklist);
            Auxiliaries.AddKeyGesture(this, Key.J, ModifierKeys.Control, CommandHidePositionOnPacklist);

            CommandBinding ignorDispoCommandBinding = new CommandBinding(CommandToggleIgnoreDispo, CommandToggleIgnoreDispo_Executed, CanToggleIgnoreDispo);
            this.CommandBindings.Add(ignorDispoCommandBinding);
            CheckBoxIgnoreForDispo.Command = CommandToggleIgnoreDispo;
            // The key is "CommandIgnoreDispo", without "Toggle", even though the field is
            // CommandToggleIgnoreDispo.
            _commandCollection.Add("CommandIgnoreDispo", CommandToggleIgnoreDispo);
            Auxiliaries.AddKeyGesture(this, Key.K, ModifierKeys.Control, CommandToggleIgnoreDispo);

            CommandBinding ignorDeliveryCommandBinding = new CommandBinding(CommandToggleIgnoreForDelivery, CommandToggleIgnoreForDelivery_Executed, CanToggleIgnoreForDelivery);
            this.CommandBindings.Add(ignorDeliveryCommandBinding);
            CheckBoxIgnoreForDelivery.Command = CommandToggleIgnoreForDelivery;
            // The key is "CommandIgnoreDelivery", which does not match the field name
            // CommandToggleIgnoreForDelivery.
            _commandCollection.Add("CommandIgnoreDelivery", CommandToggleIgnoreForDelivery);
            Auxiliaries.AddKeyGesture(this, Key.K, ModifierKeys.Control, CommandToggleIgnoreForDelivery);
            // The optional position toggle is wired to CheckBoxOptionalPosition and registered in
            // _commandCollection. No shortcut is set for it here.
            CommandBinding optionalPositionCommandBinding = new CommandBinding(CommandToggleOptionalPosition, CommandToggleOptionalPosition_Executed, CanToggleOptionalPosition);
            this.CommandBindings.Add(optionalPositionCommandBinding);
            CheckBoxOptionalPosition.Command = CommandToggleOptionalPosition;
            _commandCollection.Add("CommandToggleOptionalPosition", CommandToggleOptionalPosition);
            #endregion
            #region position subgroup commands
            // None of the subgroup commands in this region is stored in _commandCollection, except
            // CommandRemoveOldRevisions. The other three are reached only through elements that
            // reference the commands directly.
            CommandBinding addSubGroupCommandBinding = new CommandBinding(CommandAddSubGroup, CommandAddSubGroup_Executed, CanAddSubGroup);
            this.CommandBindings.Add(addSubGroupCommandBinding);

            // Adding a subgroup from the tree reuses CanAddSubGroup, so both add paths are enabled
            // together.
            CommandBinding addSubGroupFromTreeCommandBinding = new CommandBinding(CommandAddSubGroupFromTree, CommandAddSubGroupFromTree_Executed, CanAddSubGroup);
            this.CommandBindings.Add(addSubGroupFromTreeCommandBinding);

            // Adding a child subgroup has its own check, CanAddSubGroupChild.
            CommandBinding addSubGroupChildCommandBinding = new CommandBinding(CommandAddSubGroupChild, CommandAddSubGroupChild_Executed, CanAddSubGroupChild);
            this.CommandBindings.Add(addSubGroupChildCommandBinding);

            // Removing old revisions is the only command in this region that gets a
            // _commandCollection key.
            CommandBinding removeOldRevisionsCommandBinding = new CommandBinding(CommandRemoveOldRevisions, CommandRemoveOldRevisions_Executed, CanRemoveOldRevisions);
            this.CommandBindings.Add(removeOldRevisionsCommandBinding);
            _commandCollection.Add("CommandRemoveOldRevisions", CommandRemoveOldRevisions);
            #endregion
            // Marking positions as requestable is gated by CanSetRequestPosition. This block sits
            // outside any region but follows the usual pattern.
            CommandBinding requestPositionCommandBinding = new CommandBinding(CommandSetIsRequestable, CommandSetIsRequestable_Executed, CanSetRequestPosition);
            this.CommandBindings.Add(requestPositionCommandBinding);
            _commandCollection.Add("CommandSetIsRequestable", CommandSetIsRequestable);

            #region set desired installationdate
            // The planned installation date and the planned requestable date are edited through
            // separate commands with separate checks.
            CommandBinding editPlannedInstallationDateCommandBinding = new CommandBinding(CommandEditPlannedInstallationDate, CommandEditPlannedInstallationDate_Executed, CanEditPlannedInstallationDate);
            this.CommandBindings.Add(editPlannedInstallationDateCommandBinding);
            _commandCollection.Add("CommandEditPlannedInstallationDate", CommandEditPlannedInstallationDate);

            #endregion
            #region set desired requestabledate
            CommandBinding editPlannedRequestableDateCommandBinding = new CommandBinding(CommandEditPlannedRequestableDate, CommandEditPlannedRequestableDate_Executed, CanEditPlannedRequestableDate);
            this.CommandBindings.Add(editPlannedRequestableDateCommandBinding);
            _commandCollection.Add("CommandEditPlannedRequestableDate", CommandEditPlannedRequestableDate);

            #endregion
            #region sync translations
            // Syncing translations uses CanSyncTranslationsFromSelectedPosition, while the
            // name-info and price syncs below share CanEditSelectedPosition.
            CommandBinding syncTranslationsFromSourceArticleSelectionCommandBinding = new CommandBinding(CommandSyncTranslationsFromSourceArticleSelection, CommandSyncTranslationsFromSourceArticleSelection_Executed, CanSyncTranslationsFromSelectedPosition);
            this.CommandBindings.Add(syncTranslationsFromSourceArticleSelectionCommandBinding);
            _commandCollection.Add("CommandSyncTranslationsFromSourceArticleSelection", CommandSyncTranslationsFromSourceArticleSelection);
            // CanEditSelectedPosition also gates the price sync and the target-margin price
            // calculation, so those three commands enable together.
            CommandBinding syncFromSourceArticleSelectionCommandBinding = new CommandBinding(CommandSyncNameInfosFromSourceArticleSelection, CommandSyncNameInfosFromSourceArticleSelection_Executed, CanEditSelectedPosition);
            this.CommandBindings.Add(syncFromSourceArticleSelectionCommandBinding);
            _commandCollection.Add("CommandSyncNameInfosFromSourceArticleSelection", CommandSyncNameInfosFromSourceArticleSelection);

            CommandBinding syncPriceSelectionCommandBinding = new CommandBinding(CommandSyncPriceSelection, CommandSyncPriceSelection_Executed, CanEditSelectedPosition);
            this.CommandBindings.Add(syncPriceSelectionCommandBinding);
            _commandCollection.Add("CommandSyncPriceSelection", CommandSyncPriceSelection);

            // The trailing 1 in this variable's name only separates it from
            // syncFromSourceArticleSelectionCommandBinding above. It binds a different command
            // with its own check.
            CommandBinding syncFromSourceArticleSelectionCommandBinding1 = new CommandBinding(CommandSyncFromSourceArticleSelection, CommandSyncFromSourceArticleSelection_Executed, CanSyncFromSourceArticleSelection);
            this.CommandBindings.Add(syncFromSourceArticleSelectionCommandBinding1);
            _commandCollection.Add("CommandSyncFromSourceArticleSelection", CommandSyncFromSourceArticleSelection);

            // Syncing all positions from their source articles has a separate check from syncing
            // only the selection.
            CommandBinding syncFromSourceArticleAllCommandBinding1 = new CommandBinding(CommandSyncFromSourceArticleAll, CommandSyncFromSourceArticleAll_Executed, CanSyncFromSourceArticleAll);
            this.CommandBindings.Add(syncFromSourceArticleAllCommandBinding1);
            _commandCollection.Add("CommandSyncFromSourceArticleAll", CommandSyncFromSourceArticleAll);
            #endregion
            #region replace article
            // Replacing an article and replacing it with an alternative have separate checks, so
            // one can be available without the other.
            CommandBinding articlereplaceCommandBinding = new CommandBinding(CommandReplaceArticle, CommandReplaceArticle_Executed, CanReplacePositionArticle);
            this.CommandBindings.Add(articlereplaceCommandBinding);
            _commandCollection.Add("CommandReplaceArticle", CommandReplaceArticle);
            CommandBinding articleReplaceWithAlternativeCommandBinding = new CommandBinding(CommandReplaceArticleWithAlternative, CommandReplaceArticleWithAlternative_Executed, CanReplacePositionArticleWithAlternative);
            this.CommandBindings.Add(articleReplaceWithAlternativeCommandBinding);
            _commandCollection.Add("CommandReplaceArticleWithAlternative", CommandReplaceArticleWithAlternative);
            // Ctrl+Q on this control replaces with an alternative, subject to
            // CanReplacePositionArticleWithAlternative.
            Auxiliaries.AddKeyGesture(this, Key.Q, ModifierKeys.Control, CommandReplaceArticleWithAlternative);

            // Making an alternative the current one is gated by CanEditPosition, which is not the
            // same check as CanOpenPosition used by the edit command.
            CommandBinding articleSetPositionAlternativeCurrent = new CommandBinding(CommandSetPositionAlternativeCurrent, CommandSetPositionAlternativeCurrent_Executed, CanEditPosition);
            this.CommandBindings.Add(articleSetPositionAlternativeCurrent);
            _commandCollection.Add("CommandSetPositionAlternativeCurrent", CommandSetPositionAlternativeCurrent);

            #endregion
            #region position subgroup change

            // Editing a subgroup and moving it up or down share CanEditSubGroup. Deleting a
            // subgroup has its own check, CanDeleteSubGroup. None of these four commands is stored
            // in _commandCollection.
            CommandBinding changePositionSubGroupEditCommandBinding = new CommandBinding(CommandEditSubGroup, CommandEditSubGroup_Executed, CanEditSubGroup);
            this.CommandBindings.Add(changePositionSubGroupEditCommandBinding);
            #endregion
            #region position subgroup delete
            CommandBinding changePositionSubGroupDeleteCommandBinding = new CommandBinding(CommandDeleteSubGroup, CommandDeleteSubGroup_Executed, CanDeleteSubGroup);
            this.CommandBindings.Add(changePositionSubGroupDeleteCommandBinding);
            #endregion
            #region position subgroup Move up
            CommandBinding changePositionSubGroupMoveUpCommandBinding = new CommandBinding(CommandMoveSubGroupUp, CommandMoveSubGroupUp_Executed, CanEditSubGroup);
            this.CommandBindings.Add(changePositionSubGroupMoveUpCommandBinding);
            #endregion
            #region position subgroup Move down
            CommandBinding changePositionSubGroupMoveDownCommandBinding = new CommandBinding(CommandMoveSubGroupDown, CommandMoveSubGroupDown_Executed, CanEditSubGroup);
            this.CommandBindings.Add(changePositionSubGroupMoveDownCommandBinding);
            #endregion
            #region accept planned installationdate
            // Accepting and declining the suggested planned installation date share
            // CanAcceptInstallationDate, so both options are offered together or not at all.
            CommandBinding acceptPlannedInstallationDateCommandBinding = new CommandBinding(CommandAcceptSuggestedPlannedInstallationDate, CommandAcceptSuggestedPlannedInstallationDate_Executed, CanAcceptInstallationDate);
            this.CommandBindings.Add(acceptPlannedInstallationDateCommandBinding);
            _commandCollection.Add("CommandAcceptSuggestedPlannedInstallationDate", CommandAcceptSuggestedPlannedInstallationDate);
            #endregion
            #region decline planned installationdate
            CommandBinding declinePlannedInstallationDateCommandBinding = new CommandBinding(CommandDeclineSuggestedPlannedInstallationDate, CommandDeclineSuggestedPlannedInstallationDate_Executed, CanAcceptInstallationDate);
            this.CommandBindings.Add(declinePlannedInstallationDateCommandBinding);
            _commandCollection.Add("CommandDeclineSuggestedPlannedInstallationDate", CommandDeclineSuggestedPlannedInstallationDate);
            #endregion
            #region open position subgroup

            // Opening a subgroup has no CanExecute handler and no _commandCollection key, so it is
            // always executable whenever it routes to this control.
            CommandBinding openPositionSubGroupCommandBinding = new CommandBinding(CommandOpenPositionSubGroup, CommandOpenPositionSubGroup_Executed);
            this.CommandBindings.Add(openPositionSubGroupCommandBinding);
            #endregion
            #region calculate price

            CommandBinding calculatePriceByTargetMarginCommandBinding = new CommandBinding(CommandCalculateSellingPriceByTargetMargin, CommandCalculateSellingPriceByTargetMargin_Executed, CanEditSelectedPosition);
            this.CommandBindings.Add(calculatePriceByTargetMarginCommandBinding);
            _commandCollection.Add("CommandCalculateSellingPriceByTargetMargin", CommandCalculateSellingPriceByTargetMargin);
            #endregion

            #region copy position as default position

            // CommandPositionCopy is not the same as CommandCopyPosition from the clipboard
            // region. It has its own handler and is gated by CanAddPosition.
            CommandBinding CommandPositionCopyTemplateCommandBinding = new CommandBinding(CommandPositionCopy, CommandPositionCopy_Executed, CanAddPosition);
            this.CommandBindings.Add(CommandPositionCopyTemplateCommandBinding);
            _commandCollection.Add("CommandPositionCopy", CommandPositionCopy);
            #endregion
            #region cash discount

            // The cash discount calculation is also gated by CanAddPosition, not by CanDiscount.
            CommandBinding CommandCalculateCashDiscountCommandBinding = new CommandBinding(CommandCalculateCashDiscount, CommandCalculateCashDiscount_Executed, CanAddPosition);
            this.CommandBindings.Add(CommandCalculateCashDiscountCommandBinding);
            _commandCollection.Add("CommandCalculateCashDiscount", CommandCalculateCashDiscount);
            #endregion

            #region Import CAD
            // None of the five import commands has a CanExecute handler, so each counts as
            // executable whenever it reaches this control.
            CommandBinding CommandImportRealizzerFileCommandBinding = new CommandBinding(CommandImportRealizzerFile, CommandImportRealizzerFileExecuted);
            this.CommandBindings.Add(CommandImportRealizzerFileCommandBinding);
            _commandCollection.Add("CommandImportRealizzerFile", CommandImportRealizzerFile);

            CommandBinding CommandImportPythaFileCommandBinding = new CommandBinding(CommandImportPythaFile, CommandImportPythaFileExecuted);
            this.CommandBindings.Add(CommandImportPythaFileCommandBinding);
            _commandCollection.Add("CommandImportPythaFile", CommandImportPythaFile);

            CommandBinding CommandImportLiNearFileCommandBinding = new CommandBinding(CommandImportLiNearFile, CommandImportLiNearFileExecuted);
            this.CommandBindings.Add(CommandImportLiNearFileCommandBinding);
            _commandCollection.Add("CommandImportLiNearFile", CommandImportLiNearFile);

            CommandBinding CommandImportEasyRaumFileCommandBinding = new CommandBinding(CommandImportEasyRaumFile, CommandImportEasyRaumFileExecuted);
            this.CommandBindings.Add(CommandImportEasyRaumFileCommandBinding);
            _commandCollection.Add("CommandImportEasyRaumFile", CommandImportEasyRaumFile);
            CommandBinding CommandImportSketchUpFileCommandBinding = new CommandBinding(CommandImportSketchUpFile, CommandImportSketchUpFileExecuted);
            this.CommandBindings.Add(CommandImportSketchUpFileCommandBinding);
            _commandCollection.Add("CommandImportSketchUpFile", CommandImportSketchUpFile);
            // This overload receives no modifier, so the SketchUp import is tied to the plain B
            // key on this control.
            Auxiliaries.AddKeyGesture(this, Key.B, CommandImportSketchUpFile);
            #endregion
            #region change structure of position raw costs parameters
            // Editing the account and the day factor of several positions share
            // CanBulkEditPositionParameters.
            CommandBinding editPositionAccountCommandBinding = new CommandBinding(CommandEditPositionAccount, CommandEditPositionAccount_Executed, CanBulkEditPositionParameters);
            this.CommandBindings.Add(editPositionAccountCommandBinding);
            _commandCollection.Add("CommandEditPositionAccount", CommandEditPositionAccount);

            CommandBinding editPositionDayFactorCommandBinding = new CommandBinding(CommandEditPositionDayFactor, CommandEditPositionDayFactor_Executed, CanBulkEditPositionParameters);
            this.CommandBindings.Add(editPositionDayFactorCommandBinding);
            _commandCollection.Add("CommandEditPositionDayFactor", CommandEditPositionDayFactor);



            // The cost center and counter cost center edits share CanPostEditCostCenters.
            CommandBinding editPositionCostCenterCommandBinding = new CommandBinding(CommandEditPositionCostCenter, CommandEditPositionCostCenter_Executed, CanPostEditCostCenters);
            this.CommandBindings.Add(editPositionCostCenterCommandBinding);
            _commandCollection.Add("CommandEditPositionCostCenter", CommandEditPositionCostCenter);

            CommandBinding editPositionCounterCostCenterCommandBinding = new CommandBinding(CommandEditPositionCounterCostCenter, CommandEditPositionCounterCostCenter_Executed, CanPostEditCostCenters);
            this.CommandBindings.Add(editPositionCounterCostCenterCommandBinding);
            _commandCollection.Add("CommandEditPositionCounterCostCenter", CommandEditPositionCounterCostCenter);

            // CanBulkEditLinkedProcesses gates the linked-process edit and both comment edits
            // below.
            CommandBinding editPositionLinkedProcessCommandBinding = new CommandBinding(CommandEditPositionLinkedProcess, CommandEditPositionLinkedProcess_Executed, CanBulkEditLinkedProcesses);
            this.CommandBindings.Add(editPositionLinkedProcessCommandBinding);
            _commandCollection.Add("CommandEditPositionLinkedProcess", CommandEditPositionLinkedProcess);

            CommandBinding editPositionCommentCommandBinding = new CommandBinding(CommandEditPositionComment, CommandEditPositionComment_Executed, CanBulkEditLinkedProcesses);
            this.CommandBindings.Add(editPositionCommentCommandBinding);
            _commandCollection.Add("CommandEditPositionComment", CommandEditPositionComment);

            CommandBinding editPositionComment2CommandBinding = new CommandBinding(CommandEditPositionComment2, CommandEditPositionComment2_Executed, CanBulkEditLinkedProcesses);
            this.CommandBindings.Add(editPositionComment2CommandBinding);
            _commandCollection.Add("CommandEditPositionComment2", CommandEditPositionComment2);
            #endregion

            #region PackList
            // The Executed handlers in this region are named like click handlers. Because they are
            // passed to CommandBinding, each must match the ExecutedRoutedEventHandler signature.
            // All five packing list exports share CanExportPackList.
            CommandBinding exportPrintPackingListCommandBinding = new CommandBinding(CommandExportPrintPackingList, ButtonExportPrintPackingList_Click, CanExportPackList);
            this.CommandBindings.Add(exportPrintPackingListCommandBinding);
            _commandCollection.Add("CommandExportPrintPackingList", CommandExportPrintPackingList);

            CommandBinding exportPrintSummarizedPackingListCommandBinding = new CommandBinding(CommandExportPrintSummarizedPackingList, ButtonExportPrintSummarizedPackingList_Click, CanExportPackList);
            this.CommandBindings.Add(exportPrintSummarizedPackingListCommandBinding);
            _commandCollection.Add("CommandExportPrintSummarizedPackingList", CommandExportPrintSummarizedPackingList);

            CommandBinding exportPrintGroupedBySubGroupAndTradePackingListCommandBinding = new CommandBinding(CommandExportPrintGroupedBySubGroupAndTradePackingList, ButtonExportPrintGroupedBySubGroupAndTradePackingList_Click, CanExportPackList);
            this.CommandBindings.Add(exportPrintGroupedBySubGroupAndTradePackingListCommandBinding);
            _commandCollection.Add("CommandExportPrintGroupedBySubGroupAndTradePackingList", CommandExportPrintGroupedBySubGroupAndTradePackingList);

            CommandBinding exportPrintGroupedByTradePackagingListCommandBinding = new CommandBinding(CommandExportPrintGroupedByTradePackagingList, ButtonExportPrintGroupedByTradePackagingList_Click, CanExportPackList);
            this.CommandBindings.Add(exportPrintGroupedByTradePackagingListCommandBinding);
            _commandCollection.Add("CommandExportPrintGroupedByTradePackagingList", CommandExportPrintGroupedByTradePackagingList);

            CommandBinding exportPrintNonGroupedPackagingListCommandBinding = new CommandBinding(CommandExportPrintNonGroupedPackagingList, ButtonExportPrintNonGroupedPackagingList_Click, CanExportPackList);
            this.CommandBindings.Add(exportPrintNonGroupedPackagingListCommandBinding);
            _commandCollection.Add("CommandExportPrintNonGroupedPackagingList", CommandExportPrintNonGroupedPackagingList);

            #endregion
            #region show availabilities

            // The availabilities command has a dedicated CanExecute handler paired with its
            // Executed handler.
            CommandBinding showAvailabilitiesCommandBinding = new CommandBinding(CommandShowAvailabilities, CommandShowAvailabilities_Executed, CommandShowAvailabilities_CanExecute);
            this.CommandBindings.Add(showAvailabilitiesCommandBinding);
            _commandCollection.Add("CommandShowAvailabilities", CommandShowAvailabilities);
            #endregion

            #region Excel

            // The command object comes from PositionCommands, but both handlers are members of
            // this class. The key "CommandExportExcelPositions" is chosen here.
            CommandBinding exportExcelCommandBinding = new CommandBinding(IxriNo.Visuals.Commands.PositionCommands.ExportExcelPositions, CommandExportExcel_Executed,
                CommandExportExcel_CanExecute);
            this.CommandBindings.Add(exportExcelCommandBinding);
            _commandCollection.Add("CommandExportExcelPositions", IxriNo.Visuals.Commands.PositionCommands.ExportExcelPositions);

            #endregion

            #region MoveServicePositionToNewServiceProcess

            // Same arrangement as the Excel export: the command comes from PositionCommands and
            // the handlers are local. CommandBindings without "this." refers to the same
            // collection.
            CommandBinding moveServicePositionToNewServiceProcessBinding = new CommandBinding(IxriNo.Visuals.Commands.PositionCommands.MoveServicePositionToNewServiceProcess,
                MoveServicePositionToNewServiceProcess_Executed, MoveServicePositionToNewServiceProcess_CanExecute);

            CommandBindings.Add(moveServicePositionToNewServiceProcessBinding);
            _commandCollection.Add("CommandMoveServicePositionToNewServiceProcess", IxriNo.Visuals.Commands.PositionCommands.MoveServicePositionToNewServiceProcess);


            #endregion

            #region Create Add Positions for lacking quantity

            // The three lack-quantity commands are stored under keys that begin with "CommandNew",
            // which differ from their field names.
            CommandBinding commandOrderLackQuantityRentingCommandBinding = new CommandBinding(CommandOrderLackQuantityRenting,
                CommandOrderLackQuantityRenting_Executed, CommandOrderLackQuantityRenting_CanExecute);

            CommandBindings.Add(commandOrderLackQuantityRentingCommandBinding);
            _commandCollection.Add("CommandNewOrderLackQuantityRenting", CommandOrderLackQuantityRenting);


            // Purchase orders for missing quantity have their own CanExecute handler, separate
            // from the renting variant.
            CommandBinding commandOrderLackQuantityPurchaseCommandBinding = new CommandBinding(CommandOrderLackQuantityPurchase,
                CommandOrderLackQuantityPurchase_Executed, CommandOrderLackQuantityPurchase_CanExecute);

            CommandBindings.Add(commandOrderLackQuantityPurchaseCommandBinding);
            _commandCollection.Add("CommandNewOrderLackQuantityPurchase", CommandOrderLackQuantityPurchase);


            // Cancelling those order positions is stored under
            // "CommandNewCancelPositionsOrderLackQuantity".
            CommandBinding commandCancelPositionsOrderLackQuantityCommandBinding = new CommandBinding(CommandCancelPositionsOrderLackQuantity,
                CommandCancelPositionsOrderLackQuantity_Executed, CommandCancelPositionsOrderLackQuantity_CanExecute);

            CommandBindings.Add(commandCancelPositionsOrderLackQuantityCommandBinding);
            _commandCollection.Add("CommandNewCancelPositionsOrderLackQuantity", CommandCancelPositionsOrderLackQuantity);

            #endregion


            // A new article selection group is gated by CanAddArticleSelectionGroup. The button is
            // assigned before the key is stored, and either order works because the two steps do
            // not depend on each other.
            CommandBinding commandNewArticleSelectionGroupCommandBinding = new CommandBinding(CommandNewArticleSelectionGroup, CommandNewArticleSelectionGroup_Executed, CanAddArticleSelectionGroup);
            CommandBindings.Add(commandNewArticleSelectionGroupCommandBinding);

            ButtonNewArticleSelectionGroup.Command = CommandNewArticleSelectionGroup;
            _commandCollection.Add("CommandNewArticleSelectionGroup", CommandNewArticleSelectionGroup);

            #region EditArticleSelectionGroup

            // Editing and removing an article selection group each have their own check and their
            // own button.
            CommandBinding commandEditArticleSelectionGroupCommandBinding = new CommandBinding(CommandEditArticleSelectionGroup, CommandEditArticleSelectionGroup_Executed, CanEditArticleSelectionGroup);
            CommandBindings.Add(commandEditArticleSelectionGroupCommandBinding);
            _commandCollection.Add("CommandEditArticleSelectionGroup", CommandEditArticleSelectionGroup);

            ButtonEditArticleSelectionGroup.Command = CommandEditArticleSelectionGroup;

            #endregion

            #region RemoveArticleSelectionGroup
            CommandBinding commandRemoveArticleSelectionGroupCommandBinding = new CommandBinding(CommandRemoveArticleSelectionGroup, CommandRemoveArticleSelectionGroup_Executed, CanRemoveArticleSelectionGroup);
            CommandBindings.Add(commandRemoveArticleSelectionGroupCommandBinding);
            _commandCollection.Add("CommandRemoveArticleSelectionGroup", CommandRemoveArticleSelectionGroup);
            ButtonRemoveArticleSelectionGroup.Command = CommandRemoveArticleSelectionGroup;
            #endregion

            #region ArticleGroup(i)
            // The ten group commands are bound with CanAddArticles, the same check as
            // CommandAddArticles, and none is stored in _commandCollection.
            CommandBinding commandArticleSelection0CommandBinding = new CommandBinding(CommandArticleSelectionGroup0, CommandArticleSelectionGroup0_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection0CommandBinding);

            CommandBinding commandArticleSelection1CommandBinding = new CommandBinding(CommandArticleSelectionGroup1, CommandArticleSelectionGroup1_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection1CommandBinding);

            CommandBinding commandArticleSelection2CommandBinding = new CommandBinding(CommandArticleSelectionGroup2, CommandArticleSelectionGroup2_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection2CommandBinding);

            CommandBinding commandArticleSelection3CommandBinding = new CommandBinding(CommandArticleSelectionGroup3, CommandArticleSelectionGroup3_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection3CommandBinding);

            CommandBinding commandArticleSelection4CommandBinding = new CommandBinding(CommandArticleSelectionGroup4, CommandArticleSelectionGroup4_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection4CommandBinding);

            CommandBinding commandArticleSelection5CommandBinding = new CommandBinding(CommandArticleSelectionGroup5, CommandArticleSelectionGroup5_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection5CommandBinding);

            CommandBinding commandArticleSelection6CommandBinding = new CommandBinding(CommandArticleSelectionGroup6, CommandArticleSelectionGroup6_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection6CommandBinding);

            CommandBinding commandArticleSelection7CommandBinding = new CommandBinding(CommandArticleSelectionGroup7, CommandArticleSelectionGroup7_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection7CommandBinding);

            CommandBinding commandArticleSelection8CommandBinding = new CommandBinding(CommandArticleSelectionGroup8, CommandArticleSelectionGroup8_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection8CommandBinding);

            CommandBinding commandArticleSelection9CommandBinding = new CommandBinding(CommandArticleSelectionGroup9, CommandArticleSelectionGroup9_Executed, CanAddArticles);
            CommandBindings.Add(commandArticleSelection9CommandBinding);

            // Ctrl with the top-row digits 1 to 9 maps to groups 1 to 9, and Ctrl+0 maps to group
            // 0.
            Auxiliaries.AddKeyGesture(this, Key.D1, ModifierKeys.Control, CommandArticleSelectionGroup1);
            Auxiliaries.AddKeyGesture(this, Key.D2, ModifierKeys.Control, CommandArticleSelectionGroup2);
            Auxiliaries.AddKeyGesture(this, Key.D3, ModifierKeys.Control, CommandArticleSelectionGroup3);
            Auxiliaries.AddKeyGesture(this, Key.D4, ModifierKeys.Control, CommandArticleSelectionGroup4);
            Auxiliaries.AddKeyGesture(this, Key.D5, ModifierKeys.Control, CommandArticleSelectionGroup5);
            Auxiliaries.AddKeyGesture(this, Key.D6, ModifierKeys.Control, CommandArticleSelectionGroup6);
            Auxiliaries.AddKeyGesture(this, Key.D7, ModifierKeys.Control, CommandArticleSelectionGroup7);
            Auxiliaries.AddKeyGesture(this, Key.D8, ModifierKeys.Control, CommandArticleSelectionGroup8);
            Auxiliaries.AddKeyGesture(this, Key.D9, ModifierKeys.Control, CommandArticleSelectionGroup9);
            Auxiliaries.AddKeyGesture(this, Key.D0, ModifierKeys.Control, CommandArticleSelectionGroup0);

            // The numeric keypad repeats the same mapping, so Ctrl+NumPad5 and Ctrl+5 both run
            // CommandArticleSelectionGroup5.
            Auxiliaries.AddKeyGesture(this, Key.NumPad1, ModifierKeys.Control, CommandArticleSelectionGroup1);
            Auxiliaries.AddKeyGesture(this, Key.NumPad2, ModifierKeys.Control, CommandArticleSelectionGroup2);
            Auxiliaries.AddKeyGesture(this, Key.NumPad3, ModifierKeys.Control, CommandArticleSelectionGroup3);
            Auxiliaries.AddKeyGesture(this, Key.NumPad4, ModifierKeys.Control, CommandArticleSelectionGroup4);
            Auxiliaries.AddKeyGesture(this, Key.NumPad5, ModifierKeys.Control, CommandArticleSelectionGroup5);
            Auxiliaries.AddKeyGesture(this, Key.NumPad6, ModifierKeys.Control, CommandArticleSelectionGroup6);
            Auxiliaries.AddKeyGesture(this, Key.NumPad7, ModifierKeys.Control, CommandArticleSelectionGroup7);
            Auxiliaries.AddKeyGesture(this, Key.NumPad8, ModifierKeys.Control, CommandArticleSelectionGroup8);
            Auxiliaries.AddKeyGesture(this, Key.NumPad9, ModifierKeys.Control, CommandArticleSelectionGroup9);
            Auxiliaries.AddKeyGesture(this, Key.NumPad0, ModifierKeys.Control, CommandArticleSelectionGroup0);
            #endregion

            #region QuickAddSettings
            // The quick-add settings have no CanExecute handler, so they count as executable
            // whenever the command routes here.
            CommandBinding commandQuickAddSettingsCommandBinding = new CommandBinding(CommandQuickAddSettings, CommandQuickAddSettings_Executed);
            CommandBindings.Add(commandQuickAddSettingsCommandBinding);
            _commandCollection.Add("CommandQuickAddSettings", CommandQuickAddSettings);
            #endregion

            #region Highlight
            // Both the binding and its handlers come ready-made from PositionCommands. This method
            // only adds the binding and registers the command under "CommandHighlightPosition".
            CommandBinding highlightCommandBinding = IxriNo.Visuals.Commands.PositionCommands.HighlightBinding;

            this.CommandBindings.Add(highlightCommandBinding);
            _commandCollection.Add("CommandHighlightPosition", IxriNo.Visuals.Commands.PositionCommands.Highlight);

            #endregion

            #region SetDurationFromTimeTrackings

            // Setting the duration from time trackings reuses a CommandBinding supplied by
            // PositionCommands, so its handlers are not part of this class.
            CommandBinding setDurationFromTimeTrackingsCommandBinding = IxriNo.Visuals.Commands.PositionCommands.SetDurationFromTimeTrackingsBinding;
            this.CommandBindings.Add(setDurationFromTimeTrackingsCommandBinding);
            _commandCollection.Add("CommandSetDurationFromTimeTrackings", IxriNo.Visuals.Commands.PositionCommands.SetDurationFromTimeTrackings);

            #endregion

            #region SetDurationFromWorkingDays
            // The working-days duration binding follows the same pattern, with a prebuilt binding
            // and a local key.
            CommandBinding setDurationFromWorkingDaysCommandBinding = IxriNo.Visuals.Commands.PositionCommands.SetDurationFromWorkingDaysBinding;
            this.CommandBindings.Add(setDurationFromWorkingDaysCommandBinding);
            _commandCollection.Add("CommandSetDurationFromWorkingDays", IxriNo.Visuals.Commands.PositionCommands.SetDurationFromWorkingDays);

            #endregion

            #region ContextMenu
            // The context menu is created after every registration above, so the
            // _commandCollection it receives already holds all the named commands added in this
            // method.
            _contextMenu = new ProcessContextMenu(_dataCollection, _commandCollection, _bindingCollection);
            #endregion
        }
    }
}
