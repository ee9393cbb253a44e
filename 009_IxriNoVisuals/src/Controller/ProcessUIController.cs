/*
 * Static helpers that sit between the WPF windows and the data-layer controllers for processes.
 * They hold no state of their own and pass the owner window into every dialog they open. They push
 * changed working days from a process down to its sub-groups and positions, work out invoice and
 * reminder dates, attach article conditions, copy processes, and convert a process into another
 * variation. ConvertProcess is the hub: it runs its checks, builds a target through
 * ProcessController, hands it to a variation-specific handler, reserves an identifier, stores
 * source and target together, and removes the target again if the handler declines or an exception
 * occurs. CancelProcess and the lack-of-quantity builders call ConvertProcess to produce their
 * counter documents, then adjust payments, book entries and the in-memory process list of the
 * DataCollection.
 */
using AvalonDock;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using nGantt;
using CyraRex.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _WorkingDay = IxriNo.DataWarehouse.Models.Storable.WorkingDay;
using WorkingDayController = IxriNo.DataWarehouse.Controller.WorkingDayController; 
using System.Text.RegularExpressions;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Every member is static, and the class keeps no fields. The DataCollection passed in, or
    /// DataCollection.CurrentInstance in a few places, carries all shared state.
    /// </summary>
    public class ProcessUIController
    {
        /// <summary>
        /// Asks whether changed process working days should be pushed into the given sub-groups,
        /// then applies the answer. It returns true whenever the dialog was shown, whether the user
        /// answered OK or No. It returns false when there is nothing to do: no new days, no
        /// sub-groups, or WorkingDaysHaveChanged reports no change. On OK, only sub-groups still
        /// holding the old process days are replaced, unless the checkbox asks to overwrite all of
        /// them.
        /// </summary>
        public static bool ChangePositionSubGroupWorkingDays(Window owner, DataCollection dataCollection, Process process, List<PositionSubGroup> subGroups, List<_WorkingDay> oldWorkingDays, List<_WorkingDay> newWorkingDays)
        {
            bool refresh = false;
            // The dialog is shown only if all of these hold: the new list is non-empty, at least
            // one sub-group is passed, and the controller reports a real change. An empty new list
            // never triggers the question.
            if (newWorkingDays != null && newWorkingDays != null && newWorkingDays.Count > 0 &&
                subGroups != null && subGroups.Count > 0 &&
                WorkingDayController.WorkingDaysHaveChanged(oldWorkingDays, newWorkingDays))
            {
                // The popup texts come from translation keys. The checkbox keeps its default state
                // here, while the position variant below pre-ticks it.
                var ewh = new PopupErrorWarningHandler(dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureWorkingDaysForSubGroups"), dataCollection.Configuration.TranslationCollection.GetTranslation("TitleCaptureWorkingDaysForSubGroups"));
                ewh.Owner = owner;
                ewh.ButtonCancel.Visibility = Visibility.Visible;
                ewh.CheckBox.Visibility = Visibility.Visible;
                ewh.CheckBox.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("CheckboxChangeWorkingDaysForChangedSubGroups");
                ewh.ButtonCancel.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNo");
                ewh.ButtonOk.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK");
                ewh.ShowDialog();
                if (ewh.OK)
                {
                    // IsChecked is a nullable bool, so an indeterminate checkbox counts as
                    // unchecked.
                    bool overwriteAll = ewh.CheckBox.IsChecked.GetValueOrDefault(false);
                    for (int i = 0; i < subGroups.Count; i++)
                    {
                        var subGroup = subGroups[i];
                        // A sub-group whose days equal the old process days is treated as
                        // following the process and gets the new days. A sub-group with its own
                        // differing days keeps them unless overwriteAll is set.
                        if (subGroup.WorkingDays.WorkingDaysListIdentical(oldWorkingDays) || overwriteAll)
                        {
                            // Days that carry a PositionSubGroupHashcode are moved into
                            // RemovedWorkingDays before the list is cleared. Days without that
                            // hashcode are discarded by the Clear alone.
                            subGroup.RemovedWorkingDays.AddRange(subGroup.WorkingDays.Where(wd => { return !string.IsNullOrEmpty(wd.PositionSubGroupHashcode); }));
                            subGroup.WorkingDays.Clear();
                            // Each sub-group receives the result of CloneWorkingDays, not the
                            // caller's newWorkingDays instances.
                            subGroup.WorkingDays.AddRange(WorkingDayController.CloneWorkingDays(newWorkingDays));
                        }
                        // Stored sub-groups are flagged as changed even when their days were kept,
                        // so every stored sub-group passed in gets marked.
                        if (subGroup.IsStored)
                        {
                            subGroup.HasChanged = true;
                        }
                    }
                }
                // Set after the dialog whatever the answer, so the caller refreshes even when the
                // user chose No.
                refresh = true;
            }
            return refresh;
        }

        /// <summary>
        /// The position counterpart of the sub-group method. On OK, it may ask about resetting
        /// day-factor overrides and then delegates to the eight-argument overload, which does the
        /// actual replacement. On No, positions that do not already use their own days are
        /// detached: they keep a copy of their current days and switch to UseOwnWorkingDays, so
        /// later process changes no longer reach them. It returns true whenever the dialog was
        /// shown.
        /// </summary>
        public static bool ChangePositionWorkingDays(Window owner, DataCollection dataCollection, Process process, IEnumerable<Position> positions, List<_WorkingDay> oldWorkingDays, List<_WorkingDay> newWorkingDays)
        {
            bool refresh = false;
            if (newWorkingDays != null && newWorkingDays != null && newWorkingDays.Count > 0 && positions != null && positions.Count() > 0 && WorkingDayController.WorkingDaysHaveChanged(oldWorkingDays, newWorkingDays))
            {
                PopupErrorWarningHandler ewh = new PopupErrorWarningHandler(dataCollection.Configuration,
                    dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureWorkingDaysForPositions"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("TitleCaptureWorkingDaysForPositions"));
                ewh.Owner = owner;
                // The checkbox starts ticked, so if the user just presses OK, every position is
                // overwritten regardless of its current days.
                ewh.CheckBox.IsChecked = true;
                ewh.ButtonCancel.Visibility = Visibility.Visible;
                ewh.CheckBox.Visibility = Visibility.Visible;
                ewh.CheckBox.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("CheckboxChangeWorkingDaysForChangedPositions");
                ewh.ButtonCancel.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNo");
                ewh.ButtonOk.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK");
                ewh.ShowDialog();

                if (ewh.OK)
                {
                    bool resetOverride = false;
                    // Only users holding the RESET_DAY_FACTORS right in the Process container get
                    // the reset question. For everyone else resetOverride stays false, and
                    // day-factor overrides are left alone.
                    if (UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, IxriNo.DataWarehouse.Models.UserRightContainer.Process, "RESET_DAY_FACTORS"))
                    {
                        resetOverride = PopupControls.ResetFactorOverride(owner, dataCollection);
                    }
                    // The checkbox state becomes overwritePositionsWithChangedWorkingDays of the
                    // overload below.
                    ChangePositionWorkingDays(owner, dataCollection, process, positions, oldWorkingDays, newWorkingDays, ewh.CheckBox.IsChecked.GetValueOrDefault(false), resetOverride);
                }
                else
                {
                    // Positions already on UseOwnWorkingDays are skipped. They keep their days
                    // untouched on No.
                    foreach (Position position in positions.Where(p => { return p.WorkingDaysUsageVariation != WorkingDaysUsageVariation.UseOwnWorkingDays; }))
                    {
                        // CloneWorkingDays is called with WorkingDayDeleteType.Any on the
                        // position's current days, and the clone list replaces the position's
                        // list.
                        position.WorkingDays = WorkingDayController.CloneWorkingDays(position.WorkingDays, WorkingDayDeleteType.Any);
                        // Every cloned day is pointed at this position and at the position's
                        // process, so the copies belong to the now independent position.
                        position.WorkingDays.ForEach(wd => { wd.Position = position; wd.Process = position.Process; });
                        position.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;
                    }
                }
                refresh = true;
            }
            return refresh;
        }

        /// <summary>
        /// Replaces the working days of the qualifying positions with newProcessWorkingDays and
        /// recalculates their day factors. A position qualifies in three cases: its days equal the
        /// old process days, the overwrite flag is set, or it uses its own days but holds none
        /// without being marked intentionally empty. Invoiced positions are skipped unless
        /// WorkingDayReductionEarlyAcceptedArticles is on. Crew and Transport positions that
        /// deviate from the old days or already have articles are left as they are and trigger a
        /// notice afterwards. Every stored position is flagged as changed.
        /// </summary>
        public static void ChangePositionWorkingDays(Window owner, DataCollection dataCollection, Process process, IEnumerable<Position> positions, List<_WorkingDay> oldProcessWorkingDays, List<_WorkingDay> newProcessWorkingDays, bool overwritePositionsWithChangedWorkingDays, bool resetFactorOverride)
        {
            // hasCrewPositions is set for both Crew and Transport positions that were left
            // unchanged; it controls the popup. The other two flags split that set by type and
            // decide which reminder gets stored.
            bool hasCrewPositions = false;
            bool hasCrewPositionsBackend = false;
            bool hasTransportPositions = false;
            // Declared once, outside the loop, and passed by ref to GetDayFactorType. Whatever
            // value that call leaves in it becomes the position's DayFactorOverrideValue.
            decimal frontendTotal = 0;

            // The invoiced state of all positions is fetched once, keyed by position hashcode. A
            // hashcode missing from the dictionary reads as false, meaning not invoiced.
            Dictionary<string, bool> articleDeliveryStatus = ArticleDeliveryController.PositionIsInvoiced(dataCollection, process, positions.Select(p => p.Hashcode).ToList());

            foreach (Position position in positions)
            {
                // Example: old process days run 1–3 June and the new ones 2–4 June. A position
                // holding exactly the 1–3 June days qualifies. A position with its own 5 June day
                // qualifies only when the overwrite flag is set. A position on UseOwnWorkingDays
                // with an empty list that is not intentionally empty qualifies either way.
                if (position.WorkingDays.WorkingDaysListIdentical(oldProcessWorkingDays) || overwritePositionsWithChangedWorkingDays ||
                    (!position.WorkingDaysIntentionallyEmpty && position.WorkingDays.Count == 0 && position.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays))
                {
                    // A position counted as invoiced in the lookup above is only changed when the
                    // IxriNoSettings allow reducing working days for early accepted articles.
                    if (!articleDeliveryStatus.GetValueOrDefault(position.Hashcode, false) || dataCollection.IxriNoSettings.WorkingDayReductionEarlyAcceptedArticles)
                    {
                        bool isChangedCrewOrTransportPosition = false;
                        if (position.ArticleSummary != null)
                        {
                            if (position.ArticleSummary.ArticleType == ArticleType.Crew || position.ArticleSummary.ArticleType == ArticleType.Transport)
                            {
                                // && binds tighter than ||. A Crew or Transport position is
                                // protected if its days differ from the old process days, or if it
                                // has at least one article assigned. One that still matches the
                                // old days and has no articles falls through and gets the new days
                                // below.
                                if (!position.WorkingDays.WorkingDaysListIdentical(oldProcessWorkingDays) || position.Articles != null && position.Articles.Count > 0)
                                {
                                    hasCrewPositions = true;
                                    isChangedCrewOrTransportPosition = true;
                                    // The repeated ArticleSummary check only sorts the protected
                                    // position into the crew or transport flag. It was already
                                    // established as non-null above.
                                    var p = position;
                                    if (p.ArticleSummary != null)
                                    {
                                        if (p.ArticleSummary.ArticleType == ArticleType.Crew)
                                        {
                                            hasCrewPositionsBackend = true;
                                        }
                                        else if (p.ArticleSummary.ArticleType == ArticleType.Transport)
                                        {
                                            hasTransportPositions = true;
                                        }
                                    }
                                }
                            }
                        }

                        // The protected Crew and Transport positions are excluded here. Selling
                        // and Consumable positions never receive new days from this method. A
                        // position without an ArticleSummary does, because the null test comes
                        // first in the || chain.
                        if (!isChangedCrewOrTransportPosition && (position.ArticleSummary == null || position.ArticleSummary.ArticleType != ArticleType.Selling && position.ArticleSummary.ArticleType != ArticleType.Consumable))
                        {
                            // Days that carry a PositionHashcode are kept in RemovedWorkingDays
                            // before the list is cleared. Days without one are discarded.
                            position.RemovedWorkingDays.AddRange(position.WorkingDays.Where(wd => { return !string.IsNullOrEmpty(wd.PositionHashcode); }));
                            position.WorkingDays.Clear();
                            position.WorkingDays.AddRange(WorkingDayController.CloneWorkingDays(newProcessWorkingDays));
                            // Only when the user agreed to reset overrides are the day-factor type
                            // and the override value recomputed. The value comes from
                            // frontendTotal, filled by reference.
                            if (resetFactorOverride)
                            {
                                position.DayFactorType = PositionDayFactorType.GetDayFactorType(position, ref frontendTotal);
                                position.DayFactorOverrideValue = frontendTotal;
                                if (position.IsCrewPosition)
                                {
                                    // Crew positions also get a purchasing-price factor. It is
                                    // calculated with no rental scale (null), unlike the selling
                                    // DayFactor below.
                                    position.PurchasingPriceDayFactor = RentalScale.CalculateFactor(null, position.WorkingDays);
                                }
                            }
                            // The selling DayFactor is recalculated from the position's own rental
                            // scale and the new days, whether or not overrides were reset.
                            position.DayFactor = RentalScale.CalculateFactor(position.RentalScale, position.WorkingDays);
                        }
                    }
                }

                // Runs for every position in the loop, including skipped ones, so all stored
                // positions are written again.
                if (position.IsStored) { position.HasChanged = true; }
            }

            // A single popup covers all protected Crew and Transport positions. The reminder
            // notifications that follow go through DataCollection.CurrentInstance rather than the
            // dataCollection parameter.
            if (hasCrewPositions)
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationContentProcessRuntimeChangedPositionRuntimeNot"), false);
                if (hasCrewPositionsBackend)
                {
                    // Expects SettingsReminderSettings to contain a setting named
                    // CREW_POSITION_CREATED_UPDATED, because SettingName is read directly from the
                    // FirstOrDefault result.
                    ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationTitleProcessRuntimeChangedPositionRuntimeNot"), null,
                        DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationContentProcessRuntimeChangedPositionRuntimeNot"),
                        DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => { return srs.SettingName.Value == "CREW_POSITION_CREATED_UPDATED"; }).SettingName,
                        process, null, null, null, null);
                }
                // Stored as a separate reminder with the TRANSPORT_POSITION_CREATED_UPDATED
                // setting, which is expected to exist in the same way. If both types were
                // protected, both reminders are stored.
                if(hasTransportPositions)
                {
                    ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationTitleProcessRuntimeChangedPositionRuntimeNot"), null,
DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NotificationContentProcessRuntimeChangedPositionRuntimeNot"),
DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => { return srs.SettingName.Value == "TRANSPORT_POSITION_CREATED_UPDATED"; }).SettingName,
process, null, null, null, null);
                }
            }
        }

        /// <summary>
        /// Derives the expected invoice date from the working days according to the
        /// ExpectedInvoiceDate setting. FirstWorkingDay uses the start time and LastWorkingDay the
        /// end time, each cut to midnight. Example: last working day ends 14 March 18:00, which
        /// gives 14 March 00:00. Undefined, or any other setting value, returns
        /// currentExpectedInvoiceDate unchanged.
        /// </summary>
        public static DateTime? CalculateExpectedInvoiceDate(DataCollection dataCollection, DateTime? currentExpectedInvoiceDate, List<_WorkingDay> workingDays)
        {
            DateTime? expectedInvoiceDate = currentExpectedInvoiceDate;
            if (dataCollection.IxriNoSettings.ExpectedInvoiceDate != ExpectedInvoiceDate.Undefined)
            {
                if (dataCollection.IxriNoSettings.ExpectedInvoiceDate == ExpectedInvoiceDate.FirstWorkingDay)
                {
                    expectedInvoiceDate = WorkingDayController.GetStartTime(workingDays).Date;
                }
                else if (dataCollection.IxriNoSettings.ExpectedInvoiceDate == ExpectedInvoiceDate.LastWorkingDay)
                {
                    expectedInvoiceDate = WorkingDayController.GetEndTime(workingDays).Date;
                }
            }
            return expectedInvoiceDate;
        }

        /// <summary>
        /// Returns a reminder date for three cases, or null otherwise. An Offer with a date and an
        /// offer validity gets date plus (validity − 1) weeks. An Invoice or ReLi with a date and a
        /// payment gets the invoice due date from Process.CalculateInvoiceDueDate. A Confirmation
        /// of a rental, installation or manufacturing process gets seven days before its earliest
        /// working day. The last two need a visible owner and either forceCalculation or the user's
        /// consent. Otherwise the result is null, not the previous date.
        /// </summary>
        public static DateTime? CalculateReminderDate(Window owner, DataCollection dataCollection,
                                                      ProcessType processType, ProcessVariation processVariation,
                                                      List<_WorkingDay> workingDays, DateTime? date,
                                                      DateTime? receiptDate, DateTime? invoiceDueDateOverwritten,
                                                      Payment payment, int? offerValidity,
                                                      DateTime? valutaDate, bool forceCalculation = false)
        {
            DateTime? rm = null;
            if (processVariation == ProcessVariation.Offer && date != null & offerValidity != null)
            {
                DateTime d = (DateTime)date;
                // Validity counts weeks, and the first week is the offer date itself. Example: 1
                // June with validity 3 gives 1 June + 14 days = 15 June. Validity 1 gives 1 June.
                rm = d.AddDays(((int)offerValidity - 1) * 7);
            }
            else if (processVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi) && date != null && payment != null)
            {
                // When the owner window is not visible, no dialog appears and no date is
                // calculated, even with forceCalculation. The method then returns null.
                if (owner.IsVisible == true)
                {
                    if (forceCalculation ||
                       PopupControls.ShowSaveChangesPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCapturePaymentForReminderDate"),
                                                  dataCollection.Configuration.TranslationCollection.GetTranslation("TitleCapturePaymentForReminderDate"),
                                                  dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK"),
                                                  dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel")))
                    {
                        // The due date is calculated from the payment terms together with the
                        // receipt date, an overwritten due date and the valuta date.
                        rm = Process.CalculateInvoiceDueDate(processVariation, date, receiptDate, invoiceDueDateOverwritten, payment, valutaDate);
                    }
                }
            }
            else if (processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess) && processVariation == ProcessVariation.Confirmation && workingDays != null && workingDays.Count > 0)
            {
                // Sorted by Date, so the earliest working day is used even if the list is
                // unordered.
                var fwd = workingDays.OrderBy(wd => { return wd.Date; }).FirstOrDefault();
                if (owner.IsVisible == true && fwd != null)
                {
                    if (forceCalculation ||
                        PopupControls.ShowSaveChangesPopup(owner, dataCollection,
                                                  dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureWorkingDaysForReminderDate"),
                                                  dataCollection.Configuration.TranslationCollection.GetTranslation("TitleCaptureWorkingDaysForReminderDate"),
                                                  dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK"),
                                                  dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNo")))
                    {
                        // Example: the earliest working day is 10 May at 08:00, which gives 3 May
                        // at 08:00 as the reminder date.
                        rm = fwd.Date.AddDays(-7);
                    }
                }
            }
            return rm;
        }

        /// <summary>
        /// Gives a Rental or Service article on a position a condition for this process. If a
        /// condition already bound to the process exists, its editor opens, and the existing
        /// condition is kept even when the user cancels. Otherwise a condition from
        /// preCreatedArticleConditions is used without a dialog. Failing that, a new editor opens,
        /// and cancelling it yields null. A non-null result is bound to the process, added once to
        /// the article's conditions and set on the position article. All other article types return
        /// null untouched.
        /// </summary>
        public static ArticleCondition SetArticleCondition(Window owner, DataCollection dataCollection, Process process, PositionArticle positionArticle
            , Dictionary<ArticleInstance, ArticleCondition> preCreatedArticleConditions = null)
        {
            ArticleCondition result = null;
            if (positionArticle?.Article != null && positionArticle.Article.Summary.ArticleType.In(ArticleType.Rental, ArticleType.Service))
            {
                var article = positionArticle.Article;
                // Conditions are matched by process hashcode. With a null process no match is
                // possible, so the creation path below is taken.
                result = process != null && article.ArticleConditions != null ? article.ArticleConditions.FirstOrDefault(ac => { return ac.Process?.Hashcode == process.Hashcode; }) : null;
                ArticleConditionHandler ach = null;
                if (result != null)
                {
                    ach = new ArticleConditionHandler(Di.Get<IProcessHandlerManager>(), dataCollection, positionArticle.Article, result);
                    if (ach != null)
                    {
                        // The process selector is hidden because the process is fixed by the
                        // caller. The same happens in the creation path.
                        ach.HideProcessSelection();
                        ach.Owner = owner;
                        ach.ShowDialog();
                        // If the editor is closed without saving, result stays the existing
                        // condition, and it is still re-bound below.
                        if (ach.Saved)
                        {
                            result = ach.ArticleCondition;
                        }
                    }
                }
                else if (preCreatedArticleConditions == null || !preCreatedArticleConditions.TryGetValue(article, out result))
                {
                    ach = new ArticleConditionHandler(Di.Get<IProcessHandlerManager>(), dataCollection, positionArticle.Article);
                    ach.HideProcessSelection();
                    ach.Owner = owner;
                    ach.ShowDialog();
                    if (ach.Saved)
                    {
                        result = ach.ArticleCondition;
                    }
                    else
                    {
                        // Explicitly null so that a cancelled new condition attaches nothing to
                        // the article or position.
                        result = null;
                    }
                }

                if (result != null)
                {
                    result.Process = process;
                    // AddUnique keeps the article's list from getting a second entry when an
                    // existing condition is re-bound.
                    article.ArticleConditions.AddUnique(result);
                    positionArticle.ArticleCondition = result;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares two working-day lists by shape only: same count, and after sorting each by
        /// Date, the same WorkingDayType at each index. Dates are not compared. Days of types A, B
        /// on 1–2 June and A, B on 8–9 June count as identical, while A, B against B, A do not. Two
        /// nulls are identical, one null is not, and two empty lists are identical.
        /// </summary>
        public static bool WorkingDayLayoutIsIdentical(List<_WorkingDay> days1, List<_WorkingDay> days2)
        {
            bool isIdentical = true;
            if (days1 == null && days2 == null)
            {
                isIdentical = true;
            }
            else if (days1 == null || days2 == null)
            {
                isIdentical = false;
            }
            else if (days1.Count != days2.Count)
            {
                isIdentical = false;
            }
            else
            {
                List<_WorkingDay> firstDays = days1.OrderBy(d => { return d.Date; }).ToList();
                List<_WorkingDay> secondDays = days2.OrderBy(d => { return d.Date; }).ToList();

                // Both lists have days1.Count entries here because unequal counts were handled
                // above.
                for (int i = 0; i < days1.Count; i++)
                {
                    if (firstDays[i].WorkingDayType != secondDays[i].WorkingDayType)
                    {
                        isIdentical = false;
                        break;
                    }
                }
            }
            return isIdentical;
        }

        /// <summary>
        /// Copies each process in the list as a new open process that is stored right away.
        /// Elements are cast to Process, so the list must hold only processes. A source whose
        /// customer is flagged by CheckCustomerForReminders is skipped after a warning, so the
        /// result can be shorter than the input, or empty. Each copy gets a freshly reserved
        /// number, reset quantities and status, a copy suffix on the event name, and no assigned
        /// articles or serials. It is exported, stored, historised and added to
        /// dataCollection.Processes.
        /// </summary>
        public static List<Process> CopyProcesses(Window owner, DataCollection dataCollection, IList processes)
        {
            var copiedProcesses = new List<Process>();
            if (processes != null)
            {
                for (int i = 0; i < processes.Count; i++)
                {
                    Process sourceProcess = (Process)processes[i];

                    // Skipped sources are not loaded, cloned or stored. The loop simply moves on
                    // to the next one.
                    if (ProcessController.CheckCustomerForReminders(dataCollection, sourceProcess.CustomerHashcode))
                    {
                        PopupControls.OkDialogue(owner, dataCollection.Configuration,
                            dataCollection.Configuration.TranslationCollection.GetTranslation("PopUpErrorCustomerReminderCopyWarning"),
                            dataCollection.Configuration.TranslationCollection.GetTranslation("PopUpErrorCustomerReminderCopyWarningHeadline"),
                            false);
                        continue;
                    }
                    // The source is loaded before Clone so the copy is built from its full data.
                    // Both processes are then checked for temporary articles in orders.
                    sourceProcess.Load();
                    Process targetProcess = new Process();
                    sourceProcess.Clone(ref targetProcess);
                    ProcessController.CheckTemporaryArticlesInOrders(dataCollection, sourceProcess);
                    ProcessController.CheckTemporaryArticlesInOrders(dataCollection, targetProcess);
                    // The copy is attributed to the current user as creator and last modifier, not
                    // to the source's author.
                    targetProcess.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
                    targetProcess.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

                    // Only asked when the setting is on and the source has a first working day.
                    // The dialog opens on the copy's days, and if the user cancels, the cloned
                    // days stay.
                    if (dataCollection.IxriNoSettings.AskWorkingDaysOnProcessCopy)
                    {
                        var dwFirst = sourceProcess.FirstWorkingDay;
                        if (dwFirst != null)
                        {
                            WorkingDayHandler wdh = new WorkingDayHandler(dataCollection, targetProcess.Client, targetProcess.Person, targetProcess.WorkingDays, true);
                            wdh.Owner = owner;
                            wdh.ShowDialog();
                            if (wdh.Saved)
                            {
                                // If the edited days keep the same shape, sub-group and position
                                // days are kept but moved by the start-time difference. Example:
                                // the original starts 1 June 08:00 and the new one 8 June 08:00,
                                // so the shift is +7 days. A position day of 2 June 10:00–18:00
                                // becomes 9 June 10:00–18:00.
                                if (WorkingDayLayoutIsIdentical(targetProcess.WorkingDays, wdh.WorkingDays))
                                {
                                    TimeSpan TimeStartDifference = WorkingDayController.GetStartTime(wdh.WorkingDays) - WorkingDayController.GetStartTime(targetProcess.WorkingDays);
                                    // The process takes the handler's day objects in a new list.
                                    // Only the sub-group and position days are shifted by the
                                    // loops below.
                                    targetProcess.WorkingDays = wdh.WorkingDays.ToList();

                                    foreach (PositionSubGroup subGroup in targetProcess.PositionSubGroups)
                                    {
                                        foreach (_WorkingDay workingDay in subGroup.WorkingDays)
                                        {
                                            workingDay.Date += TimeStartDifference;
                                            workingDay.EndDate += TimeStartDifference;
                                        }
                                    }
                                    foreach (Position position in targetProcess.Positions)
                                    {
                                        foreach (_WorkingDay workingDay in position.WorkingDays)
                                        {
                                            workingDay.Date += TimeStartDifference;
                                            workingDay.EndDate += TimeStartDifference;
                                        }
                                    }
                                }
                                else
                                {
                                    // If the shape changed, no shift can be matched. Process,
                                    // sub-groups and positions each get their own list, but ToList
                                    // copies references, so all of them hold the same day objects.
                                    targetProcess.WorkingDays = wdh.WorkingDays.ToList();

                                    foreach (PositionSubGroup subGroup in targetProcess.PositionSubGroups)
                                    {
                                        subGroup.WorkingDays = wdh.WorkingDays.ToList();
                                    }
                                    foreach (Position position in targetProcess.Positions)
                                    {
                                        position.WorkingDays = wdh.WorkingDays.ToList();
                                    }
                                }
                            }
                        }
                    }

                    // The number range is chosen by client, process type and variation of the
                    // copy. When the source type's Value is LETTER, the letter number assignment
                    // of the client is used instead.
                    GenericNumber gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, targetProcess.Client, targetProcess.ProcessType, targetProcess.ProcessVariation);
                    if (sourceProcess.ProcessType.Value == "LETTER")
                    {
                        gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, GenericNumberTargetType.Letter, targetProcess.Client);
                    }

                    // Generic properties reported while the number is reserved are written onto
                    // the copy. The handler is attached only around ReserveNumber and removed
                    // right after. Otherwise later reservations from the same GenericNumber would
                    // keep writing into this process.
                    GenericNumber.PropertyUsedDelegate opud = delegate (string name, string value)
                    {
                        targetProcess.SetGenericProperty(name, value);
                    };

                    gn.OnGenericPropertyUsed += opud;
                    // The reserved number becomes the revision base name. The displayed Identifier
                    // is then built from it through the revision replacement list.
                    targetProcess.RevisionBaseName = gn.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(targetProcess));
                    gn.OnGenericPropertyUsed -= opud;
                    targetProcess.Identifier = ProcessController.GetTextReplacementListForRevision(targetProcess).Replace(targetProcess.RevisionBaseName);

                    // Reserved quantities survive only when the source is an Offer and the copy a
                    // Confirmation. Every other pair starts with zero reserved.
                    if (sourceProcess.ProcessVariation != ProcessVariation.Offer || targetProcess.ProcessVariation != ProcessVariation.Confirmation)
                    {
                        targetProcess.Positions.ForEach(p => { p.ReservedQuantity = 0; });
                    }
                    // A copy always starts open. Its probability is 0, or 100 for confirmations.
                    targetProcess.ProcessStatus = ProcessStatus.Open;
                    targetProcess.Probability = 0;
                    if (targetProcess.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        targetProcess.Probability = 100;
                    }

                    targetProcess.Positions.ForEach(p => { p.DisposedQuantity = 0.0M; });

                    // Renaming, a new document directory and copied alternate shipping addresses
                    // apply only to Offer, Confirmation, Inquiry and Order copies.
                    if (targetProcess.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation, ProcessVariation.Inquiry, ProcessVariation.Order))
                    {
                        try
                        {
                            string copyText = dataCollection.Configuration.TranslationCollection.GetTranslation("Copy");

                            // Matches a trailing suffix made of the escaped translated copy word
                            // in parentheses, optionally followed by a space and a number,
                            // anchored at the end of the name. With a translation of Copy, "Gala
                            // (Copy)" and "Gala (Copy 4)" match, while "Gala (Copy) 2" does not.
                            Regex regex = new Regex($@"\({Regex.Escape(copyText)}(?: (\d+))?\)$");

                            string oldName = targetProcess.EventName;
                            string newName = regex.Replace(oldName, m =>
                            {
                                int copyNumber;
                                // A suffix without a number fails TryParse and becomes 2. A
                                // numbered one is incremented. So "Gala (Copy)" becomes "Gala
                                // (Copy 2)", and "Gala (Copy 2)" becomes "Gala (Copy 3)".
                                return $"({copyText} {(int.TryParse(m.Groups[1].Value, out copyNumber) ? copyNumber + 1 : 2)})";
                            });

                            targetProcess.EventName = newName == oldName
                                ? $"{oldName} ({copyText})"   // no copies yet → append
                                : newName;                    // copies exist → increment
                        }
                        catch
                        {
                            // Any exception falls back to a plain append. A null EventName, for
                            // which Regex.Replace throws ArgumentNullException, ends up as just
                            // the suffix, because concatenating with null yields the right-hand
                            // text.
                            targetProcess.EventName += " (" + dataCollection.Configuration.TranslationCollection.GetTranslation("Copy") + ")";
                        }

                        string folderName = Process.GetFolderNameForProcess(dataCollection, targetProcess);
                        string startPath = Process.GetRootFolderForType(dataCollection, targetProcess);
                        // The copy gets its own document directory, derived from its folder name
                        // under the root folder for its type.
                        targetProcess.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(dataCollection, folderName, startPath, string.Empty);
                        ProcessController.CopyAlternateShippingAddresses(dataCollection, sourceProcess, targetProcess);
                    }

                    // Every copied position starts with no assigned article instances and no
                    // serials, whatever the source had.
                    foreach (Position position in targetProcess.Positions)
                    {
                        position.Articles.Clear();
                        position.Serials.Clear();
                    }

                    // Export failures only show a popup. The copy is still stored afterwards.
                    ExportProcessToTarget(owner, dataCollection, targetProcess);

                    // The source is stored again with HasChanged set. The copy is then flagged as
                    // loaded, not stored and unchanged right before its own HandleStorable call.
                    sourceProcess.HasChanged = true;
                    StoringProcessor.HandleStorable(sourceProcess);
                    targetProcess.IsLoaded = true;
                    targetProcess.IsStored = false;
                    targetProcess.HasChanged = false;
                    StoringProcessor.HandleStorable(targetProcess);
                    // Time-tracking presets are generated only after the copy has been handed to
                    // storage.
                    TimeTrackingController.GenerateAutomaticTimeTrackingPresets(dataCollection, targetProcess);

                    // The source is historised as EDITED and the copy as CREATED.
                    HistoryHandlerController.AddHistory(dataCollection, ProcessController.CreateHistoryForProcess(dataCollection, sourceProcess,
                        HistoryAction.GetAction(dataCollection.Configuration, "EDITED")));
                    HistoryHandlerController.AddHistory(dataCollection, ProcessController.CreateHistoryForProcess(dataCollection, targetProcess,
                        HistoryAction.GetAction(dataCollection.Configuration, "CREATED")));
                    // The copy enters the in-memory process list as well as the returned list.
                    dataCollection.Processes.Add(targetProcess);
                    copiedProcesses.Add(targetProcess);
                }
            }
            return copiedProcesses;
        }

        /// <summary>
        /// Wraps the flag arguments into ConvertProcessOptions. OpenAfterConversion is forced to
        /// false in silent mode, whatever openAfterConversion says.
        /// </summary>
        public static bool ConvertProcess(Window owner, DataCollection dataCollection, Process source, ProcessVariation targetVariation, out Process targetProcess, bool fullConversion = false, bool silentMode = false, bool openAfterConversion = true, Warehouse filterWarehouse = null, bool useDetailedConversion = true, bool useReceivingSession = false)
        {
            targetProcess = null;
            var options = new ConvertProcessOptions()
            {
                UseDetailedConversion = useDetailedConversion,
                OpenAfterConversion = !silentMode && openAfterConversion,
                FilterWarehouse = filterWarehouse,
                FullConversion = fullConversion,
                SilentConversion = silentMode,
                UseReceivingSession = useReceivingSession,
            };
            return ConvertProcess(owner, dataCollection, source, targetVariation, out targetProcess, options);
        }

        /// <summary>
        /// Converts source into a process of targetVariation. Each blocking check returns false
        /// before any target exists. Then a target base is created and added to
        /// dataCollection.Processes, and OpenSpecialConversionHandler decides whether to store it.
        /// On acceptance an identifier is reserved, and source, target and handler-collected
        /// storables are stored together. On refusal, or on an exception before history is written,
        /// the target is deleted and removed again. The return value is true only when the target
        /// was stored; target may still be set when false is returned.
        /// </summary>
        public static bool ConvertProcess(Window owner, DataCollection dataCollection, Process source, ProcessVariation targetVariation, out Process target, ConvertProcessOptions options)
        {
            target = null;
            // Starts true and is set to false once the target is stored and historised. The outer
            // catch rolls back only while it is still true, so an exception in the intercompany,
            // export or opening steps keeps a stored target.
            bool resultOk = true;
            // Handlers append extra objects to this list. They are stored in the same
            // HandleStorable call as source and target.
            var storablesToStore = new List<IStorableBase>();
            try
            { 
                // A null options object always fails. A null source fails unless options allow it.
                if (options == null || (source == null && options.AllowNullSourceProcess == false))
                {
                    return false;
                }

                // If the source is open in an editor, the user must agree to close it, except for
                // Letter targets. Declining, or an editor window that is still open after Close,
                // ends the conversion with false.
                if (options.IgnoreOpenProcessHandler == false)
                {
                    IStorableHandler<Process> openProcessHandler = Di.Get<IProcessHandlerManager>().GetOpenProcessHandler(source);
                    if (openProcessHandler != null && targetVariation != ProcessVariation.Letter)
                    {
                        if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration,
                                dataCollection.GetTranslation("QuestionCloseAlreadyOpenedProcessHandler"),
                                dataCollection.GetTranslation("QuestionCloseAlreadyOpenedProcessHandlerHeadline")) == MessageBoxResult.OK)
                        {
                            openProcessHandler.Close();
                            if (openProcessHandler is Window openWindow && !openWindow.IsClosed())
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // The ToSalesOffer mode uses the source as it is. Every other mode loads it fully
                // and augments it before conversion.
                if (source != null && options.IncomingInquiryConversionMode != IncomingInquiryConversionMode.ToSalesOffer)
                {
                    source.Load();
                    source.AugmentAll(dataCollection);
                }

                // Acts as the proceed flag: every blocking check below clears it, and the
                // conversion stops at the single test after the checks.
                bool showConversionWarning = true;
                if (source != null && !string.IsNullOrEmpty(source.RootProcessHashcode))
                {
                    // The filter is run on the source's root hashcode before the sibling count
                    // below, which reads dataCollection.Processes. The filter's out result is
                    // discarded.
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string>() { source.RootProcessHashcode }, null, null, null, out _, null);
                }

                // Blocks turning an Offer into a second Confirmation: if any process with the same
                // root is already a Confirmation, an info dialog appears and the conversion stops.
                if ((((source != null) & showConversionWarning) && source.ProcessVariation == ProcessVariation.Offer) &&
                    source.RootProcessHashcode != null && targetVariation == ProcessVariation.Confirmation &&
                    dataCollection.Processes.Count(pr => { return (pr.RootProcessHashcode == source.RootProcessHashcode) && (pr.ProcessVariation == ProcessVariation.Confirmation); }) > 0)
                {
                    PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                        dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageAlreadyConvertedToConfirmation"),
                        dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageAlreadyConvertedToConfirmationHeadline"));
                    showConversionWarning = false;
                }

                // Users with the EARLY_RENTAL_DELIVERY_SHEET right skip the date check below.
                bool skipDateCheck = UserRightsController.ProoveUserRight(dataCollection.Configuration,
                    dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EARLY_RENTAL_DELIVERY_SHEET");

                if (source != null && showConversionWarning && !skipDateCheck)
                {
                    if (source.ProcessType == ProcessType.RentalProcess || source.ProcessType == ProcessType.InstallationProcess || source.ProcessType == ProcessType.ManufacturingProcess)
                    {
                        if (source.ProcessVariation == ProcessVariation.Confirmation)
                        {
                            if (targetVariation == ProcessVariation.DeliveryNote || targetVariation == ProcessVariation.ReLi)
                            {
                                // Subtracting TimeOfDay gives midnight of the first working day.
                                // Delivery is blocked when there is no first day or that midnight
                                // is still ahead. Example: at 3 June 15:00, a first day of 4 June
                                // 08:00 blocks, while 3 June 20:00 is allowed because 3 June 00:00
                                // has passed.
                                if ((source.FirstWorkingDay == null || (source.FirstWorkingDay.Value - source.FirstWorkingDay.Value.TimeOfDay > DateTime.Now)))
                                {
                                    PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                                        dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDeliveryNoteRollDay"),
                                        dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDeliveryNoteRollDayHeadline"));
                                    showConversionWarning = false;
                                }
                            }
                        }
                    }
                }

                // Short-circuit: the utilization question is only asked when no earlier check has
                // blocked.
                showConversionWarning = showConversionWarning && CheckUtilizations(owner, dataCollection, source, targetVariation);

                // With devices allowed to be unassigned on delivery notes, and release groups not
                // allowed by the options, an Invoice target whose source has any position in a
                // release group is blocked. The exception is a cancelled Invoice sharing the
                // source's root. Process variations other than Invoice pass this check.
                if (dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && options.AllowReleaseGroups == false && targetVariation == ProcessVariation.Invoice)
                {
                    if (source.Positions.Where(p=> p.ArticleSummary != null).Any(p => p.ArticleSummary.ReleaseGroup != null))
                    {
                        if (!string.IsNullOrEmpty(source.RootProcessHashcode))
                        {
                            // Same-root processes are appended with the root hashcode escaped for
                            // the SQL where-clause before the in-memory search.
                            dataCollection.AppendProcesses(theWhere: $" `RootProcessHashcode`='{EscapeSqlValue(source.RootProcessHashcode)}'");
                        }
                        if (!dataCollection.Processes.Any(p => p.RootProcessHashcode == source.RootProcessHashcode && p.ProcessVariation == ProcessVariation.Invoice && p.IsCancelled))
                        {
                            string infoMsg = dataCollection.GetTranslation("InfoReleaseGroupInvoiceSkipped");
                            infoMsg = string.Format(infoMsg, source.Identifier);
                            PopupControls.InformationDialogue(owner, dataCollection.Configuration, infoMsg);
                            showConversionWarning = false;
                        }
                    }
                }

                // Every blocked path leaves here. This happens before the splash screen and before
                // any target is created, so there is nothing to roll back.
                if (!showConversionWarning)
                {
                    return false;
                }
                bool archiveSourceProcess = false;

                // Whether to archive the source is decided now, in FromOffer mode only, but acted
                // on only after the target has been stored.
                if (options.IncomingInquiryConversionMode == IncomingInquiryConversionMode.FromOffer)
                {
                    archiveSourceProcess = ShouldArchiveSourceProcessAfterConversion(owner, dataCollection, source, targetVariation);
                }

                // Stopped again in the finally block on every exit.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                if (source != null)
                {
                    // ToPurchaseOffer mode builds the target without the source's working days.
                    // All other modes keep them.
                    var preserveWorkingDays = true;
                    if(options.IncomingInquiryConversionMode == IncomingInquiryConversionMode.ToPurchaseOffer)
                    {
                        preserveWorkingDays = false;
                    }
                    target = ProcessController.CreateTargetProcessBaseForConversion(dataCollection, source, targetVariation, preserveWorkingDays);
                    // The target joins dataCollection.Processes right away. Both rollback paths
                    // remove it again, and AddUnique below prevents a second entry.
                    dataCollection.Processes.Add(target);
                    // Temporary articles of the target's positions are synced into the global
                    // article instances: new ones are added first, and removed ones are then taken
                    // out.
                    AddArticlesForDataCollection(dataCollection, target);
                    RemoveArticlesForDataCollection(dataCollection, target);
                }

                StoringProcessor.UpdateProcessProgressPrecalculated(dataCollection, source);

                // An Offer or Confirmation turned into an Inquiry becomes the buying counterpart:
                // Rental becomes Charter and Selling becomes Purchase. The user then picks a
                // supplier. If the chooser is cancelled, the target keeps the person set when it
                // was created.
                if (source.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation) && targetVariation == ProcessVariation.Inquiry)
                {
                    if (target.ProcessType == ProcessType.RentalProcess)
                    {
                        target.ProcessType = ProcessType.CharterProcess;
                    }
                    else if (target.ProcessType == ProcessType.SellingProcess)
                    {
                        target.ProcessType = ProcessType.PurchaseProcess;
                    }

                    IPersonChooseHandler pch = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(dataCollection, PersonType.Supplier, null, null, target.ProcessType);
                    pch.ForProcessVariation = targetVariation;
                    pch.Owner = owner;
                    pch.ShowDialog();
                    if (pch.Saved)
                    {
                        Person person = PersonSynchronizeController.ComposePerson(pch.CurrentPerson, pch.AlternateContact, pch.AlternateAddress);
                        target.SetPerson(person);
                    }
                }

                // The reverse direction: an Inquiry or Order turned into an Offer switches Charter
                // back to Rental and Purchase to Selling, and asks for a customer. The else branch
                // belongs to this if only, so it also runs after the supplier choice above.
                if (source.ProcessVariation.In(ProcessVariation.Inquiry, ProcessVariation.Order) && targetVariation == ProcessVariation.Offer)
                {
                    if (target.ProcessType == ProcessType.CharterProcess)
                    {
                        target.ProcessType = ProcessType.RentalProcess;
                    }
                    else if (target.ProcessType == ProcessType.PurchaseProcess)
                    {
                        target.ProcessType = ProcessType.SellingProcess;
                    }
                    IPersonChooseHandler pch = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(dataCollection, PersonType.Customer, null, null, target.ProcessType);
                    pch.ForProcessVariation = targetVariation;
                    pch.Owner = owner;
                    pch.ShowDialog();
                    if (pch.Saved)
                    {
                        Person person = PersonSynchronizeController.ComposePerson(pch.CurrentPerson, pch.AlternateContact, pch.AlternateAddress);
                        target.SetPerson(person);
                    }
                }
                else if (target != null)
                {
                    // Alternate shipping addresses are copied only for these target variations and
                    // never on the Inquiry/Order to Offer path.
                    if (target.ProcessVariation == ProcessVariation.Offer ||
                                    target.ProcessVariation == ProcessVariation.Confirmation ||
                                    target.ProcessVariation == ProcessVariation.Inquiry ||
                                    target.ProcessVariation == ProcessVariation.Order ||
                                    target.ProcessVariation == ProcessVariation.ReceiptNote ||
                                    target.ProcessVariation == ProcessVariation.ReturnDelivery ||
                                    target.ProcessVariation == ProcessVariation.Letter)
                    {
                        ProcessController.CopyAlternateShippingAddresses(dataCollection, source, target);
                    }
                }

                // A CancelledInvoice target gets its own document directory path.
                if (target != null && target.ProcessVariation.In(ProcessVariation.CancelledInvoice))
                {
                    string folderName = Process.GetFolderNameForProcess(dataCollection, target);
                    string startPath = Process.GetRootFolderForType(dataCollection, target);
                    target.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(dataCollection, folderName, startPath, string.Empty);
                }

                // The variation-specific handler decides whether the target is stored. For receipt
                // notes it can swap source and target through ref, which is why source and target
                // below may be other objects than before. Handlers may also add objects to
                // storablesToStore.
                bool storeSpecialProcess = OpenSpecialConversionHandler(owner, dataCollection, ref source, ref target, options, targetVariation, storablesToStore);

                GenericNumber gn = null;
                if (storeSpecialProcess)
                {
                    // A preset minute offset shifts all target runtimes and suppresses the
                    // working-day question.
                    int? deltaMinutes = options.DeltaMinutesForTargetProcess;
                    if (deltaMinutes != null)
                    {
                        ProcessController.SlipProcessRuntimes(target, (int)options.DeltaMinutesForTargetProcess);
                    }
                    else
                    {
                        // Only Offer targets in FromOffer mode, with the copy setting on and a
                        // source first day, get the working-day dialog. Unlike CopyProcesses,
                        // every position receives the same list instance as the process.
                        if (target.ProcessVariation == ProcessVariation.Offer && dataCollection.IxriNoSettings.AskWorkingDaysOnProcessCopy)
                        {
                            var dwFirst = source.FirstWorkingDay;
                            if (dwFirst != null && options.IncomingInquiryConversionMode == IncomingInquiryConversionMode.FromOffer)
                            {
                                WorkingDayHandler wdh = new WorkingDayHandler(dataCollection, target.Client, target.Person, target.WorkingDays, true);
                                wdh.Owner = owner;
                                wdh.ShowDialog();

                                if (wdh.Saved)
                                {
                                    target.WorkingDays = wdh.WorkingDays;
                                    foreach (Position position in target.Positions)
                                    {
                                        position.WorkingDays = wdh.WorkingDays;
                                    }
                                }
                            }
                        }
                    }

                    // The number range is picked after the type switches above, so a Rental source
                    // converted to an Inquiry draws from the Charter range.
                    gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, target.Client, target.ProcessType, target.ProcessVariation);

                    // Target is an out parameter, and C# does not allow an out parameter inside an
                    // anonymous method, so the delegate captures this local instead.
                    Process processToSet = target;
                    GenericNumber.PropertyUsedDelegate opud = delegate (string name, string value)
                    {
                        processToSet.SetGenericProperty(name, value);
                    };
                    gn.OnGenericPropertyUsed += opud;

                    string identifier = gn.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(target));

                    gn.OnGenericPropertyUsed -= opud;

                    // An empty reserved number shows an error and sets the store flag to false.
                    // The rollback branch further down pairs with the outer if, so it does not
                    // run, and the method returns false.
                    if (string.IsNullOrEmpty(identifier))
                    {
                        storeSpecialProcess = false;
                        string SubtitleNo = dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorCreatingIdentifier");
                        PopupControls.ShowValidationErrorPopup(owner, dataCollection, SubtitleNo, false);
                    }
                    else
                    {
                        target.Identifier = ProcessController.GetTextReplacementListForRevision(target).Replace(identifier);
                        target.HasChanged = true;
                        // Outside FromOffer mode, the target's partner revision base name comes
                        // from the source. An overwritten value is used once and then cleared on
                        // the source. RevisionBaseName becomes the new number. In FromOffer mode,
                        // both stay as the target base was created.
                        if (options.IncomingInquiryConversionMode != IncomingInquiryConversionMode.FromOffer)
                        {
                            if (source.BelvidorPartnerRevisionBaseNameOverwritten != null)
                            {
                                target.BelvidorPartnerRevisionBaseName = source.BelvidorPartnerRevisionBaseNameOverwritten;
                                source.BelvidorPartnerRevisionBaseNameOverwritten = null;
                            }
                            else
                            {
                                target.BelvidorPartnerRevisionBaseName = source.BelvidorPartnerRevisionBaseName;
                            }
                            target.RevisionBaseName = identifier;
                        }
                    }

                    if (storeSpecialProcess)
                    {
                        // AddUnique, because the target was already added to the list right after
                        // its creation.
                        dataCollection.Processes.AddUnique(target);
                        try
                        {
                            if (target.ProcessVariation == ProcessVariation.Offer ||
                                target.ProcessVariation == ProcessVariation.Confirmation ||
                                target.ProcessVariation == ProcessVariation.Inquiry ||
                                target.ProcessVariation == ProcessVariation.Order)
                            {
                                ProcessController.AssignNewDirectoryDocumentPath(dataCollection, target);
                                // IncomingInquiry sources accept all article differences without a
                                // dialog, and Inquiry-to-Offer conversions overwrite every
                                // position value. Service, Purchase and Charter targets skip the
                                // difference check altogether.
                                bool skipPopupAndAcceptAll = false;
                                if (source.ProcessVariation == ProcessVariation.IncomingInquiry)
                                {
                                    skipPopupAndAcceptAll = true;
                                }
                                bool overwriteAll = false;
                                if (source.ProcessVariation == ProcessVariation.Inquiry && target.ProcessVariation == ProcessVariation.Offer)
                                {
                                    overwriteAll = true;
                                }
                                if (target.ProcessType != ProcessType.ServiceProcess && target.ProcessType != ProcessType.PurchaseProcess && target.ProcessType != ProcessType.CharterProcess)
                                {
                                    CheckPositionArticleDifferences(owner, dataCollection, target, skipPopupAndAcceptAll, overwriteAll);
                                }

                                // A new Offer restarts as open with no disposed quantities and
                                // probability 0. A new Confirmation restarts as open with
                                // probability 100.
                                if (target.ProcessVariation == ProcessVariation.Offer)
                                {
                                    target.ProcessStatus = ProcessStatus.Open;
                                    target.Positions.ForEach(p => { p.DisposedQuantity = 0.0M; });
                                    target.Probability = 0;
                                }

                                if (target.ProcessVariation == ProcessVariation.Confirmation)
                                {
                                    target.ProcessStatus = ProcessStatus.Open;
                                    target.Probability = 100;
                                }
                            }

                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                            // && binds tighter than ||, so this means Invoice to CreditNote, or
                            // IncomingInvoice to IncomingCreditNote. On Yes, the credit note is
                            // offset against the invoice. The invoice gets a payment of the credit
                            // note's total plus a book entry. The credit note gets a counter
                            // payment of the same value, linked to that book entry by hashcode.
                            // Both paid states are then updated.
                            if (source.ProcessVariation == ProcessVariation.Invoice && target.ProcessVariation == ProcessVariation.CreditNote ||
                                source.ProcessVariation == ProcessVariation.IncomingInvoice && target.ProcessVariation == ProcessVariation.IncomingCreditNote)
                            {
                                string SubtitleNo = dataCollection.GetTranslation("QuestionCreditInvoiceOffset");
                                string SaveDialogTitle = dataCollection.GetTranslation("CreditNote");

                                if (PopupControls.YesNoDialogue(owner, dataCollection.Configuration, SubtitleNo, SaveDialogTitle, MessageBoxResult.None) == MessageBoxResult.Yes)
                                {
                                    ProcessPayment pp = ProcessController.CreateProcessPaymentForProcess(dataCollection, source, target.TotalPrecalculated, target.Identifier, null, true);
                                    pp.AutoGeneratedForBookEntry = true;
                                    BookEntry be = BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(dataCollection, pp, target);

                                    StoringProcessor.HandleStorable(pp);

                                    ProcessPayment copp = ProcessController.CreateProcessPaymentForProcess(dataCollection, target, pp.Value, source.Identifier, null, true);
                                    copp.AutoGeneratedForBookEntry = true;
                                    copp.BookEntryHashcode = be.Hashcode;
                                    StoringProcessor.HandleStorable(copp);

                                    source.ProcessPayments.Add(pp);
                                    target.ProcessPayments.Add(copp);

                                    ProcessController.UpdateProcessPaidStatus(dataCollection, new List<Process>() { source, target });
                                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.BookEntry);
                                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Ressources);
                                }
                            }

                            // When a service Offer becomes a service Confirmation, the article
                            // conditions on the source's service device positions are re-bound to
                            // the new confirmation and stored.
                            if (source.ProcessType == ProcessType.ServiceProcess && source.ProcessVariation == ProcessVariation.Offer && target.ProcessType == ProcessType.ServiceProcess && target.ProcessVariation == ProcessVariation.Confirmation)
                            {
                                foreach (ArticleCondition ac in source.ServiceDevicePositions.SelectMany(pos => pos.Articles.Where(pa => pa.ArticleCondition != null).Select(pa => pa.ArticleCondition)))
                                {
                                    ac.Process = target;
                                    StoringProcessor.HandleStorable(ac);
                                }
                            }

                            // Invoice-like targets with a relative Valuta other than Immediately
                            // get a ValutaDate computed from the target date, or from now without
                            // one. A result before today is recomputed from one month later. All
                            // other targets have their ValutaDate cleared.
                            if (target.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.IncomingInvoice) && target.Valuta != null && target.Valuta != SpecialDateRelativeDayOfMonth.Immediately)
                            {
                                DateTime relativeValutaDate = DateTime.Now;
                                if (target.Date != null)
                                {
                                    relativeValutaDate = (DateTime)target.Date;
                                }

                                target.ValutaDate = IxriNo.DataWarehouse.Controller.DateTimeController.ValidateDate(relativeValutaDate, target.Valuta);
                                if (target.ValutaDate < DateTime.Now.Date)
                                {
                                    target.ValutaDate = IxriNo.DataWarehouse.Controller.DateTimeController.ValidateDate(relativeValutaDate.AddMonths(1), target.Valuta);
                                }
                            }
                            else
                            {
                                target.ValutaDate = null;
                            }

                            // With the cash register active, each of these billing variations also
                            // creates a cash register entry for the target.
                            if (dataCollection.IxriNoSettings.CashRegisterActivated && target.ProcessVariation.In(ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote, ProcessVariation.Invoice, ProcessVariation.ReLi))
                            {
                                new CashRegisterController(dataCollection).AddCashRegisterEntry(target);
                            }

                            // Invoice and ReLi targets go through cash-invoice handling, and the
                            // source is marked as confirmation-check complete.
                            if (target.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi))
                            {
                                ProcessOpenPaymentHelperController.HandleCashInvoice(dataCollection, target);
                                source.ConfirmationCheckComplete = true;
                            }

                            // The FiFo disposition check runs only when an Offer becomes a
                            // Confirmation.
                            if (source.ProcessVariation == ProcessVariation.Offer && target.ProcessVariation == ProcessVariation.Confirmation)
                            {
                                DispositionController.CheckDispositionFiFo(dataCollection, target);
                            }

                            // Source and target are added uniquely, so objects a handler already
                            // queued are not stored twice in this single HandleStorable call.
                            source.HasChanged = true;
                            storablesToStore.AddUnique(source);
                            storablesToStore.AddUnique(target);
                            StoringProcessor.HandleStorable(storablesToStore);

                            // Only when the target has a cash book and open claims above zero:
                            // invoices, credit notes, and incoming invoices with payment released
                            // get the offer to book the open claims as a payment. The splash
                            // screen is stopped first.
                            if (target.CashBook != null && target.OpenClaims > 0)
                            {
                                if (target.ProcessVariation == ProcessVariation.Invoice || target.ProcessVariation == ProcessVariation.CreditNote || ((target.ProcessVariation == ProcessVariation.IncomingInvoice) && target.PaymentReleased == true))
                                {
                                    SplashScreenFactory.StopSplashScreen(false);
                                    MessageBoxResult result;
                                    if (target.ProcessVariation == ProcessVariation.Invoice)
                                    {
                                        result = PopupControls.YesNoDialogue(owner, dataCollection.Configuration,
                                        dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPayment"),
                                        dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPaymentHeadline"), MessageBoxResult.None);

                                    }
                                    else
                                    {
                                        result = PopupControls.YesNoDialogue(owner, dataCollection.Configuration,
                                       dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateOutgoingProcessPayment"),
                                       dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCashBookGenerateProcessPaymentHeadline"), MessageBoxResult.None);
                                    }

                                    if (result == MessageBoxResult.Yes)
                                    {
                                        // The payment covers the whole OpenClaims amount. Its text
                                        // is the cash book's string form, and it uses the cash
                                        // book's bank account.
                                        ProcessPayment pp = ProcessController.CreateProcessPaymentForProcess(dataCollection, target, target.OpenClaims,
                                            target.CashBook.ToString(), target.CashBook.BankAccount);
                                        pp.HasChanged = true;
                                        target.ProcessPayments.Add(pp);

                                        BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(dataCollection, pp);
                                        StoringProcessor.HandleStorable(pp);

                                        ProcessController.UpdateProcessPaidStatus(dataCollection, new List<Process>() { target });
                                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.BookEntry);
                                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Ressources);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            SplashScreenFactory.StopSplashScreen(false);
                            ExceptionLog.Log("Identifier " + gn.ToPatternString() + "reserved but process not saved.", dataCollection.Configuration.LogPath);
                            throw;
                        }

                        // Price information is refreshed only for Invoice and ReceiptNote targets.
                        if (target.ProcessVariation == ProcessVariation.Invoice || target.ProcessVariation == ProcessVariation.ReceiptNote)
                        {
                            ProcessController.UpdatePriceInfo(dataCollection, target);
                        }

                        if (source.ProcessVariation == ProcessVariation.Offer && target.ProcessVariation == ProcessVariation.Confirmation)
                        {
                            ProcessController.TransferOrderConnections(dataCollection, source, target);
                        }

                        // History is written for both sides: the source as EDITED and the target
                        // as CREATED.
                        HistoryHandlerController.AddHistory(dataCollection,
                            ProcessController.CreateHistoryForProcess(dataCollection, source,
                            HistoryAction.GetAction(dataCollection.Configuration, "EDITED")));
                        HistoryHandlerController.AddHistory(dataCollection,
                            ProcessController.CreateHistoryForProcess(dataCollection, target,
                            HistoryAction.GetAction(dataCollection.Configuration, "CREATED")));
                        // From here on the outer catch no longer deletes the target.
                        resultOk = false;
                        ClientOrderUIController.HandleIntercompanySteps(owner, dataCollection, source, target);
                    }
                }
                else if (target != null)
                {
                    new ExceptionLog("Rollback by Convertprocess design", dataCollection.Configuration.LogPath);
                    if (target.IsStored)
                    {
                        target.IsDeleted = true;
                        StoringProcessor.HandleStorable(target);
                    }

                    ArticleDeliveryController.RemoveArticleDeliveryStatusHelperForProcess(dataCollection, target, true);
                    RemoveSerialDeliveryStatusHelperForProcess(dataCollection, target);


                    dataCollection.Processes.Remove(target);
                    dataCollection.AppendProcesses(theWhere: $" `RootProcessHashcode`='{EscapeSqlValue(target.RootProcessHashcode)}'");
                    StoringProcessor.ResetProcessProgressPrecalculated(dataCollection, dataCollection.GetProcess(target.RootProcessHashcode));
                }

                // Archiving happens only after a stored conversion and a yes from
                // ShouldArchiveSourceProcessAfterConversion. Offer sources also get their older
                // revisions archived first.
                if (storeSpecialProcess && archiveSourceProcess)
                {
                    if (source.ProcessVariation == ProcessVariation.Offer)
                    {
                        ProcessController.ArchiveOldRevisions(dataCollection, source, true);
                    }

                    ProcessController.ArchiveProcess(dataCollection, source, false);
                }

				// The dashboard and article grids are refreshed on every path that gets this far,
				// stored or rolled back.
				Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Dashboard);
                Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);
                // The post-store steps need the target still in the list: export, linking
                // Confirmation-to-Confirmation pairs as user-connected, and optionally opening the
                // target.
                if (target != null && storeSpecialProcess && dataCollection.Processes.Contains(target))
                {
                    ExportProcessToTarget(owner, dataCollection, target, true);
                    if (targetVariation == ProcessVariation.Confirmation && source.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        OrderConnectionController.Connect(dataCollection, source, target, ProcessNodeConnectionType.ConnectedByUser);
                    }

                    if (options.OpenAfterConversion)
                    {
                        bool calculateCollisions = false;

                        // Collisions are calculated when opening rental, installation or
                        // manufacturing confirmations, or any confirmation when
                        // AutomateCalculateCollisionsConfirmation is on.
                        if ((target.ProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess) && target.ProcessVariation.In(ProcessVariation.Confirmation)) ||
                            (target.ProcessVariation == ProcessVariation.Confirmation && dataCollection.IxriNoSettings.AutomateCalculateCollisionsConfirmation))
                        {
                            calculateCollisions = true;
                        }

                        Di.Get<IProcessHandlerManager>().OpenProcess(owner, dataCollection, target, false, calculateCollisions, DataCollection.CurrentInstance.IxriNoSettings.ShowPopupOnConversion);
                    }
                }
                return storeSpecialProcess;
            }
            catch (Exception exception)
            {
                // Any exception ends in false. If the target was created but not yet historised,
                // it is rolled back the same way as a declined handler.
                exception.Log();
                try
                {
                    if (target != null && resultOk)
                    {
                        ExceptionLog.Log("Rollback by ConvertProcess ExceptionCatch");
                        if (target.IsStored)
                        {
                            target.IsDeleted = true;
                            StoringProcessor.HandleStorable(target);
                        }

                        ArticleDeliveryController.RemoveArticleDeliveryStatusHelperForProcess(dataCollection, target, true);
                        RemoveSerialDeliveryStatusHelperForProcess(dataCollection, target);

                        dataCollection.Processes.Remove(target);
                        dataCollection.AppendProcesses(theWhere: $" `RootProcessHashcode`='{EscapeSqlValue(target.RootProcessHashcode)}'");
                        StoringProcessor.ResetProcessProgressPrecalculated(dataCollection, dataCollection.GetProcess(target.RootProcessHashcode));
                    }
                }
                catch (Exception exceptionInner)
                {
                    // Failures during rollback are only logged, so the method still returns false
                    // instead of throwing.
                    exceptionInner.Log();
                }
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns before the splash screen was
                // shown.
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Makes a value usable inside a single-quoted SQL literal by doubling backslashes and
        /// single quotes. Example: ab'c\d becomes ab''c\\d. The null-conditional operator
        /// short-circuits the whole chain, so null returns null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Only for Offer to Confirmation with both a first and last working day and at least one
        /// utilization. Overlap is inclusive on the process's date range. Example: a process on 3–5
        /// June overlaps a utilization on 5–8 June but not one on 6–8 June. Overlapping names are
        /// listed one per line. Only Cancel returns false; OK, and every other case, returns true.
        /// </summary>
        private static bool CheckUtilizations(Window owner, DataCollection dataCollection, Process source, ProcessVariation targetVariation)
        {
            bool result = true;
            if (source != null && source.ProcessVariation == ProcessVariation.Offer && targetVariation == ProcessVariation.Confirmation)
            {
                if (source.FirstWorkingDay.HasValue)
                {
                    if (source.LastWorkingDay.HasValue && dataCollection.Utilizations.Count > 0)
                    {
                        DateTime start = source.FirstWorkingDay.Value.Date;
                        DateTime end = source.LastWorkingDay.Value.Date;

                        var overlappingUtilizations = dataCollection.Utilizations.Where(u => u.Start <= end && start <= u.End).ToList();

                        if (overlappingUtilizations.Count > 0)
                        {
                            string msg = string.Format(dataCollection.GetTranslation("OverlapingUtilizations"), string.Join("\n", overlappingUtilizations.Select(u => u.Name)));
                            string title = dataCollection.GetTranslation("ButtonUtilization");

                            if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, msg, title) == MessageBoxResult.Cancel)
                            {
                                result = false;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only for users with the PROCESS/ARCHIVE right, targets other than Letter
        /// and IncomingInquiry, and an unarchived Inquiry or Offer source. It archives without
        /// asking when ArchiveSourceProcessAutomatically is on or a CounterProcess exists.
        /// Otherwise it asks with a translation key built from QuestionArchive plus the source
        /// variation's Value, where only Yes counts.
        /// </summary>
        private static bool ShouldArchiveSourceProcessAfterConversion(Window owner, DataCollection dataCollection, Process source, ProcessVariation targetVariation)
        {
            bool result = false;
            if (UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ARCHIVE") &&
                                targetVariation != ProcessVariation.Letter && targetVariation != ProcessVariation.IncomingInquiry)
            {
                var result1 = MessageBoxResult.No;
                if (source != null && source.ProcessVariation.In(ProcessVariation.Inquiry, ProcessVariation.Offer) && !source.IsArchived)
                {
                    if (dataCollection.IxriNoSettings.ArchiveSourceProcessAutomatically || source.CounterProcess != null)
                    {
                        result1 = MessageBoxResult.Yes;
                    }
                    else
                    {
                        result1 = PopupControls.YesNoDialogue(owner, dataCollection.Configuration,
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchive" + source.ProcessVariation.Value),
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveHeadline"), MessageBoxResult.None);
                    }
                }
                if (result1 == MessageBoxResult.Yes)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// For each position with temporary articles, those with a hashcode not yet found in
        /// dataCollection.ArticleInstances are attached to the position as new PositionArticles.
        /// After the loop, they are added to the global collection in one call. Articles without a
        /// hashcode are ignored.
        /// </summary>
        private static void AddArticlesForDataCollection(DataCollection dataCollection, Process target)
        {
            var positionsWithTemporaryArticles = target.Positions.Where(p => p.TemporaryArticles != null && p.TemporaryArticles.Count > 0).ToList();
            List<ArticleInstance> newArticleInstances = new List<ArticleInstance>(); // overkill, but we don't know all arrangements in the calling method, so both calls have to be conclusive.
            for (int i = 0; i < positionsWithTemporaryArticles.Count; i++)
            {
                var newArticleForPosition = positionsWithTemporaryArticles[i].TemporaryArticles.Where(ta => { return !string.IsNullOrEmpty(ta.Hashcode) && dataCollection.ArticleInstances[ta.Hashcode] == null; }).ToList();
                newArticleInstances.AddRange(newArticleForPosition);

                positionsWithTemporaryArticles[i].Articles.AddRange(newArticleForPosition.Select(ta => { return new PositionArticle(ta); }));
            }
            dataCollection.ArticleInstances.AddRange(newArticleInstances);
            // The target is marked changed even when nothing was added.
            target.HasChanged = true;
        }

        /// <summary>
        /// Collects the removed temporary articles that have a hashcode from all positions and
        /// takes each out of dataCollection.ArticleInstances if present. The target is always
        /// marked changed.
        /// </summary>
        private static void RemoveArticlesForDataCollection(DataCollection dataCollection, Process target)
        {
            var positionsWithRemovedArticles = target.Positions.Where(p => p.RemovedTemporaryArticles != null && p.RemovedTemporaryArticles.Count > 0).ToList();
            List<ArticleInstance> RemovedArticleInstances = new List<ArticleInstance>(); // overkill, but we don't know all arrangements in the calling method, so both calls have to be conclusive.

            for (int i = 0; i < positionsWithRemovedArticles.Count; i++)
            {
                RemovedArticleInstances.AddRange(positionsWithRemovedArticles[i].RemovedTemporaryArticles.Where(ta => { return !string.IsNullOrEmpty(ta.Hashcode); }).ToList());
            }
            for (int j = 0; j < RemovedArticleInstances.Count; j++)
            {
                if (dataCollection.ArticleInstances.Contains(RemovedArticleInstances[j]))
                {
                    dataCollection.ArticleInstances.Remove(RemovedArticleInstances[j]);
                }
            }
            target.HasChanged = true;
        }

        /// <summary>
        /// Three modes for the article differences of a process. By default, a dialog lists them,
        /// and they are applied only if saved; no dialog opens when there are none. With
        /// skipPopupAndAcceptAll, they are applied as found without a dialog. With overwriteAll,
        /// which wins over the other flag, every difference value is set to overwrite the position
        /// value before applying.
        /// </summary>
        private static void CheckPositionArticleDifferences(Window owner, DataCollection dataCollection, Process process, bool skipPopupAndAcceptAll, bool overwriteAll)
        {
            List<PositionArticleDifferenceHelper> differenceContainers = ProcessController.GetPositionArticleDifferences(dataCollection, process);
            if (differenceContainers.Count > 0 && !skipPopupAndAcceptAll && !overwriteAll)
            {
                var handler = new PositionArticleDifferenceHandler(dataCollection, differenceContainers) { Owner = owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    ProcessController.SetPositionArticleDifferences(dataCollection, differenceContainers);
                }
            }
            else if (skipPopupAndAcceptAll && !overwriteAll)
            {
                ProcessController.SetPositionArticleDifferences(dataCollection, differenceContainers);
            }
            if (overwriteAll)
            {
                foreach (var diffContainer in differenceContainers)
                {
                    foreach (var diffValue in diffContainer.PositionArticleDifferenceHelperValues)
                    {
                        diffValue.OverwritePositionValue = true;
                    }
                }
                ProcessController.SetPositionArticleDifferences(dataCollection, differenceContainers);
            }
        }

        /// <summary>
        /// Every serial delivery status helper loaded for the process is marked deleted and stored.
        /// Its serial is stored as well, and its statistics are recalculated.
        /// </summary>
        public static void RemoveSerialDeliveryStatusHelperForProcess(DataCollection dataCollection, Process process)
        {
            var list = SerialDeliveryStatusHelper.LoadHelperForProcess(dataCollection.Configuration, dataCollection.Client, process);
            foreach (var helper in list)
            {
                helper.IsDeleted = true;
                StoringProcessor.HandleStorable(helper);
                StoringProcessor.HandleStorable(helper.Serial);
                SerialDeliveryController.UpdateSerialStats(dataCollection.Client, helper.Serial);
            }
        }

        ///// <returns>Returns whether to store the target process or not.</returns>
        private static bool OpenSpecialConversionHandler(Window owner, DataCollection dataCollection, ref Process source, ref Process target, ConvertProcessOptions options, ProcessVariation targetVariation,
            List<IStorableBase> storablesToStore = null)
        {
            // Dispatches by target variation in order: ReceiptNote, ReLi, DeliveryNote or
            // ReturnDelivery, Invoice or IncomingInvoice, CreditNote, IncomingCreditNote, Inquiry
            // to Order, and the cancelled variations. Variations not listed, such as Offer or
            // Confirmation, keep store at true, and the target is stored as created. Cancelled
            // variations with detailed conversion run no handler and are stored directly.
            bool store = true;

            if (targetVariation == ProcessVariation.ReceiptNote)
            {
                store = HandleConversionToReceiptNote(owner, dataCollection, ref source, ref target, options, targetVariation);
            }
            else if (targetVariation == ProcessVariation.ReLi)
            {
                store = HandleConversionToReLi(owner, dataCollection, source, target, options);
            }
            else if (targetVariation.In(ProcessVariation.DeliveryNote, ProcessVariation.ReturnDelivery))
            {
                store = HandleConversionToDeliveryNote(owner, dataCollection, source, target, options);
            }
            else if (targetVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingInvoice))
            {
                // Detailed plus full conversion bills automatically. Detailed alone opens the
                // invoice dialog. Without detailed conversion, a down-payment invoice dialog
                // opens.
                if (options.UseDetailedConversion)
                {
                    if (options.FullConversion)
                    {
                        store = HandleConversionToInvoiceAutomatic(owner, dataCollection, source, target, options.SilentConversion, storablesToStore);
                    }
                    else
                    {
                        store = HandleConversionToInvoiceDetailed(owner, dataCollection, source, target, options, storablesToStore);
                    }
                }
                else
                {
                    store = HandleConversionToDownPaymentInvoice(owner, dataCollection, source, target, storablesToStore);
                }
            }
            else if (targetVariation == ProcessVariation.CreditNote)
            {
                if (options.UseDetailedConversion)
                {
                    store = HandleConversionToCreditNote(owner, dataCollection, source, target);
                }
                else
                {
                    store = HandleConversionToConfigurableCreditNote(owner, dataCollection, source, target);
                }
            }
            else if (targetVariation == ProcessVariation.IncomingCreditNote)
            {
                if (options.UseDetailedConversion)
                {
                    store = HandleConversionToIncomingCreditNote(owner, dataCollection, source, target);
                }
                else
                {
                    store = HandleConversionToConfigurableIncomingCreditNote(owner, dataCollection, source, target);
                }
            }
            else if (source.ProcessVariation == ProcessVariation.Inquiry && targetVariation == ProcessVariation.Order)
            {
                store = HandleConversionToOrder(owner, dataCollection, source, target);
            }
            else if (targetVariation.In(ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingCreditNote))
            {
                if (!options.UseDetailedConversion)
                {
                    store = HandleConversionToCancelledInvoice(owner, dataCollection, source, target);
                }
            }

            return store;
        }

        /// <summary>
        /// Turns an Inquiry into an Order with only its non-optional positions. When the settings
        /// require it, a position also needs financial or technical Approval on its source
        /// position. Purchased temporary articles get new internal article numbers from the RENTAL
        /// number range. With no remaining positions, an info dialog shows and false is returned.
        /// Otherwise the target is stored and the process connections are transferred.
        /// </summary>
        private static bool HandleConversionToOrder(Window owner, DataCollection dataCollection, Process source, Process target)
        {
            GenericNumber gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, ArticleType.GetType("RENTAL", false));

            var nonOptionalPositions = target.Positions.Where(p => !p.OptionalPosition).ToList();

            if (dataCollection.IxriNoSettings.RequireFinancialCheckInConversion)
            {
                // The source position is looked up by SourcePositionHashcode. A position whose
                // source cannot be found is dropped, because the null from ?. never equals
                // Approval.
                nonOptionalPositions = nonOptionalPositions.Where(p => source.Positions[p.SourcePositionHashcode]?.IsCheckedFinancially == ReleaseStatus.Approval).ToList();
            }

            if (dataCollection.IxriNoSettings.RequireTechnicalCheckInConversion)
            {
                nonOptionalPositions = nonOptionalPositions.Where(p => source.Positions[p.SourcePositionHashcode]?.IsCheckedTechnically == ReleaseStatus.Approval).ToList();
            }

            if (nonOptionalPositions.Count == 0)
            {
                PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                    dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoOrderPositions"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoOrderPositionsHeadline"));
                return false;
            }

            // The target's position list is rebuilt from the filtered set. Positions filtered out
            // are not moved to a removed list here.
            target.Positions.Clear();
            target.Positions.AddRange(nonOptionalPositions);

            foreach (Position position in target.Positions)
            {
                foreach (ArticleInstance ta in position.TemporaryArticles)
                {
                    if (ta.Supply.IsPurchase)
                    {
                        // Waits on the queue for this article before changing it, then enqueues it
                        // again for storage.
                        dataCollection.WaitForQueue(ta);

                        ta.IsExternal = false;
                        // Reserving advances the counter. The article number is then formatted
                        // from the pattern and the new counter, not from the return value of
                        // ReserveNumber.
                        gn.ReserveNumber(null);
                        string gnNumber = PatternConverter.ConvertPattern(dataCollection.Configuration, gn.Pattern, gn.Counter, null);
                        ta.ArticleNumber = gnNumber;
                        ta.HasChanged = true;
                        dataCollection.Storables.Enqueue(ta);
                    }
                }
            }
            target.HasChanged = true;
            StoringProcessor.HandleStorable(target);

            ProcessController.TransferProcessConnections(dataCollection, source, target);
            return true;
        }

        /// <summary>
        /// When the invoice is already fully credited, no dialog opens and the handler's Saved
        /// state as constructed is returned.
        /// </summary>
        private static bool HandleConversionToCreditNote(Window owner, DataCollection dataCollection, Process source, Process target)
        {
            var handler = new ConvertProcessToCreditNoteHandler(owner, dataCollection, source, target);
            if (!handler.FullyCredited)
            {
                handler.ShowDialog();
            }
            return handler.Saved;
        }

        /// <summary>
        /// Always shows the configurable credit-note dialog and returns whether it was saved.
        /// </summary>
        private static bool HandleConversionToConfigurableCreditNote(Window owner, DataCollection dataCollection, Process source, Process target)
        {
            var handler = new ConfigurableCreditNoteHandler(dataCollection, source, target) { Owner = owner };
            handler.ShowDialog();
            return handler.Saved;
        }

        /// <summary>
        /// Uses the same handler as the outgoing credit note, with the same skip when the invoice
        /// is already fully credited.
        /// </summary>
        private static bool HandleConversionToIncomingCreditNote(Window owner, DataCollection dataCollection, Process source, Process target)
        {
            var handler = new ConvertProcessToCreditNoteHandler(owner, dataCollection, source, target);
            if (!handler.FullyCredited)
            {
                handler.ShowDialog();
            }
            return handler.Saved;
        }

        /// <summary>
        /// Always shows the configurable dialog for incoming credit notes.
        /// </summary>
        private static bool HandleConversionToConfigurableIncomingCreditNote(Window owner, DataCollection dataCollection, Process source, Process target)
        {
            var handler = new ConfigurableCreditNoteHandler(dataCollection, source, target) { Owner = owner };
            handler.ShowDialog();
            return handler.Saved;
        }

        /// <summary>
        /// A cancellation credits everything automatically and saves without showing a dialog,
        /// unless the invoice is already fully credited.
        /// </summary>
        private static bool HandleConversionToCancelledInvoice(Window owner, DataCollection dataCollection, Process source, Process target)
        {
            var handler = new ConvertProcessToCreditNoteHandler(owner, dataCollection, source, target);
            if (!handler.FullyCredited)
            {
                handler.AutomateCrediting();
                handler.Save();
            }
            return handler.Saved;
        }

        /// <summary>
        /// Bills all open items without user input, validates, and saves. The source's billing
        /// status is updated only after a successful save. Invalid forms show the validation
        /// message unless running silently. The handler is closed either way.
        /// </summary>
        private static bool HandleConversionToInvoiceAutomatic(Window owner, DataCollection dataCollection, Process source, Process target, bool silentFullConversion, List<IStorableBase> storablesToStore)
        {
            var handler = new ConvertProcessToInvoiceHandler(owner, dataCollection, source, target, silentFullConversion, storablesToStore);
            if (!handler.FullyBilled)
            {
                handler.AutomateBilling();
                string msg = string.Empty;
                if (handler.FormIsValid(ref msg, true))
                {
                    handler.Save();
                    if (handler.Saved)
                    {
                        ProcessController.SetProcessStatusBilling(dataCollection, source, target);
                    }
                }
                else if (!silentFullConversion)
                {
                    PopupControls.ShowValidationErrorPopup(owner, dataCollection, msg, false);
                }
            }
            handler.Close();
            return handler.Saved;
        }

        /// <summary>
        /// Shows the down-payment invoice dialog unless the source is already fully billed. A
        /// successful save updates the billing status.
        /// </summary>
        private static bool HandleConversionToDownPaymentInvoice(Window owner, DataCollection dataCollection, Process source, Process target, List<IStorableBase> storablesToStore)
        {
            var handler = new ConvertProcessToDownPaymentInvoiceHandler(owner, dataCollection, source, target, storablesToStore);
            if (!handler.FullyBilled)
            {
                handler.ShowDialog();
                if (handler.Saved)
                {
                    ProcessController.SetProcessStatusBilling(dataCollection, source, target);
                }
            }
            handler.Close();
            return handler.Saved;
        }

        /// <summary>
        /// Progress billing keeps cumulative positions in the invoice dialog. The billing status is
        /// updated only after a save.
        /// </summary>
        private static bool HandleConversionToInvoiceDetailed(Window owner, DataCollection dataCollection, Process source, Process target, ConvertProcessOptions options, List<IStorableBase> storablesToStore)
        {
            var handler = new ConvertProcessToInvoiceHandler(owner, dataCollection, source, target, false, storablesToStore);
            if (options.IsProgressBilling)
            {
                handler.KeepCumulativePositions = true;
            }
            if (!handler.FullyBilled)
            {
                handler.ShowDialog();
                if (handler.Saved)
                {
                    ProcessController.SetProcessStatusBilling(dataCollection, source, target);
                }
            }

            return handler.Saved;
        }

        /// <summary>
        /// Handles delivery notes and return deliveries. Silent conversions save at once. Full
        /// conversions try automatic delivery first and save if it succeeds; otherwise they run the
        /// deliverability checks and then show a fresh dialog. Non-full conversions just show the
        /// dialog. A saved, not cancelled result updates the delivery status, and return deliveries
        /// also archive or delete the process's temporary articles depending on
        /// ArchiveExternalArticles.
        /// </summary>
        private static bool HandleConversionToDeliveryNote(Window owner, DataCollection dataCollection, Process source, Process target, ConvertProcessOptions options)
        {
            var handler = new ConvertProcessToDeliveryNoteHandler(owner, dataCollection, source, target, options);

            if (!handler.FullyDelivered)
            {
                bool show = false;
                if (options.FullConversion)
                {
                    // Full conversions first try automatic delivery. Its result decides whether to
                    // save straight away.
                    show = handler.AutomaticDelivery();
                }

                if (options.SilentConversion || (options.FullConversion && show))
                {
                    handler.Save();
                }
                else if (!handler.Canceled)
                {
                    if (options.FullConversion)
                    {
                        bool automaticOk = true;

                        // A partial delivery while device assignment is mandatory is refused for
                        // manufacturing processes and for processes that belong to a client order.
                        // Other processes need the user's yes.
                        if (handler.FullyDeliverable == false && !dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                        {
                            if (source.ProcessType == ProcessType.ManufacturingProcess)
                            {
                                automaticOk = false;
                                PopupControls.ErrorDialogue(owner, dataCollection.Configuration,
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNotFullyDeliverable"),
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNotFullyDeliverableHeadline"));
                            }
                            else if (source.IsPartOfClientOrder)
                            {
                                PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                                    dataCollection.GetTranslation("ErrorIntercomnpanyCreateDeliveryNote"),
                                    dataCollection.GetTranslation("ClientOrder"));
                                automaticOk = false;
                            }
                            else if (PopupControls.YesNoDialogue(owner, dataCollection.Configuration,
                                dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotFullyDeliverable"),
                                dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotFullyDeliverableHeadline"),
                                MessageBoxResult.None) == MessageBoxResult.No)
                            {
                                automaticOk = false;
                            }
                        }
                        else if (source.Positions.Any(p => { return p.ArticleSummary != null && p.ArticleSummary.IsScanRequired; }))
                        {
                            PopupControls.OkDialogue(owner, dataCollection.Configuration,
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageScanRequiredDelivery"),
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlinePopupScanRequiredDelivery"), false);
                            automaticOk = true;
                        }

                        // The dialog opens on a newly created handler, not on the automatically
                        // filled one. With AllowDeliveryNotesWithoutAssigningDevices on, no dialog
                        // opens here, and the result is whatever the first handler reports.
                        if (automaticOk && !dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                        {
                            handler = new ConvertProcessToDeliveryNoteHandler(owner, dataCollection, source, target, options);
                            handler.ShowDialog();
                        }
                    }
                    else
                    {
                        handler.ShowDialog();
                    }
                }

                if (!handler.Canceled && handler.Saved)
                {
                    ProcessController.SetProcessStatusDelivery(dataCollection, source, target);
                    if (target.ProcessVariation == ProcessVariation.ReturnDelivery)
                    {
                        if (dataCollection.IxriNoSettings.ArchiveExternalArticles)
                        {
                            ProcessController.ArchiveTemporaryArticlesForProcess(dataCollection, target);
                        }
                        else
                        {
                            ProcessController.DeleteTemporaryArticlesForProcess(dataCollection, target);
                        }
                    }
                }
            }
            handler.Close();
            return handler.Saved;
        }

        /// <summary>
        /// A ReLi is a delivery and an invoice in one step. Full delivery is enforced and done
        /// automatically. If it cannot be done, an info dialog explains this and nothing is saved.
        /// Only a saved delivery is followed by automatic billing. The returned value is the
        /// invoice handler's Saved state, or the delivery handler's if delivery was not saved.
        /// </summary>
        private static bool HandleConversionToReLi(Window owner, DataCollection dataCollection, Process source, Process target, ConvertProcessOptions options)
        {
            bool store = true;
            var convertToReceiptNoteHandler = new ConvertProcessToDeliveryNoteHandler(owner, dataCollection, source, target, options);
            convertToReceiptNoteHandler.EnforceFullDelivery = true;

            if (!convertToReceiptNoteHandler.FullyDelivered)
            {
                if (!convertToReceiptNoteHandler.AutomaticDelivery())
                {
                    PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                        dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageReLiNotPossible"),
                        dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageReLiNotPossibleHeadline"));
                }
                else
                {
                    convertToReceiptNoteHandler.Save();
                    if (!convertToReceiptNoteHandler.Canceled && convertToReceiptNoteHandler.Saved)
                    {
                        ProcessController.SetProcessStatusDelivery(dataCollection, source, target);
                    }
                }
            }
            convertToReceiptNoteHandler.Close();

            store = convertToReceiptNoteHandler.Saved;
            if (store)
            {
                // No storables list is passed, so the invoice handler here adds nothing to
                // ConvertProcess's shared store batch.
                ConvertProcessToInvoiceHandler handler = new ConvertProcessToInvoiceHandler(owner, dataCollection, source, target, false, null);
                if (!handler.FullyBilled)
                {
                    handler.AutomateBilling();
                    string msg = string.Empty;
                    if (handler.FormIsValid(ref msg, true))
                    {
                        handler.Save();
                        if (handler.Saved)
                        {
                            ProcessController.SetProcessStatusBilling(dataCollection, source, target);
                        }
                    }
                    else
                    {
                        // The validation popup also appears in silent conversions, unlike in the
                        // automatic invoice path.
                        PopupControls.ShowValidationErrorPopup(owner, dataCollection, msg, false);
                    }
                }
                handler.Close();
                store = handler.Saved;
            }
            return store;
        }

        /// <summary>
        /// Silent conversions save directly. Full conversions save directly only when automatic
        /// receipt selected items; otherwise the dialog opens. On save, the handler's source and
        /// target replace the caller's references, which is why both are passed by ref.
        /// </summary>
        private static bool HandleConversionToReceiptNote(Window owner, DataCollection dataCollection, ref Process source, ref Process target, ConvertProcessOptions options, ProcessVariation targetVariation)
        {
            bool skipHandlerOpening = false;
            if (options.SilentConversion)
            {
                skipHandlerOpening = true;
            }

            ProcessSupplyArticleReceiptReturnHandler ha = new ProcessSupplyArticleReceiptReturnHandler(owner, dataCollection, target, targetVariation, source, options);
            bool automaticItemsSelected = false;
            if (options.FullConversion)
            {
                automaticItemsSelected = ha.AutomaticReceival();
            }
            if (skipHandlerOpening || (options.FullConversion && automaticItemsSelected == true))
            {
                ha.Save();
            }
            else
            {
                ha.Owner = owner;
                ha.ShowDialog();
            }
            if (ha.Saved)
            {
                source = ha.SourceProcess;
                target = ha.TargetProcess;
            }
            return ha.Saved;
        }

        /// <summary>
        /// Cancels a process by creating its counter document and then marking it cancelled.
        /// Delivery notes and receipt notes are reversed by the opposite note. Invoices first need
        /// their open credit notes cancelled, then get a cancellation document and a settling
        /// payment. Credit notes get a cancellation and a negative payment on their source.
        /// Confirmations and orders are refused while other documents hang off the same root.
        /// Reminders need no document. Any other variation returns false without changes.
        /// forceCancel skips the confirmation question.
        /// </summary>
        public static bool CancelProcess(Window owner, DataCollection dataCollection, Process process, bool forceCancel = false)
        {
            bool result = false;

            MessageBoxResult dialoqueResult = MessageBoxResult.OK;
            if (!forceCancel)
            {
                dialoqueResult = PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("PopupCancelProcess"), dataCollection.Configuration.TranslationCollection.GetTranslation("PopupCancelProcessHeader"));
            }

            if (dialoqueResult == MessageBoxResult.OK)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen();
                    // Checked before any branch. Refusal returns false, and the finally still
                    // stops the splash screen.
                    if (!ArticleDeliveryController.CheckIfRemoveArticleDeliveryStatusHelperForProcessIsAllowed(dataCollection, process))
                    {
                        PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                            dataCollection.Configuration.TranslationCollection.GetTranslation("PopupCancelProcessNotAllowed"),
                            dataCollection.Configuration.TranslationCollection.GetTranslation("PopupCancelProcessHeader"));
                        return false;
                    }

                    // Collects processes linked to touched book entries so their paid status can
                    // be updated once, after the process is cancelled.
                    List<Process> affectedProcesses = new List<Process>();
                    {
                        if (process.ProcessVariation == ProcessVariation.DeliveryNote)
                        {
                            // Positional flags: fullConversion true, silentMode false,
                            // openAfterConversion true. A delivery note is reversed by a receipt
                            // note.
                            result = ConvertProcess(owner, dataCollection, process, ProcessVariation.ReceiptNote, out _, true, silentMode: false, true);
                        }
                        else if (process.ProcessType.In(ProcessType.SellingProcess, ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess) && process.ProcessVariation == ProcessVariation.ReceiptNote)
                        {
                            result = ConvertProcess(owner, dataCollection, process, ProcessVariation.DeliveryNote, out _, true, silentMode: false);
                        }
                        else if (((process.ProcessType == ProcessType.CharterProcess) || (process.ProcessType == ProcessType.PurchaseProcess)) && process.ProcessVariation == ProcessVariation.ReceiptNote)
                        {
                            // For charter and purchase processes, a receipt note is reversed by a
                            // return delivery instead of a delivery note.
                            result = ConvertProcess(owner, dataCollection, process, ProcessVariation.ReturnDelivery, out _, true, silentMode: false, true);
                        }
                        else if (process.ProcessVariation == ProcessVariation.Invoice || process.ProcessVariation == ProcessVariation.IncomingInvoice || process.ProcessVariation == ProcessVariation.ReLi)
                        {
                            IEnumerable<Process> relevantProcesses;
                            if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                            {
                                // The filter runs with the source hashcode before the in-memory
                                // credit-note search below, which reads dataCollection.Processes.
                                ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, new List<string>() { process.SourceProcessHashcode }, null, null, out _, null);
                            }
                            // Credit notes pointing at this invoice through SourceProcessHashcode
                            // and not yet cancelled: Invoice and ReLi pair with CreditNote,
                            // IncomingInvoice with IncomingCreditNote.
                            relevantProcesses = dataCollection.Processes.Where(p => { return p.SourceProcessHashcode == process.Hashcode && !p.IsCancelled && ((process.ProcessVariation == ProcessVariation.Invoice || process.ProcessVariation == ProcessVariation.ReLi) && p.ProcessVariation == ProcessVariation.CreditNote || (p.ProcessVariation == ProcessVariation.IncomingCreditNote && process.ProcessVariation == ProcessVariation.IncomingInvoice)); }).ToList();
                            if (relevantProcesses.Count() > 0)
                            {
                                if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCancelCreditNotesByInvoice"),
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCancelCreditNotesByInvoiceHeadline")) == MessageBoxResult.OK)
                                {
                                    bool allCreditNotesCancelled = true;
                                    foreach (var rp in relevantProcesses)
                                    {
                                        // Each credit note is cancelled recursively with
                                        // forceCancel, so no per-note question appears. The first
                                        // failure stops the loop and aborts the whole
                                        // cancellation.
                                        if (!CancelProcess(owner, dataCollection, rp, true))
                                        {
                                            allCreditNotesCancelled = false;
                                            break;
                                        }
                                    }

                                    if (!allCreditNotesCancelled)
                                    {
                                        PopupControls.ErrorDialogue(owner, dataCollection.Configuration,
                                            dataCollection.GetTranslation("ErrorMessageCancelCreditNotesByInvoice"), "", false);
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }

                            if (process.ProcessVariation == ProcessVariation.ReLi)
                            {
                                // A ReLi is first taken back by a receipt note, with forceCancel
                                // passed as openAfterConversion. Only if that succeeds is the
                                // cancelled invoice created.
                                result = ConvertProcess(owner, dataCollection, process, ProcessVariation.ReceiptNote, out _, true, silentMode: false, forceCancel);
                                if (result)
                                {
                                    // The seventh positional argument here is silentMode, so
                                    // forceCancel makes this conversion silent.
                                    result = ConvertProcess(owner, dataCollection, process, ProcessVariation.CancelledInvoice, out _, true, forceCancel);
                                }
                            }
                            else if (process.ProcessVariation == ProcessVariation.Invoice)
                            {
                                // With the default useDetailedConversion of true,
                                // OpenSpecialConversionHandler runs no handler for cancelled
                                // variations, so the target is stored as created.
                                result = ConvertProcess(owner, dataCollection, process, ProcessVariation.CancelledInvoice, out _, true, false, forceCancel);
                            }
                            else if (process.ProcessVariation == ProcessVariation.IncomingInvoice)
                            {
                                result = ConvertProcess(owner, dataCollection, process, ProcessVariation.CancelledIncomingInvoice, out _, true, false, forceCancel);
                            }

                            if (result)
                            {
                                ArticleDeliveryController.RemoveArticleDeliveryStatusHelperForProcess(dataCollection, process);
                                RemoveSerialDeliveryStatusHelperForProcess(dataCollection, process);

                                process.LoadPayments(false);
                                foreach (var payment in process.ProcessPayments)
                                {
                                    // Only payments whose book entry is loaded and marked
                                    // CrossCharge are undone. Example: a cross-charged entry of
                                    // 500 with a payment of 200 drops to 300, and the payment is
                                    // deleted.
                                    if (dataCollection.BookEntries.ContainsKey(payment.BookEntryHashcode, false))
                                    {
                                        var book = dataCollection.BookEntries[payment.BookEntryHashcode];
                                        if (book.CrossCharge)
                                        {
                                            payment.IsDeleted = true;
                                            book.Value -= payment.Value;

                                            book.HasChanged = true;
                                            affectedProcesses.AddUniqueRange(book.Processes);
                                            StoringProcessor.HandleStorable(book);
                                            StoringProcessor.HandleStorable(payment);
                                        }
                                    }
                                }

                                // Deleted payments are dropped from the list. A payment for
                                // whatever OpenClaims now reports, labelled with the IsCancelled
                                // translation, settles the rest, and the process counts as fully
                                // paid.
                                process.ProcessPayments = process.ProcessPayments.Where(pp => { return !pp.IsDeleted; }).ToList();
                                var pp = ProcessController.CreateProcessPaymentForProcess(dataCollection, process, process.OpenClaims, dataCollection.Configuration.TranslationCollection.GetTranslation("IsCancelled"), null, true);
                                process.ProcessPayments.Add(pp);
                                process.FullyPaid = true;
                                StoringProcessor.HandleStorable(pp);

                                if (process.ProcessVariation == ProcessVariation.Invoice || process.ProcessVariation == ProcessVariation.ReLi)
                                {
                                    // Down payments on the root that point at this invoice may
                                    // then be deleted after a yes.
                                    DeleteDownPayments(owner, dataCollection, process);
                                }
                            }
                        }
                        else if (process.ProcessVariation.In(ProcessVariation.CreditNote, ProcessVariation.IncomingCreditNote))
                        {
                            if (process.ProcessVariation == ProcessVariation.CreditNote)
                            {
                                // forceCancel is passed as both fullConversion and
                                // openAfterConversion.
                                result = ConvertProcess(owner, dataCollection, process, ProcessVariation.CancelledCreditNote, out _, forceCancel, false, forceCancel);
                                // Payments are reloaded after the conversion, so the deletion
                                // below works on the stored state.
                                process.LoadPayments(false);
                                // Payments are removed only if the conversion succeeded and the
                                // process is still a credit note.
                                if (result && process.ProcessVariation == ProcessVariation.CreditNote)
                                {
                                    // Each payment is marked deleted. Its value is subtracted from
                                    // its loaded book entry, whose processes are noted for the
                                    // paid-status update.
                                    foreach (ProcessPayment paymentHandle in process.ProcessPayments)
                                    {
                                        paymentHandle.IsDeleted = true;
                                        if (dataCollection.BookEntries.ContainsKey(paymentHandle.BookEntryHashcode, false))
                                        {
                                            var bookEntry = dataCollection.BookEntries[paymentHandle.BookEntryHashcode];
                                            bookEntry.Value -= paymentHandle.Value;
                                            bookEntry.HasChanged = true;
                                            affectedProcesses.AddRange(bookEntry.Processes);
                                            StoringProcessor.HandleStorable(bookEntry);
                                        }
                                        StoringProcessor.HandleStorable(paymentHandle);
                                    }
                                    process.ProcessPayments.Clear();
                                }
                            }
                            else if (process.ProcessVariation == ProcessVariation.IncomingCreditNote)
                            {
                                result = ConvertProcess(owner, dataCollection, process, ProcessVariation.CancelledIncomingCreditNote, out _, forceCancel, false, forceCancel);
                            }

                            // The credit is reversed on the source invoice by a payment of the
                            // negative credit-note total, labelled with the credit note's
                            // identifier, and booked. Example: a total of 120 gives a payment of
                            // −120.
                            if (result && process.SourceProcess != null)
                            {
                                ArticleDeliveryController.RemoveArticleDeliveryStatusHelperForProcess(dataCollection, process);
                                RemoveSerialDeliveryStatusHelperForProcess(dataCollection, process);
                                ProcessPayment creditPayment = ProcessController.CreateProcessPaymentForProcess(dataCollection, process.SourceProcess, process.TotalPrecalculated * (-1), process.Identifier, null, true);
                                StoringProcessor.HandleStorable(creditPayment);
                                StoringProcessor.HandleStorable(BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(dataCollection, creditPayment));
                                Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.BookEntry);
                                Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Ressources);
                                process.SourceProcess.ProcessPayments.Add(creditPayment);
                            }
                        }
                        else if (process.ProcessVariation == ProcessVariation.Confirmation || process.ProcessVariation == ProcessVariation.Order)
                        {
                            // Assumed cancellable until the sibling check below finds another
                            // document.
                            result = true;

                            if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                            {
                                // Same-root processes are filtered in before counting them.
                                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string>() { process.RootProcessHashcode }, null, null, null, out _, null);
                            }

                            // The process itself counts as one, so a single further uncancelled
                            // process on the same root that is not an Offer or Inquiry, such as a
                            // delivery note, gives 2 and blocks. A null root makes the predicate
                            // false everywhere, so the count is 0.
                            if (dataCollection.Processes.Count(p => { return process.RootProcessHashcode != null && p.RootProcessHashcode == process.RootProcessHashcode && !p.IsCancelled && !p.IsCancelProcess && p.ProcessVariation != ProcessVariation.Offer && p.ProcessVariation != ProcessVariation.Inquiry; }) > 1)
                            {
                                result = false;
                            }

                            if (result)
                            {
                                // Only orders handle their temporary articles: archived when
                                // ArchiveExternalArticles is on, deleted otherwise.
                                if (process.ProcessVariation.Value == "ORDER")
                                {
                                    if (dataCollection.IxriNoSettings.ArchiveExternalArticles)
                                    {
                                        ProcessController.ArchiveTemporaryArticlesForProcess(dataCollection, process);
                                    }
                                    else
                                    {
                                        ProcessController.DeleteTemporaryArticlesForProcess(dataCollection, process);
                                    }
                                }

                                ProcessExportController.DeleteProcessFromCalendars(dataCollection, process);
                                // Calendar entries are removed, and the user may cancel the rental
                                // information of the process.
                                CancelRentalInformation(owner, dataCollection, process);
                            }
                            else
                            {
                                PopupControls.ErrorDialogue(owner, dataCollection.Configuration,
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageCancelNotPossible"),
                                    dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageCancelNotPossibleHeadline"));
                            }

                            // Confirmation revisions are handled whether or not the cancellation
                            // was allowed.
                            if (!string.IsNullOrEmpty(process.ConfirmationRevisionHashcode))
                            {
                                ProcessController.HandleConfirmationRevisionDeletion(dataCollection, process);
                            }
                        }
                        else if (process.ProcessVariation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
                        {
                            result = true;
                        }
                    }

                    if (result)
                    {
                        // A configured status after cancellation is applied only when automatic
                        // process status is on.
                        if (dataCollection.IxriNoSettings.AutomaticProcessStatus && dataCollection.IxriNoSettings.ProcessStatusAfterCancel != null)
                        {
                            process.ProcessStatus = dataCollection.IxriNoSettings.ProcessStatusAfterCancel;
                            process.UpdateStatus();
                        }
                        process.HasChanged = true;
                        process.IsCancelled = true;
                        StoringProcessor.HandleStorable(process);

                        if (affectedProcesses.Count > 0)
                        {
                            // Paid states are updated only for processes tied to changed book
                            // entries.
                            ProcessController.UpdateProcessPaidStatus(dataCollection, affectedProcesses);
                        }

                        HistoryHandlerController.CreateHistoryCancelled(dataCollection, HistoryParticipatorType.Process, process);

                        if (process.ProcessVariation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
                        {
                            // Cancelling a reminder resets the reminder type of the invoice it
                            // belongs to.
                            ProcessController.SetInvoiceReminderType(dataCollection, process.SourceProcess, true);
                        }

                        if (process.ProcessVariation == ProcessVariation.Confirmation)
                        {
                            // Cancelled confirmations store a reminder notification for the
                            // CONFIRMATION_CANCELLATION setting.
                            SendConfirmationCancelledNotification(process);
                        }
                    }
                    // The article grid is refreshed even when the cancellation failed.
                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(false);
                }
            }
            return result;
        }

        /// <summary>
        /// Asks to cancel the rental information only when DeviceMovementController reports it
        /// possible. Only a Yes performs the cancellation.
        /// </summary>
        public static void CancelRentalInformation(Window owner, DataCollection dataCollection, Process process)
        {
            if (DeviceMovementController.CheckCancelRentalInformationPossible(dataCollection, process))
            {
                string msg = dataCollection.GetTranslation("QuestionCancelRentalInformation");
                string title = dataCollection.GetTranslation("DeviceMovementRental");
                if (PopupControls.YesNoDialogue(owner, dataCollection.Configuration, msg, title, MessageBoxResult.None) == MessageBoxResult.Yes)
                {
                    DeviceMovementController.CancelRentalInformation(dataCollection, process);
                }
            }
        }

        /// <summary>
        /// Loads the root process of the invoice with the last load flag set. If the user agrees,
        /// it deletes every down payment whose InvoiceProcessHashcode is this invoice. Without a
        /// root hashcode, or when the root is not found, nothing happens.
        /// </summary>
        private static void DeleteDownPayments(Window owner, DataCollection dataCollection, Process invoice)
        {
            if (string.IsNullOrEmpty(invoice.RootProcessHashcode) == false)
            {
                Process rootProcess = dataCollection.GetProcess(invoice.RootProcessHashcode);
                if (rootProcess != null)
                {
                    rootProcess.Load(false, false, false, false, false, false, false, false, true);
                    if (rootProcess.DownPayments != null && rootProcess.DownPayments.Any(dp => { return dp.InvoiceProcessHashcode == invoice.Hashcode; }))
                    {
                        string msg = dataCollection.GetTranslation("QuestionDeleteDownPaymentForCanceledInvoice");
                        string title = dataCollection.GetTranslation("TabItemDownPayments");
                        if (PopupControls.YesNoDialogue(owner, dataCollection.Configuration, msg, title, MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            foreach (DownPayment downPayment in rootProcess.DownPayments.Where(dp => { return dp.InvoiceProcessHashcode == invoice.Hashcode; }).ToList())
                            {
                                downPayment.IsDeleted = true;
                                downPayment.HasChanged = true;
                                StoringProcessor.HandleStorable(downPayment);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores a Reminder-type entry whose text is the ConfirmationCancelled template formatted
        /// with the event name. It expects a reminder setting named CONFIRMATION_CANCELLATION to
        /// exist.
        /// </summary>
        private static void SendConfirmationCancelledNotification(Process process)
        {
            CyraRex.Controller.ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Reminder,
                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TitleConfirmationCancelled"), null,
                string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ConfirmationCancelled"),
                process.EventName),
                DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => { return srs.SettingName.Value == "CONFIRMATION_CANCELLATION"; }).SettingName,
                                                      process);
        }

        /// <summary>
        /// Export failures only show a validation popup. Nothing is thrown or returned to the
        /// caller.
        /// </summary>
        public static void ExportProcessToTarget(Window owner, DataCollection dataCollection, Process process, bool isConversion = false)
        {
            if (ProcessController.ExportProcessToTarget(dataCollection, process, isConversion) == false)
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorExportingToGoogleCalendar"));
            }
        }

        /// <summary>
        /// Calendar deletion failures are reported the same way, with no return value.
        /// </summary>
        public static void DeleteProcessFromCalendars(Window owner, DataCollection dataCollection, Process process)
        {
            if (ProcessExportController.DeleteProcessFromCalendars(dataCollection, process) == false)
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorExportingToGoogleCalendar"));
            }
        }

        /// <summary>
        /// After a receipt note is stored for the root process, a copy of the root is made. The
        /// copy's positions are rebuilt from the receipt note's positions with an overridden day
        /// factor and a follow-up period of working days. It is then delivered by a silent full
        /// conversion. Exceptions are logged. The result is the copy, or null if the receipt note
        /// or the copy failed.
        /// </summary>
        public static Process CreateLackOfQuantityRentalProcess(Window owner, DataCollection dataCollection, Process rootProcess, ConvertProcessOptions options)
        {
            Process targetProcess = null;
            try
            {
                Process handledDeliveryOrTaking;
                bool receiptNoteStored = ConvertProcess(owner, dataCollection, rootProcess, ProcessVariation.ReceiptNote, out handledDeliveryOrTaking, options);
                if (receiptNoteStored && handledDeliveryOrTaking != null)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    // CopyProcesses may skip the root because of customer reminders, in which case
                    // the result is empty and nothing further is created.
                    var processes = CopyProcesses(owner, dataCollection, new List<Process>() { rootProcess });
                    targetProcess = processes.FirstOrDefault();
                    if (targetProcess != null)
                    {
                        // The LackQuantitiesProcessCommission setting is a format string with {0}
                        // the copied event name and {1} the root identifier. Example: "{0} / {1}"
                        // with Fair and A-100 gives "Fair / A-100". A null setting formats as
                        // empty.
                        targetProcess.EventName = string.Format(dataCollection.IxriNoSettings.LackQuantitiesProcessCommission ?? string.Empty, targetProcess.EventName, rootProcess.Identifier);
                        targetProcess.Positions.ForEach(p =>
                        {
                            // Every copied position is moved to RemovedPositions and stored with
                            // the copy before the list is cleared. This is why HandleStorable runs
                            // before Clear.
                            targetProcess.RemovedPositions.Add(p);
                        });
                        targetProcess.HasChanged = true;
                        StoringProcessor.HandleStorable(targetProcess);
                        targetProcess.Positions.Clear();

                        if (rootProcess.LastWorkingDay.HasValue)
                        {
                            // The follow-up runs from the root's last working day for
                            // LackQuantitiesProcessDays days. Example: 10 June plus 3 gives 10–13
                            // June.
                            targetProcess.WorkingDays = _WorkingDay.GetWorkingDaysFromDateTimeDetailed(dataCollection.Configuration, dataCollection.Client, rootProcess.LastWorkingDay, rootProcess.LastWorkingDay.Value.AddDays(dataCollection.IxriNoSettings.LackQuantitiesProcessDays));
                        }

                        foreach (Position position in handledDeliveryOrTaking.Positions)
                        {
                            Position newPosition = new Position();
                            newPosition.Process = targetProcess;
                            position.Clone(ref newPosition);
                            // Each new position is cloned from the receipt note's position and
                            // uses the configured factor as a fixed override.
                            newPosition.DayFactorOverrideValue = dataCollection.IxriNoSettings.LackQuantitiesProcessDayFactor;
                            newPosition.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                            if (position.LastWorkingDay.HasValue)
                            {
                                newPosition.WorkingDays = _WorkingDay.GetWorkingDaysFromDateTimeDetailed(dataCollection.Configuration, dataCollection.Client, position.LastWorkingDay, position.LastWorkingDay.Value.AddDays(dataCollection.IxriNoSettings.LackQuantitiesProcessDays));
                            }
                            targetProcess.Positions.Add(newPosition);
                        }

                        targetProcess.HasChanged = true;
                        StoringProcessor.HandleStorable(targetProcess);
                        SplashScreenFactory.StopSplashScreen(false);

                        Process newProcess;

                        var newOptions = new ConvertProcessOptions();
                        // Cloned into a new options object, so forcing silent full conversion here
                        // does not change the caller's options.
                        options.Clone(ref newOptions);
                        newOptions.OpenAfterConversion = false;
                        newOptions.SilentConversion = true;
                        newOptions.FullConversion = true;
                        ConvertProcess(owner, dataCollection, targetProcess, ProcessVariation.DeliveryNote, out newProcess, newOptions);
                        StoringProcessor.ResetProcessProgressPrecalculated(DataCollection.CurrentInstance, rootProcess);
                        StoringProcessor.ResetProcessProgressPrecalculated(DataCollection.CurrentInstance, targetProcess);
                    }
                    SplashScreenFactory.StopSplashScreen(false);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            return targetProcess;
        }

        /// <summary>
        /// Sells rental articles that came back as used. After confirmation, a receipt note is
        /// created, and each rental article on it is converted to a selling article. These are
        /// collected in a selling Confirmation: an existing one of the same project, production
        /// type and loss-order name prefix, or a newly created one. Returns the selling process, or
        /// null when declined, nothing converted or an error was logged.
        /// </summary>
        public static Process CreateLackOfQuantitySellingProcess(Window owner, DataCollection dataCollection, Process sourceProcess)
        {
            Process result = null;
            if (sourceProcess != null)
            {
                SplashScreenFactory splashScreen = new SplashScreenFactory();
                try
                {
                    if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageAboutToConvertUsedRentalArticle"), dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineMessageConvertUsedRentalArticle")) == MessageBoxResult.OK)
                    {
                        Process innerProcess = null;
                        // Positional flags: fullConversion false, silentMode false,
                        // openAfterConversion true, so the receipt note dialog is shown.
                        if (ConvertProcess(owner, dataCollection, sourceProcess, ProcessVariation.ReceiptNote, out innerProcess, false, false, true))
                        {
                            if (innerProcess != null)
                            {
                                List<ArticleInstance> articles = new List<ArticleInstance>();
                                foreach(Position p in innerProcess.Positions)
                                {
                                    if(p.ArticleSummary != null && p.ArticleSummary.ArticleType == ArticleType.Rental)
                                    {
                                        // Only positions whose summary is a Rental type contribute
                                        // their article instances.
                                        articles.AddRange(p.Articles.Select(pa=> { return pa.Article; }));
                                    }
                                }
                                
                                if (articles.Count > 0)
                                {
                                    SplashScreenFactory.ShowSplashScreen();
                                    string failedArticleNumbers = string.Empty;
                                    List<Serial> targetDeliveryHelpers = new List<Serial>();
                                    string followOnText = dataCollection.GetTranslation("ArticleWasSoldFollowOn");
                                    Dictionary<string, ArticleSummary> summaries = new Dictionary<string, ArticleSummary>();
                                    foreach (ArticleInstance articleInstance in articles)
                                    {
                                        // A null serial means the article does not become a
                                        // delivery helper. Its summary is still counted below.
                                        Serial resultSerial = ArticleController.ConvertRentalArticleToSelling(dataCollection, articleInstance, followOnText);
                                        if (resultSerial != null)
                                        {
                                            targetDeliveryHelpers.Add(resultSerial);
                                        }
                                        // The first article of a summary resets that summary's
                                        // selection and charged amount. Each article then adds its
                                        // hashcode and one unit.
                                        if (!summaries.ContainsKey(articleInstance.SummaryHashcode))
                                        {
                                            summaries.Add(articleInstance.SummaryHashcode, articleInstance.Summary);
                                            articleInstance.Summary.ArticlesSelected = new List<string>();
                                            articleInstance.Summary.ChargedAmount = 0.0M;
                                        }
                                        articleInstance.Summary.ArticlesSelected.Add(articleInstance.Hashcode);
                                        articleInstance.Summary.ChargedAmount += 1.0M;
                                    }
                                    SplashScreenFactory.StopSplashScreen(false);
                                    if (!string.IsNullOrEmpty(failedArticleNumbers))
                                    {
                                        PopupControls.OkDialogue(owner, dataCollection.Configuration, failedArticleNumbers, dataCollection.Configuration.TranslationCollection.GetTranslation("Notification"), true);
                                    }
                                    if (summaries != null && summaries.Count > 0)
                                    {
                                        SplashScreenFactory.ShowSplashScreen();
                                        string eventName = dataCollection.GetTranslation("LossOrder");
                                        // The buyer is looked up by the source person's
                                        // SourceHashcode.
                                        Person InvoicePerson = dataCollection.GetPerson(sourceProcess.Person.SourceHashcode, true);

                                        GenericNumber gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, sourceProcess.Client, ProcessType.SellingProcess, ProcessVariation.Confirmation);
                                        Process target = null;
                                        if (!string.IsNullOrEmpty(sourceProcess.ProcessProjectHashcode))
                                        {
                                            // An existing selling process in the same project with
                                            // the same production type, whose event name starts
                                            // with the loss-order translation, is reused instead
                                            // of creating a new one.
                                            target = dataCollection.ProcessProjects[sourceProcess.ProcessProjectHashcode].Processes.Where(p => p.EventProductionType == sourceProcess.EventProductionType).FirstOrDefault(p => p.ProcessType == ProcessType.SellingProcess && p.EventName.StartsWith(eventName));
                                        }

                                        try
                                        {
                                            if (target == null)
                                            {
                                                target = ProcessController.CreateSalesProcessFromAnySourceProcess(dataCollection, sourceProcess, InvoicePerson, ProcessVariation.Confirmation, gn);
                                                target.EventProductionType = sourceProcess.EventProductionType;
                                                // New loss orders are named after the translation
                                                // plus the production type, or through the
                                                // commission format with {0} the new event name and
                                                // {1} the source identifier.
                                                if (string.IsNullOrEmpty(dataCollection.IxriNoSettings.LackQuantitiesProcessCommission))
                                                {
                                                    target.EventName = eventName + " - " + target.EventProductionType;
                                                }
                                                else
                                                {
                                                    target.EventName = string.Format(dataCollection.IxriNoSettings.LackQuantitiesProcessCommission, target.EventName, sourceProcess.Identifier);
                                                }

                                                if (!string.IsNullOrEmpty(target.ProcessProjectHashcode))
                                                {
                                                    dataCollection.ProcessProjects[target.ProcessProjectHashcode].Processes.Add(target);
                                                }
                                            }

                                            List<ArticleSummary> articleSummaries = targetDeliveryHelpers.Select(d => { return d.Summary; }).Distinct().ToList();
                                            foreach (ArticleSummary summary in articleSummaries)
                                            {
                                                // Charged amounts are recounted from the serials.
                                                // Example: three articles of one summary where two
                                                // produced serials end at 2, not 3.
                                                summary.ChargedAmount = targetDeliveryHelpers.Where(cd => { return cd.Summary == summary; }).ToList().Count;
                                            }

                                            // Positions are built without working days from the
                                            // summaries that have serials, using the target's
                                            // pricing, tax, currency, discounts and the person's
                                            // rental scale.
                                            List<Position> positions = ProcessController.CreatePositions(dataCollection, target.ProcessType, new List<_WorkingDay>(), target.DayFactorType, target.OverwrittenDayFactor, target.Tax, target.PriceGroup, PricePresentation.GetPricePresentation(dataCollection.Configuration, target.IsGrossPrice), target.Date, InvoicePerson, target.Client, target.Currency, target.CurrencyExchangeFactor, InvoicePerson.Discounts, articleSummaries, null, target.CostCenter, target.CounterCostCenter, target.SourceWarehouse, null, target.DefaultDiscountForFlatRates, target.BillingType, false, false, dataCollection.GetRentalScale(target.Person?.RentalScaleHashcode));
                                            foreach (var serial in targetDeliveryHelpers)
                                            {
                                                // All serials of a summary go to its first matching
                                                // position. The serial comment becomes the position
                                                // info in plain and RTF form.
                                                Position p = positions.FirstOrDefault(pos => { return pos.ArticleSummary == serial.Summary; });
                                                if (p != null)
                                                {
                                                    p.ProcessHashcode = target.Hashcode;
                                                    p.Serials.Add(serial);
                                                    p.Info = serial.Comment;
                                                    p.InfoTranslated = serial.Comment;
                                                    p.FormattedInfo = serial.Comment.GetFormattedRtfString();
                                                }
                                            }

                                            target.Positions.AddRange(positions);

                                            target.HasChanged = true;

                                            dataCollection.Processes.AddUnique(target);
                                            StoringProcessor.HandleStorable(target);
                                            result = target;
                                        }
                                        catch (Exception)
                                        {
                                            // The reserved number is logged as unused before the
                                            // exception is rethrown to the outer handler, which
                                            // only logs it.
                                            ExceptionLog.Log("Identifier " + gn.ToPatternString() + "reserved but process not saved.", dataCollection.Configuration.LogPath);
                                            throw;
                                        }

                                        StoringProcessor.ResetProcessProgressPrecalculated(DataCollection.CurrentInstance, sourceProcess);
                                        if (target != null)
                                        {
                                            StoringProcessor.ResetProcessProgressPrecalculated(DataCollection.CurrentInstance, target);
                                        }
                                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Process);
                                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);

                                        SplashScreenFactory.StopSplashScreen(false);
                                    }
                                }
                                else
                                {
                                    PopupControls.OkDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoArticlesConverted"), dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineMessageNoArticlesConverted"), false);
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    exception.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(false);
                }
            }
            return result;
        }

        #region Extra Mileage

        /// <summary>
        /// Runs the mileage dialog for an article. If saved, it looks up the Confirmation behind
        /// the position: its own process, or the root process when the position belongs to another
        /// variation. When the calculated charged difference is positive, it offers to add a
        /// surcharge position; otherwise it reports that no extra mileage applies. Non-confirmation
        /// roots end silently.
        /// </summary>
        public static void DialogeCalculateSurchagePercentForMileageDifference(DataCollection dataCollection, Window owner, Position position, ArticleInstance articleInstance)
        {
            // Read before the dialog, so the mileage from before any edit is passed on as the
            // source mileage.
            decimal sourceMilage = articleInstance.Mileage;

            ArticleMileAgeAssignmentHandler amaah = new ArticleMileAgeAssignmentHandler(Di.Get<IArticleChooseManager>(), articleInstance, true) { Owner = owner };
            amaah.ShowDialog();
            if (amaah.Saved)
            {
                Process process = position.Process;
                if (process.ProcessVariation != ProcessVariation.Confirmation)
                {
                    process = DataCollection.CurrentInstance.GetProcess(process.RootProcessHashcode);
                }

                if (process != null && process.ProcessVariation == ProcessVariation.Confirmation)
                {
                    decimal oldPercent;
                    decimal newPercent;
                    decimal resultChargedDifference;
                    // Only the charged difference is used here. The old and new percentages are
                    // discarded.
                    ProcessController.CalculateSurchagePercentForMileageDifference(articleInstance, process, sourceMilage, out oldPercent, out newPercent, out resultChargedDifference);
                    if (resultChargedDifference > 0)
                    {
                        if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, dataCollection.GetTranslation("MessageBoxDialogueMessageCreateSurchagePositionForMileage"), dataCollection.GetTranslation("MessageBoxDialogueTitleCreateSurchagePositionForMileage")) == System.Windows.MessageBoxResult.OK)
                        {
                            ProcessController.CreateAddSurchargePositionForMileageUse(articleInstance, position, process, sourceMilage);
                            PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.GetTranslation("MessageBoxDialogueMessageInformationExtraMileageCharged"), dataCollection.GetTranslation("MessageBoxDialogueTitleInformationExtraMileageCharged"));
                        }
                    }
                    else
                    {
                        PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.GetTranslation("MessageBoxDialogueMessageInformationNoExtraMileage"), dataCollection.GetTranslation("MessageBoxDialogueTitleInformationNoExtraMileage"));
                    }
                }
            }
        }
        #endregion
    }
}
