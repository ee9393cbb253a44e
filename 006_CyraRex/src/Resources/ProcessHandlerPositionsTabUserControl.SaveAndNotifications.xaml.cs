/*
 * Holds the positions tab's checkbox sync, save and notification logic. EnableInfoCheckBoxes
 * enables or disables the position option checkboxes together and, when enabling, loads their
 * states from the first position while _disableCheckboxEventHandler is set so change handlers
 * ignore the programmatic writes. SavePositions pushes the tab's pending state into the process
 * and the shared _dataCollection: deleted working days, sub groups, discount, added and removed
 * positions. It then recomputes sub group subtotals, copies single prices between orders and
 * incoming invoices, stores service article conditions and sends reminders. Last it saves the
 * child controls and refreshes the grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Position = IxriNo.DataWarehouse.Models.Storable.Position;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region Layout

        /// <summary>
        /// Sets IsEnabled on all fourteen option checkboxes at once. Checked states are reloaded
        /// only when enabling with a non-null list, and then only from the first position, so with
        /// several positions selected the boxes show the first one. When disabling, the checked
        /// states stay as they were.
        /// </summary>
        private void EnableInfoCheckBoxes(bool isEnabled, List<Position> positions)
        {
            CheckBoxPositionsShowArticleNumber.IsEnabled = isEnabled;
            CheckBoxPositionsShowInfo.IsEnabled = isEnabled;
            CheckBoxPositionsShowInfo2.IsEnabled = isEnabled;
            CheckBoxPositionsShowInfo3.IsEnabled = isEnabled;
            CheckBoxPositionsShowPerformancePeriod.IsEnabled = isEnabled;
            CheckBoxPositionsShowDayFactor.IsEnabled = isEnabled;
            CheckBoxPositionsShowSerials.IsEnabled = isEnabled;
            CheckBoxPositionsShowProjectNumber.IsEnabled = isEnabled; ;
            CheckBoxCharge.IsEnabled = isEnabled;
            CheckBoxHidePrices.IsEnabled = isEnabled;
            CheckBoxHideOnPacklist.IsEnabled = isEnabled;
            CheckBoxIgnoreForDispo.IsEnabled = isEnabled;
            CheckBoxIgnoreForDelivery.IsEnabled = isEnabled;
            CheckBoxOptionalPosition.IsEnabled = isEnabled; 

            if (isEnabled && positions != null)
            {
                // Raised so the checkbox change handlers skip the IsChecked assignments below; it
                // is lowered again at the end of this block.
                _disableCheckboxEventHandler = true;

                // These defaults apply when the list is empty. Every box then ends unchecked
                // except CheckBoxCharge, which is inverted below and so ends checked.
                bool? checkboxIsCheckedArticleNumber = false;
                bool? checkboxIsCheckedInfo = false;
                bool? checkboxIsCheckedInfo2 = false;
                bool? checkboxIsCheckedInfo3 = false;
                bool? checkboxIsCheckedPerformancePeriod = false;
                bool? checkboxIsCheckedDayFactor = false;
                bool? checkboxIsCheckedSerials = false;
                bool? checkboxIsCheckedProjectNumber = false;
                bool checkboxIsCheckedIsCharged = false;
                bool checkboxIsCheckedPricesAreHidden = false; 
                bool checkboxIsCheckedShowOnPacklist = false;
                bool checkboxIsCheckedIgnoreForDispo = false;
                bool checkboxIsCheckedIgnoreForDelivery = false;
                bool checkboxIsCheckedOptionalPosition = false;

                Position firstPosition = positions.FirstOrDefault();
                if (firstPosition != null)
                {
                    checkboxIsCheckedArticleNumber = firstPosition.ArticleNumberVisibility;
                    checkboxIsCheckedInfo = firstPosition.InfoVisibility;
                    checkboxIsCheckedInfo2 = firstPosition.Info2Visibility;
                    checkboxIsCheckedInfo3 = firstPosition.Info3Visibility;
                    checkboxIsCheckedPerformancePeriod = firstPosition.PerformancePeriodVisibility;
                    checkboxIsCheckedDayFactor = firstPosition.DayFactorVisibility;
                    checkboxIsCheckedSerials = firstPosition.SerialsVisibility;
                    checkboxIsCheckedProjectNumber = firstPosition.ProjectNumberVisibility;
                    checkboxIsCheckedIsCharged = firstPosition.IsCharged;
                    checkboxIsCheckedPricesAreHidden = firstPosition.PricesAreHidden;
                    // Inverted because the box hides the position on the packlist: ShowOnPacklist
                    // false gives a checked box.
                    checkboxIsCheckedShowOnPacklist = firstPosition.ShowOnPacklist == false;
                    checkboxIsCheckedIgnoreForDispo = firstPosition.IgnoreForDispo; 
                    checkboxIsCheckedIgnoreForDelivery = firstPosition.IgnoreForDelivery;
                    checkboxIsCheckedOptionalPosition = firstPosition.OptionalPosition;
                }

                CheckBoxPositionsShowArticleNumber.IsChecked = checkboxIsCheckedArticleNumber;
                CheckBoxPositionsShowInfo.IsChecked = checkboxIsCheckedInfo;
                CheckBoxPositionsShowInfo2.IsChecked = checkboxIsCheckedInfo2;
                CheckBoxPositionsShowInfo3.IsChecked = checkboxIsCheckedInfo3;
                CheckBoxPositionsShowPerformancePeriod.IsChecked = checkboxIsCheckedPerformancePeriod;
                CheckBoxPositionsShowDayFactor.IsChecked = checkboxIsCheckedDayFactor;
                CheckBoxPositionsShowSerials.IsChecked = checkboxIsCheckedSerials;
                CheckBoxPositionsShowProjectNumber.IsChecked = checkboxIsCheckedProjectNumber;
                // The charge box shows the negation of IsCharged. For example, IsCharged true
                // leaves the box unchecked.
                CheckBoxCharge.IsChecked = !checkboxIsCheckedIsCharged;
                CheckBoxHidePrices.IsChecked = checkboxIsCheckedPricesAreHidden;
                CheckBoxHideOnPacklist.IsChecked = checkboxIsCheckedShowOnPacklist;
                CheckBoxIgnoreForDispo.IsChecked = checkboxIsCheckedIgnoreForDispo;
                CheckBoxIgnoreForDelivery.IsChecked = checkboxIsCheckedIgnoreForDelivery;
                CheckBoxOptionalPosition.IsChecked = checkboxIsCheckedOptionalPosition;

                _disableCheckboxEventHandler = false;
            }
        }

        #endregion Layout

        #region Save

        /// <summary>
        /// Applies every pending edit of the tab to the process and the data collection, then
        /// triggers dependent updates and reminders. It returns true on every path shown. Child
        /// controls are saved only after the reminders, and the grid is refreshed with the current
        /// search text.
        /// </summary>
        public bool SavePositions(Process process)
        {
            #region Working days

            // The removed list is cleared after deletion so that a later save does not delete the
            // same working days again.
            _dataCollection.GenericStorableController.Delete(RemovedWorkingDays);
            RemovedWorkingDays.Clear();

            #endregion

            #region Position sub groups

            process.UsePositionSubGroups = _useSubGroups;
            {
                // The process's sub group list is replaced wholesale by the tab's list. Removed
                // sub groups are appended instead, so they accumulate on the process until it
                // handles them.
                process.PositionSubGroups.Clear();
                process.PositionSubGroups.AddRange(PositionSubGroups);
                process.RemovedPositionSubGroups.AddRange(RemovedPositionSubGroups);
            }

            #endregion

            #region Process discount

            process.ProcessDiscount = _processDiscount;

            #endregion

            #region Positions

            // Tab positions are merged into both the process and the shared collection before
            // removed ones are taken out. A position added and then removed in the same session
            // therefore ends up absent from the process.
            process.Positions.AddUniqueRange(_positions);
            _dataCollection.Positions.AddUniqueRange(_positions);

            process.Positions.Remove(RemovedPositions);
            process.RemovedPositions = RemovedPositions;
            process.RemovedPositions.ForEach(p => _dataCollection.Positions.Remove(p));

            // Subtotals are computed only when sub groups are in use. The sub group control is
            // saved first so its edits are in the groups before the sums are taken.
            if (_useSubGroups)
            {
                PositionSubGroupItemUserControl.Save();
                foreach (var positionSubGroup in process.PositionSubGroups)
                {
                    // Both totals start at zero and GetSubtotalRecursive accumulates into them
                    // through its ref parameters.
                    decimal netValue = 0, netValueUndiscounted = 0;
                    PositionSubGroup.GetSubtotalRecursive(positionSubGroup, ref netValue, ref netValueUndiscounted);

                    positionSubGroup.NetValue = netValue;
                    positionSubGroup.NetValueUndiscounted = netValueUndiscounted;

                    // Marked changed and added to the collection so the recomputed totals are
                    // stored with the rest.
                    positionSubGroup.HasChanged = true;
                    _dataCollection.PositionSubGroups.Add(positionSubGroup);
                }
            }

            foreach (Position currentPosition in _positions)
            {
                #region Articles

                // Sets the back-reference that the reminder helpers read later through
                // position.Process.
                currentPosition.Process = process;

                // Registers each position's temporary articles in the collection so they are saved
                // along with it.
                currentPosition.TemporaryArticles.ForEach(a => _dataCollection.AddUnique(a));

                #endregion

                #region Check for deleted serials

                SerialDeliveryController.CheckPositionForChangedSerials(_dataCollection, currentPosition);

                #endregion

                #region Set source position in downpayment

                // Helper positions take no part in the price sync. For an order, the single price
                // is copied into SourceSinglePrice of the linked incoming invoice positions. For
                // an incoming invoice, it is copied into EffectiveSinglePrice of the matching root
                // order position.
                if (!currentPosition.IsHelperPosition)
                {
                    if (process.ProcessVariation == ProcessVariation.Order)
                    {
                        // Single quotes in the hashcode are doubled so they stay inside the
                        // filter's string literal. This appends the incoming invoices of the same
                        // root to the collection, so the lookup by hashcode below can find them.
                        // The query and the helper load run again for every non-helper position.
                        _dataCollection.AppendProcesses(string.Format(" RootProcessHashcode = '{0}' AND ProcessVariation = {1}", process.RootProcessHashcode?.Replace("'", "''"), ProcessVariation.IncomingInvoice.NumericValue));
                        var helpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(_dataCollection.Configuration, _dataCollection.Client, process.RootProcessHashcode, false);

                        // Keeps only the helpers whose root position is the current order
                        // position.
                        foreach (var helper in helpers.Where(h => h.GetRootPositionHashcode(helpers) == currentPosition.Hashcode))
                        {
                            Process incomingInvioce = _dataCollection.Processes[helper.ProcessHashcode];
                            if (incomingInvioce == null)
                                continue;
                            // Loads the invoice with only the first two load options set before
                            // its positions are looked up.
                            incomingInvioce.Load(true, true, false, false, false, false, false, false, false, false, false);
                            Position position = incomingInvioce.Positions[helper.PositionHashcode];
                            if (position != null)
                            {
                                // HasChanged is set before HandleStorable so the storing processor
                                // treats the position as modified.
                                position.SourceSinglePrice = currentPosition.SinglePrice;
                                position.HasChanged = true;
                                StoringProcessor.HandleStorable(position);
                            }
                        }
                    }
                    else if (process.ProcessVariation == ProcessVariation.IncomingInvoice)
                    {
                        // For an incoming invoice, the root process itself is appended by its own
                        // hashcode.
                        _dataCollection.AppendProcesses(string.Format(" Hashcode = '{0}'", process.RootProcessHashcode?.Replace("'", "''")));
                        var helpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(_dataCollection.Configuration, _dataCollection.Client, process.RootProcessHashcode, false);

                        // Helpers are matched on the invoice's own position hashcode and then
                        // mapped to the root order position through GetRootPositionHashcode.
                        foreach (var helper in helpers.Where(h => h.PositionHashcode == currentPosition.Hashcode))
                        {
                            Process orderProcess = _dataCollection.Processes[helper.RootProcessHashcode];
                            if (orderProcess != null)
                            {
                                orderProcess.Load(true, true, false, false, false, false, false, false, false, false, false);
                                Position position = orderProcess.Positions[helper.GetRootPositionHashcode(helpers)];
                                if (position != null)
                                {
                                    position.EffectiveSinglePrice = currentPosition.SinglePrice;
                                    position.HasChanged = true;
                                    StoringProcessor.HandleStorable(position);
                                }
                            }
                        }
                    }
                }
                #endregion

            }
            #endregion

            #region Service

            // For service processes, the non-null article conditions of the articles on service
            // positions are gathered from all positions and stored in one batch.
            if (process.ProcessType == ProcessType.ServiceProcess)
            {
                StoringProcessor.HandleStorable(_positions.Where(pos => pos.PositionType == PositionType.Service).SelectMany(pos => pos.Articles.Where(pa => pa.ArticleCondition != null).Select(pa => pa.ArticleCondition)).ToList());
            }

            #endregion

            #region Notifications

            // Both lists were filled while editing. Each changed position gets a change reminder,
            // and each answered position gets an acceptance reminder.
            if (_changedPositions.Count() > 0)
            {
                _changedPositions.ForEach(pos => { 
                    DeliveryDateChangedReminder(pos);
                });
            }
            if (_changedPositionsAnswer.Count() > 0)
            {
                _changedPositionsAnswer.ForEach(pos => {
                    DeliveryDateUpdateAcceptedReminder(pos);
                });
            }

            // Runs only when the acceptance workflow setting is on. Positions carrying a new
            // suggestion are passed as one list, while accepted positions are notified one by one
            // together with their acceptance value.
            if (_dataCollection.IxriNoSettings.InstallationdatesAcceptionWorkflow)
            {
                PlannedInstallationDateSuggestionNotification(_positions.Where(pos => pos.HasPlannedInstallationDateSuggested == true && pos.SuggestedInstallationDateNew == true).ToList());
                foreach (Position acceptedPosition in _acceptedPositions)
                {
                    PlannedInstallationDateSuggestionAcceptedNotification(acceptedPosition, acceptedPosition.SuggestedInstallationDateAccepted);
                }
            }

            #endregion

            #region Downpayments

            DownPaymentsUserControl.Save(process);
            ServicePositionsSparePartsAssignmentUserControl.Save(_positions);
            InstanceChooseUserControl.Save(process, _positions);

            #endregion

            RefreshDataGridPositions(TextBoxPositionsSearch.Text, false);

            return true;
        }

        /// <summary>
        /// Calls EnableReadOnlyForm with false for the tab but keeps the sub group control
        /// read-only, then sets the position-only flag.
        /// </summary>
        public void EnablePositionOnlyEditing()
        {
            EnableReadOnlyForm(false);
            PositionSubGroupItemUserControl.EnableReadOnlyForm(true);
            PositionOnlyEditingEnabled = true;
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Reminder recipients come from the DeliveryDateSupplyPositionChanged reminder setting,
        /// not from an explicit user list.
        /// </summary>
        private void DeliveryDateChangedReminder(Position position)
        {
            SettingsReminderSettingName opReminderSetting = SettingsReminderSettingName.DeliveryDateSupplyPositionChanged;
            string message;

            // If no updated date exists, or the user holds the PROCESS/UNLOCKDELIVERYDATE right,
            // the message reports only the current date. Otherwise it reports both the current and
            // the updated date.
            if (position.DeliveryDateUpdated == null || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "UNLOCKDELIVERYDATE"))
            {
                message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDeliveryDateSupplyPositionChangedDetails"),
                                                    string.Format("{0} {1}", position.Pos, position.Name),
                                                    position.Process.Identifier,
                                                    position.DeliveryDate.Value.Date.ToString("dd.MM.yyyy"),
                                                    _dataCollection.CurrentUser.LastnameFirstname);
            }
            else
            {
                // This template takes the process identifier first and the position second, the
                // reverse of the other template's argument order.
                message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDeliveryDateSupplyPositionChangedDetailsSupply"),
                                                    position.Process.Identifier,
                                                    string.Format("{0} {1}", position.Pos, position.Name),
                                                    position.DeliveryDate.Value.Date.ToString("dd.MM.yyyy"),
                                                    position.DeliveryDateUpdated.Value.Date.ToString("dd.MM.yyyy"),
                                                    _dataCollection.CurrentUser.LastnameFirstname);
            }
            string subject = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDeliveryDateSupplyPositionChangedSubject");

            ReminderController.CreateAndStoreReminderForReminderSettings(_dataCollection, ReminderType.Notification, subject, null, message, opReminderSetting, position.Process, null, null, null, null);
        }

        /// <summary>
        /// Sends a reminder only when the updated date has been cleared and the position is already
        /// stored. The recipient is the user recorded in DeliveryDateUpdatedBy.
        /// </summary>
        private void DeliveryDateUpdateAcceptedReminder(Position position)
        {
            if (position.DeliveryDateUpdated == null && position.IsStored)
            {
                StorableDictionary<PersonUser> users = new StorableDictionary<PersonUser>();
                string message = "";
                // A failed user lookup leaves a null entry, and the check below then suppresses
                // the reminder entirely.
                users.Add(_dataCollection.PersonUser[position.DeliveryDateUpdatedBy]);
                string subject = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDeliveryDateSupplyPositionChangedAnswerSubject");
                if (position.DeliveryDate != null)
                {
                    message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDeliveryDateSupplyPositionChangedAnswerDetails"),
                                                   position.Process.Identifier,
                                                   string.Format("{0} {1}", position.Pos, position.Name),
                                                   position.DeliveryDate.Value.Date.ToString("dd.MM.yyyy"));
                }
                else
                {
                    // Uses the same template as the branch above, with an empty string in place of
                    // the date when no delivery date exists.
                    message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDeliveryDateSupplyPositionChangedAnswerDetails"),
                                                   position.Process.Identifier,
                                                   string.Format("{0} {1}", position.Pos, position.Name),
                                                   "");
                }
                if (!users.Any(p => p == null))
                {
                    // Drops the position's creator from the recipients before the reminder is
                    // stored.
                    users.Remove(users[position.CreatedByHashcode]);

                    ReminderController.CreateAndStoreReminder(_dataCollection, ReminderType.Notification, subject, DateTime.Now, message, users, null, position.Process);
                }
            }
        }

        /// <summary>
        /// Notifies the creator of the current process when a suggested installation date differs
        /// from the planned one. Only the date parts are compared, so a change in time alone sends
        /// nothing.
        /// </summary>
        private void PlannedInstallationDateSuggestionNotification(List<Position> positions)
        {
            List<Position> positionsChanged = positions.Where(p => p.PlannedInstallationDate.Value.Date != p.SuggestedPlannedInstallationDate.Value.Date).ToList();
            string message = "";
            string subject = "";
            if(positionsChanged.Count() > 0)
            {
                StorableDictionary<PersonUser> users = new StorableDictionary<PersonUser>();
                users.Add(_dataCollection.PersonUser[CurrentProcess.CreatedByHashcode]);

                subject = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderSuggestedInstallationDateChangedSubject");
                StringBuilder stringBuilder = new StringBuilder();
                foreach(Position pos in positionsChanged){
                    // Adds one line per changed position with name, planned date and suggested
                    // date. The dates here use default DateTime formatting rather than the
                    // dd.MM.yyyy used in the delivery reminders.
                    stringBuilder.AppendLine(string.Format("{0} : {1} → {2}", pos.Name, pos.PlannedInstallationDate.Value.Date, pos.SuggestedPlannedInstallationDate.Value.Date));
                }
                message = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderSuggestedInstallationDateChangedDetails"), CurrentProcess.Identifier, stringBuilder.ToString());

                // A reminder is created only if the creator was found and the subject translation
                // is not empty.
                if (!users.Any(p => p == null) && !string.IsNullOrEmpty(subject))
                {
                    ReminderController.CreateAndStoreReminder(_dataCollection, ReminderType.Notification, subject, DateTime.Now, message, users, null, CurrentProcess);
                }
            }
        }

        #endregion
    }
}
