/*
 * Edits and inserts rows of the process positions grid. EditPosition takes the selected position,
 * picks a dialog by position type and process type, and opens it modally. After a save it merges
 * expenditures, records delivery-date answers, validates or refreshes, and re-checks
 * charged-amount and FiFo disposition changes. InsertNewPositions numbers new positions after the
 * selection or parent subtree, assigns process and subgroup, and links them to a lone service
 * article. It then adds any project fee or insurance position, stores, and raises
 * SubGroupsChanged. PositionSetSubGroup and SetWorkingDaysForNewPosition carry subgroup working
 * days onto a position.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using CyraRex.Controller;
using CyraRex.Handler;
using CyraRex.Models;
using CyraRex.Properties;
using static IxriNo.DataWarehouse.Controller.DispositionController;
using static IxriNo.Visuals.Controller.PositionUIController;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, IxriNo.Visuals.Commands.ICommandPostProcessor
    {
        // Edit a position in the positions list
        private void EditPosition()
        {
            // Without a selected row nothing is edited, but summary suggestions are still
            // refreshed at the end of the method.
            if (DataGridArticles.SelectedItem != null)
            {
                // prevent column column change event
                if (_owner != null)
                {
                    // The owning window's calculation control is told to ignore column change
                    // events while the dialog is open; the flag is set back to false after both
                    // edit branches.
                    ProcessHandler processHandler = _owner as ProcessHandler;
                    if (processHandler != null)
                    {
                        if (processHandler.PositionCalculationUserControl != null)
                        {
                            processHandler.PositionCalculationUserControl.PreventColumnChangeEvent = true;
                        }
                    }
                }

                IxriNo.DataWarehouse.Models.Storable.Position position = (Position)DataGridArticles.SelectedItem;

                // True when another edit already holds the lock on this position; the dialog is
                // then opened read-only instead of taking the lock a second time.
                bool positionEditIsFocussed = false;

                if (PositionOnlyEditingEnabled)
                {
                    // The lock is only consulted and taken in position-only editing mode;
                    // otherwise the dialog's read-only state depends on the other flags alone.
                    if (_positionLockHelper.ObjectIsLocked(position))
                    {
                        positionEditIsFocussed = true;
                    }
                    else
                    {
                        _positionLockHelper.LockObject(position);
                    }
                }

                // Store values to detect a change
                decimal chargedAmountBeforeEdit = position.ChargedAmount;
                // Both values are compared after a saved dialog to decide whether charged-amount
                // handling and FiFo disposition need to run.
                decimal disposedQuantityBeforeEdit = position.DisposedQuantity;

                //fix position process
                if (position.Process == null)
                {
                    // A position without a process gets the current one, so the dialogs receive a
                    // position tied to the process being edited.
                    if (CurrentProcess != null)
                        position.Process = CurrentProcess;
                }

                    // Insurance is also listed in the text/subtotal branch below, but because this
                    // test runs first, insurance positions always open the article dialog.
                    if (position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Fee, PositionType.ProjectFee, PositionType.FeePrePayment, PositionType.LatePaymentInterest, PositionType.DroppedArticle, PositionType.Insurance, PositionType.Service, PositionType.Discount, PositionType.ReceivedArticle, PositionType.DeviceMovementRental))
                {
                    INotificationWindow articlePositonHandler = null;

                    // Without a customer the person default discounts are passed to the dialog;
                    // with one, that customer's own discount table is used.
                    Dictionary<ArticleType, decimal> discounts = IxriNo.DataWarehouse.Models.Storable.Person.DefaultDiscounts;

                    if (CurrentCustomer != null)
                        discounts = CurrentCustomer.Discounts;

                    // Selling-side process types use the full article dialog; charter and purchase
                    // use the supply dialog; any other process type opens neither.
                    if (CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.SellingProcess, ProcessType.ServiceProcess))
                    {
                        try
                        {
                            // The splash is shown before building the dialog; on a construction
                            // failure it is stopped in the catch, the exception is logged, and the
                            // handler stays null.
                            IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Hurray);
                            articlePositonHandler = new ProcessArticlePositionHandler
                                                    (
                                                        _dataCollection,
                                                        CurrentProcessType,
                                                        CurrentProcessVariation,
                                                        ArticleType.GetArticleTypesForProcessType(CurrentProcessType),
                                                        CurrentDate,
                                                        CurrentCustomer,
                                                        CurrentTax,
                                                        CurrentCurrency,
                                                        discounts,
                                                        CurrencyExchangeFactor,
                                                        position,
                                                        CurrentProcess,
                                                        CurrentSourceWarehouse // This is needed for summary enrichment, otherwise article instances can't be retrieved properly.
                                                    );
                            (articlePositonHandler as ProcessArticlePositionHandler).SetFullEditStatus(_fullEdit);
                        }
                        catch (Exception ex)
                        {
                            IxriNo.DataWarehouse.Controller.ExceptionLogExtensions.Log(ex);
                            IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                        }
                        if (articlePositonHandler != null)
                        {
                            // The form is read-only when the control is read-only, the position is
                            // locked by another edit, full editing is off, or the position is a
                            // dropped article.
                            if (IsReadOnly || positionEditIsFocussed || !_fullEdit || (position.PositionType == PositionType.DroppedArticle)) (articlePositonHandler as ProcessArticlePositionHandler).EnableReadOnlyForm(true);
                        }
                        // Project fee positions always have their prices disabled, even when the
                        // form is otherwise editable.
                        if (position.PositionType == PositionType.ProjectFee) (articlePositonHandler as ProcessArticlePositionHandler).DisablePrices();
                    }
                    else if (CurrentProcessType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess))
                    {
                        // Captures whether an offer path existed before the supply dialog is
                        // built; the check below compares it with the value after setup.
                        bool offerReminderNotAsked = !string.IsNullOrEmpty(position.FileSystemOfferPath);
                            articlePositonHandler = new ProcessSupplyArticlePositionHandler
                        (
                            _dataCollection,
                            CurrentProcessType,
                            CurrentProcessVariation,
                            ArticleType.GetArticleTypesForProcessType(CurrentProcessType),
                            CurrentTax,
                            CurrentCurrency,
                            CurrencyExchangeFactor,
                            position,
                            CurrentProcess
                        );
                        (articlePositonHandler as ProcessSupplyArticlePositionHandler).SetFullEditStatus(_fullEdit);
                        // Once any quantity has been received for this position, the supply form
                        // is forced to read-only.
                        bool articleReceiptLock = false;

                        if (IxriNo.DataWarehouse.Controller.ArticleReceiptController.GetReceivedAmountForPosition(_dataCollection, position) > 0)
                        {
                            articleReceiptLock = true;
                        }

                        if (IsReadOnly || positionEditIsFocussed || !_fullEdit || articleReceiptLock) (articlePositonHandler as ProcessSupplyArticlePositionHandler).EnableReadOnlyForm(true);
                        if (_orderMode) (articlePositonHandler as ProcessSupplyArticlePositionHandler).EnableOrderMode();
                        // A reminder is created only when the offer path was empty before the
                        // dialog was constructed and is set afterwards.
                        if (!offerReminderNotAsked && !string.IsNullOrEmpty(position.FileSystemOfferPath))
                        {
                            // Reminder settings are looked up by the release-status-changed name;
                            // FirstOrDefault gives null when no such setting exists.
                            SettingsReminderSettingName settingName = SettingsReminderSettingName.ReleaseStatusChanged;
                            SettingsReminderSettings settings = _dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == settingName);
                            string reminderTitel = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderReleaseStatusChanged");
                            string reminderText = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderReleaseStatusChangedContent");
                            // Recipients are every person user authorised for the current process
                            // with the USEPLANNINGTAB right.
                            StorableDictionary<IxriNo.DataWarehouse.Models.Storable.PersonUser> targetUsers = _dataCollection.PersonUser.Where(pu => ProcessController.AuthorisedForProcess(_dataCollection, CurrentProcess, pu, "USEPLANNINGTAB")).ToStorableDictionary();
                            Controller.ReminderController.CreateAndStoreReminder(_dataCollection, IxriNo.DataWarehouse.Models.Enum.ReminderType.Notification, reminderTitel, DateTime.Now, reminderText, targetUsers, process: CurrentProcess, settings: settings);
                        }
                    }
                    ((Window)articlePositonHandler).Owner = _owner;
                    ((Window)articlePositonHandler).ShowDialog();

					// All follow-up work runs only when the dialog reports a save; a cancelled
					// dialog leaves the grid and lists untouched.
					if (articlePositonHandler.Saved)
					{
                        if (CurrentProcess != null)
						{
                            // Expenditures edited on the position are added to the process with
                            // AddUnique, so entries already present are not duplicated.
                            foreach (Expenditure expenditure in position.Expenditures)
                            {
                                CurrentProcess.Expenditures.AddUnique(expenditure);
                            }

                            if (Positions != null)
                                PositionsChanged?.Invoke(this, _positions);

                            // The process type is compared by its string value here; only supply
                            // dialogs carry the delivery date unlock flags read below.
                            if ((CurrentProcessType.Value == "CHARTERPROCESS" || CurrentProcessType.Value == "PURCHASEPROCESS"))
							{
								// An unlock update that was not accepted puts the position into
								// _changedPositions; an accepted one puts it into
								// _changedPositionsAnswer.
								if ((articlePositonHandler as ProcessSupplyArticlePositionHandler).DeliveryDateUnlockUpdate == true && (articlePositonHandler as ProcessSupplyArticlePositionHandler).DeliveryDateUnlockUpdateAccepted == false)
								{
									_changedPositions.Add((articlePositonHandler as ProcessSupplyArticlePositionHandler).Position);
								}
								if ((articlePositonHandler as ProcessSupplyArticlePositionHandler).DeliveryDateUnlockUpdate == true && (articlePositonHandler as ProcessSupplyArticlePositionHandler).DeliveryDateUnlockUpdateAccepted == true)
								{
                                    _changedPositionsAnswer.Add((articlePositonHandler as ProcessSupplyArticlePositionHandler).Position);
                                }
							}

                            // With automatic validation enabled and an owner present, positions
                            // are validated and saved; otherwise the grid is only refreshed.
                            if (_dataCollection.Configuration.AutomateProcessValidation && _owner != null)
                            {
                                ValidatePositionsWithSave();
                            }
                            else
                            {
                                RefreshDataGridPositions();
                            }
                        }
                        // Charged amount changes are forwarded with the old and new amount, only
                        // for positions that have an article summary.
                        if (chargedAmountBeforeEdit != position.ChargedAmount && position.ArticleSummary != null)
                        {
                            IxriNo.Visuals.Controller.PositionUIController.HandleChargedAmoungChanged(_owner, _dataCollection, _positions, position, chargedAmountBeforeEdit, position.ChargedAmount);
                        }
                        if (disposedQuantityBeforeEdit != position.DisposedQuantity && position.ArticleSummary != null)
                        {
                            // The ChargedAmount > 0 test also prevents a division by zero when the
                            // proportion is computed.
                            if (_dataCollection.IxriNoSettings.EnableDispositionFiFo &&
                                position.ChargedAmount > 0)
                            {
                                // The position and all its descendants are collected, and only
                                // those with an article summary take part in the FiFo check.
                                StorableDictionary<Position> positions = GetChildPositionsRecursive(new List<Position>() { position });
                                List<Position> articlePositions = positions.Where(p => p.ArticleSummary != null).ToList();
                                // Example: charged 10 and disposed 4 give a proportion of 0.4.
                                decimal proportion = (position.DisposedQuantity) / position.ChargedAmount;
                                // Each child gets min(charged × proportion, charged − ordered);
                                // charged 5 and ordered 3 give min(2, 2) = 2. With integer amounts
                                // enforced, charged 2.5 is truncated to 2 first, giving 0.8.
                                CheckDispositionFiFo(_dataCollection, CurrentProcess, articlePositions, p => Math.Min((p.ArticleSummary.EnforceIntegerAmounts ? (int)p.ChargedAmount : p.ChargedAmount) * proportion, p.ChargedAmount - p.OrderedQuantity));
                            }
                        }

                        // Marks the position dirty; in position-only editing mode it is stored at
                        // once rather than with the whole process.
                        position.HasChanged = true;
                        if (PositionOnlyEditingEnabled)
                        {
                            StoringProcessor.HandleStorable(position);
                        }
                        RefreshDataGridPositions();
                        PositionsChanged?.Invoke(this, Positions);
                    }
                }
                else if (position.PositionType.In(PositionType.Text, PositionType.SubTotal, PositionType.DownPayment, PositionType.Insurance, PositionType.CaseArticle))
                {
                    // Text, subtotal, down payment and case article positions use the simpler
                    // text/subtotal dialog, owned by the same window.
                    IxriNo.Visuals.Handler.ProcessArticleSubtotalTextHandler processArticleHandler =
                        new IxriNo.Visuals.Handler.ProcessArticleSubtotalTextHandler(_dataCollection, CurrentProcessType, position.PositionType, position) { Owner = _owner };
                    processArticleHandler.ShowDialog();
                    // Same save handling as the article branch, without the expenditure,
                    // validation or disposition steps.
                    if (processArticleHandler.Saved)
                    {
                        position.HasChanged = true;
                        if (PositionOnlyEditingEnabled)
                        {
                            StoringProcessor.HandleStorable(position);
                        }
                        RefreshDataGridPositions();
                        PositionsChanged?.Invoke(this, Positions);
                    }
                }

                // The language combo box is set back to the current UI language after editing.
                ComboBoxLanguage.SelectedItem = TranslationController.CurrentUILanguage;

                if (_owner != null)
                {
                    ProcessHandler processHandler = _owner as ProcessHandler;
                    if (processHandler != null)
                    {
                        if (processHandler.PositionCalculationUserControl != null)
                        {
                            processHandler.PositionCalculationUserControl.PreventColumnChangeEvent = false;
                        }
                    }
                }
            }

            // Summary suggestions are refreshed for the current process type whether or not a
            // position was edited.
            RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
        }

        /// <summary>
        /// Wraps the single position in a list so that numbering, subgroup and fee handling follow
        /// the bulk insert path.
        /// </summary>
        private void InsertNewPosition(Position position)
        {
            InsertNewPositions(position.SingleObjectToList());
        }

        /// <summary>
        /// Without a parent, new positions go after the subtree of the last selected row, or at the
        /// end; with a parent, after that parent's subtree.
        /// </summary>
        public void InsertNewPositions(IEnumerable<Position> positions, Position parentPosition = null)
        {
            //clean up order numbers first
            OrderableController.CleanUpOrderNumbers(_positions.ToList(), false);

            //get new position number and setup new postion
            int newOrderNumber = _positions.Count + 1;

            // Example: if the last selected row's top position has Order 3 and its children 4 and
            // 5, the first inserted position gets 6.
            if (parentPosition == null)
            {
                // Input positions are sorted by their existing Pos so they keep their relative
                // order when renumbered.
                positions = positions.OrderBy(p => p.Pos);
                if (DataGridArticles != null && DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    Position lastSelectedPosition = DataGridArticles.SelectedItems.OfType<Position>().OrderBy(p => p.Pos).LastOrDefault();
                    StorableDictionary<Position> childPositions = GetChildPositionsRecursive(new List<Position>() { GetTopPosition(lastSelectedPosition) });
                    newOrderNumber = childPositions.Max(p => p.Order) + 1;
                }
            }
            else
            {
                // With a parent, numbering continues after the highest Order in the parent's
                // recursive child set.
                newOrderNumber = GetChildPositionsRecursive(parentPosition).Max(p => p.Order) + 1;
            }

            // This call reads CurrentProcess.Client, so a current process is required from here
            // on.
            ArticleSummaryClientOverrideController.ApplyOverride(positions, CurrentProcess.Client, _dataCollection.ArticleSummaryClientOverrides);

            // In a service process with exactly one Service position that holds exactly one
            // article, that article becomes the spare-part target for every inserted position.
            ArticleInstance serviceArticle = null;
            if (CurrentProcessType == ProcessType.ServiceProcess)
            {
                if (_positions.Count(pos => pos.PositionType == PositionType.Service) == 1)
                {
                    Position servicePos = _positions.FirstOrDefault(pos => pos.PositionType == PositionType.Service);
                    if (servicePos != null && servicePos.Articles.Count == 1)
                    {
                        serviceArticle = servicePos.Articles.FirstOrDefault()?.Article;
                    }
                }
            }

            // Computed before the loop, so only positions that existed before this insert decide
            // whether new ones become free.
            bool hasCalculatedPositions = _positions.Any(p => p.MarkedAsCalculated == true);
            foreach (Position position in positions)
            {
                position.Process = CurrentProcess;
                position.DirectoryDocumentPath = CurrentProcess?.DirectoryDocumentPath;
                // A position keeps a parent hashcode it already has; the given parent is only
                // filled in when none is set.
                if (parentPosition != null && string.IsNullOrEmpty(position.ParentPositionHashcode))
                {
                    position.ParentPositionHashcode = parentPosition.Hashcode;
                }
                if (UseSubGroups && string.IsNullOrEmpty(position.SubGroupHashcode))
                {
                    // New positions without a subgroup take the first selected subgroup, or the
                    // parent's subgroup when a parent is given, with working days overwritten.
                    PositionSubGroup subGroup = SelectedSubGroups.FirstOrDefault();

                    if (parentPosition != null)
                    {
                        subGroup = parentPosition.PositionSubGroup;
                    }

                    if (subGroup != null)
                    {
                        PositionSetSubGroup(position, subGroup, true);
                    }
                }
                // Pos is forced to the running order number in every case except newOrderNumber
                // equal to 999 while the list holds fewer than 999 positions; then the position
                // keeps its own Pos.
                if (_positions.Count >= newOrderNumber || newOrderNumber != 999)
                {
                    _positions.Add(position);
                    position.Pos = newOrderNumber;
                    position.ForcePos = true;
                }
                else
                {
                    _positions.Add(position);
                }

                // [DMT-326 Set Default billing type "free" for positions after a possible reported position]
                if (hasCalculatedPositions)
                {
                    // When the summary threshold is above the discounted subtotal the position is
                    // billed free; a missing summary makes the comparison false.
                    if (position.ArticleSummary?.AffectsExistingProjectCalculationsStartingAtValue > position.SubtotalDiscounted)
                    {
                        position.BillingType = IxriNo.DataWarehouse.Models.Enum.BillingType.Free;
                    }
                }

                // Consecutive positions get consecutive numbers, and list and display indices are
                // rebuilt after each one so later steps see current values.
                newOrderNumber++;
                IxriNo.DataWarehouse.Models.Storable.Process.AddPositionListIndizes(this._positions);
                Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, _positions, PositionSubGroups);

                if (CurrentProcessType == ProcessType.ServiceProcess && serviceArticle != null)
                {
                    // Links the new position to the lone service article as a spare part, with its
                    // charged amount as the quantity.
                    PositionArticle positionArticle = new PositionArticle();
                    positionArticle.PositionHashcode = position.Hashcode;
                    positionArticle.ArticleSummary = position.ArticleSummary;
                    positionArticle.Quantity = position.ChargedAmount;
                    positionArticle.SparePartOfArticleInstanceHashcode = serviceArticle.Hashcode;
                    position.Articles.Add(positionArticle);
                }
            }

            // handle fee stuff
            Position fee = ProcessController.CalculateProjectFee(CurrentProcess);
            // A project fee position computed from the process is added only if a position with
            // its hashcode is not already in the list.
            if (fee != null)
            {
                if (!_positions.ContainsKey(fee.Hashcode))
                {
                    _positions.AddUnique(fee);
                    Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, _positions, PositionSubGroups);
                }
            }

            // handle insurance fee stuff
            Position insurance = ProcessController.CalculateInsurance(CurrentProcess);
            // Insurance follows the same rule as the fee: calculated from the process and added
            // only when its hashcode is absent.
            if (insurance != null)
            {
                if (!_positions.ContainsKey(insurance.Hashcode))
                {
                    _positions.AddUnique(insurance);
                    Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, _positions, PositionSubGroups);
                }
            }

            // In position-only editing mode the process is stored directly and a synchronizing log
            // entry with the "EDIT" tag is written for every position.
            if (PositionOnlyEditingEnabled)
            {
                StoringProcessor.HandleStorable(CurrentProcess);
                StoringProcessor.CreateSynchronizingLog(_dataCollection, _positions.Cast<IStorableBase>().ToList(), "EDIT");
            }

            // For confirmations with FiFo disposition, the process is saved before the newly
            // inserted positions are checked.
            if ((CurrentProcessVariation == ProcessVariation.Confirmation) && _dataCollection.IxriNoSettings.EnableDispositionFiFo)
            {
                SaveProcess();
                CheckDispositionFiFo(_dataCollection, CurrentProcess, positions);
            }

            // SubGroupsChanged is raised with null arguments after the insert, whether or not any
            // subgroup was assigned.
            SubGroupsChanged?.Invoke(this, null);

            ComboBoxLanguage.SelectedItem = TranslationController.CurrentUILanguage;
        }

        /// <summary>
        /// Sets both the subgroup hashcode and object reference; null position or subgroup leaves
        /// everything unchanged.
        /// </summary>
        private void PositionSetSubGroup(Position position, PositionSubGroup subGroup, bool overwriteWorkingDays = false)
        {
            if (subGroup != null && position != null)
            {
                position.SubGroupHashcode = subGroup.Hashcode;
                position.PositionSubGroup = subGroup;

                if (overwriteWorkingDays)
                {
                    // Working days are replaced only when requested, the subgroup uses its own
                    // days, and it has at least one.
                    if (subGroup.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays)
                    {
                        if (subGroup.WorkingDays?.Count > 0)
                        {
                            position.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UsePositionSubGroupWorkingDays;
                            // The position's current days go into RemovedWorkingDays before the
                            // subgroup's days are assigned via CloneWorkingDays.
                            position.RemovedWorkingDays.AddRange(position.WorkingDays);
                            position.WorkingDays = subGroup.WorkingDays.CloneWorkingDays();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives a position in a subgroup that subgroup's working days, unless the position already
        /// has days that differ from the control's list.
        /// </summary>
        private void SetWorkingDaysForNewPosition(Position position)
        {
            var subGroupWorkingDays = WorkingDays;

            // For crew and transport positions only Charged and Uncharged days are used in the
            // comparison.
            if (position.IsCrewPosition || position.IsTransportPosition)
            {
                subGroupWorkingDays = subGroupWorkingDays.Where(wd => wd.WorkingDayType.In(WorkingDayType.Charged, WorkingDayType.Uncharged)).ToList();
            }

            if (!string.IsNullOrEmpty(position.SubGroupHashcode))
            {
                // Empty days, or days identical to the control's filtered list, count as not
                // customised and may be replaced.
                if (position.WorkingDays == null ||
                    position.WorkingDays.Count == 0 ||
                    position.WorkingDays.WorkingDaysListIdentical(subGroupWorkingDays))
                {
                    // The subgroup is looked up by hashcode; if it is missing or has no working
                    // days, the position keeps its days and usage variation.
                    var subGroup = PositionSubGroups.FirstOrDefault(psg => psg.Hashcode == position.SubGroupHashcode);
                    if (subGroup != null && subGroup.WorkingDays != null && subGroup.WorkingDays.Count > 0)
                    {
                        position.WorkingDays = subGroup.WorkingDays.ToList();
                        position.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UsePositionSubGroupWorkingDays;
                    }
                }
            }
        }
    }
}
