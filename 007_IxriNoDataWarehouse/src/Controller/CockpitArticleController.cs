/*
 * Builds the rows of a rental-article cockpit: one group per rental article summary, each holding
 * one entry per matching article instance, with per-group counts. GenerateData loads the
 * summaries, all their processes in one lookup and all notices, then filters each summary's
 * instances by client, warehouse and serial number. For each instance it attaches the newest open
 * confirmation (if the instance is available) or the newest delivery note (if it is out). It does
 * this through the two helper methods, which set the dates and blinking flags and report whether
 * the instance counts as commissioned or overdue. Status, note, assignment and blinking filters
 * then decide which entries stay, and colour flags are set from the final status.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Holds no state of its own; every result depends on the passed DataCollection and on
    /// DateTime.Now at call time.
    /// </summary>
    public static class CockpitArticleController
    {
        #region Constants

        /// <summary>
        /// Matched against a notice category name to pick the notice whose date becomes the
        /// confirmed return date of an out article.
        /// </summary>
        public const string CONFIRMED_RETURN_DATE_KEYWORD = "Bestätigtes Rückholdatum";

        #endregion Constants

        #region Methods

        /// <summary>
        /// Null or empty filter lists mean no filtering, except as noted at each filter. The result
        /// lists groups in the order of the summaries' CommonName. A group is only returned when at
        /// least one of its entries passes every filter.
        /// </summary>
        public static List<CockpitArticleParent> GenerateData(DataCollection dataCollection, List<Client> selectedClients = null, List<Client> selectedCurrentClients = null, List<BaseArticleGroup> selectedArticleGroups = null,
            List<CockpitArticleStatus> selectedStatus = null, List<CockpitArticleNote> selectedNotes = null, List<Warehouse> selectedWarehouses = null, List<Assignment> selectedAssignments = null, string searchText = null, string searchSerialNumber = null,
            int daysDeliveryDateBlinking = 0, int daysReturnDeliveryDateBlinking = 0, bool showBlinkingOnly = false)
        {
            //// 1. Load ArticleSummaries
            // Load all article summaries of the selected article groups

            var cockpitArticleParents = new List<CockpitArticleParent>();

            // Collected first and narrowed afterwards, so both loading branches end in the same
            // list.
            var articleSummaries = new List<ArticleSummary>();

            // Without selected groups one filter call covers all summaries; otherwise one call is
            // made per group and the results are concatenated.
            if (selectedArticleGroups == null || selectedArticleGroups.Count == 0)
            {
                articleSummaries = Filter.ArticleSummarySqlFilter.Filter(dataCollection, searchText, null, null, null, null, null, null, false, null, null, 0);
            }
            else
            {
                foreach (var articleGroup in selectedArticleGroups)
                {
                    // The as-cast yields null for any entry that is not an ArticleGroup.
                    articleSummaries.AddRange(Filter.ArticleSummarySqlFilter.Filter(dataCollection, searchText, articleGroup as ArticleGroup, null, null, null, null, null, false, null, null, 0));
                }
            }
            // Only regular rental articles remain, and their CommonName order becomes the order of
            // the returned groups.
            articleSummaries = articleSummaries.Where(a => a.ArticleType == Models.Enum.ArticleType.Rental && a.ArticleVariation == Models.Enum.ArticleVariation.Regular).OrderBy(a => a.CommonName).ToList();

            //// 2. Load processes for article summaries
            // Get all ArticleInstances from the ArticleSummaries
            // Get ProcessDictionary for article instances

            var processDictionary = dataCollection.GetProcessesForArticles(articleSummaries.SelectMany(s => s.ArticleInstances).ToList());

            //// 3. Load notice
            // Get all Notices

            var notices = new List<Notice>();
            // Every notice is loaded once and matched to processes in memory further down.
            notices = dataCollection.GenericStorableController.LoadAll<Notice>(Core.Storing.Models.LoadingOptions.Default, null, null, true);
            // Newest first, so each later FirstOrDefault over the notices picks the most recently
            // created match.
            notices = notices.OrderByDescending(n => n.Created).ToList();

            // Each remaining summary becomes at most one group.
            foreach (var stock in articleSummaries)
            {
                var articleInstances = stock.ArticleInstances;

                if (articleInstances != null && articleInstances.Count > 0)
                {
                    // Archived instances never appear, nor are they counted below except in
                    // articleCount.
                    articleInstances = articleInstances.Where(a => a.IsArchived == false).ToList();

                    // Instances without an owning client always pass. A non-null but empty
                    // selectedClients keeps only those instances.
                    articleInstances = articleInstances.Where(a => selectedClients == null || a.OwningClient == null || selectedClients.Contains(a.OwningClient)).ToList();

                    if (selectedCurrentClients != null && selectedCurrentClients.Count > 0)
                    {
                        // An instance with no current client is matched by its owning client
                        // instead, so items still at their owner's site stay visible.
                        articleInstances = articleInstances.Where(a => selectedCurrentClients.Contains(a.CurrentClient) || (a.CurrentClient == null && selectedCurrentClients.Contains(a.OwningClient))).ToList();
                    }
                    if (selectedWarehouses != null && selectedWarehouses.Count > 0)
                    {
                        articleInstances = articleInstances.Where(a => selectedWarehouses.Contains(a.Warehouse)).ToList();
                    }
                    if (string.IsNullOrWhiteSpace(searchSerialNumber) == false)
                    {
                        // Only the stored serial number is lower-cased; searchSerialNumber is
                        // compared unchanged, so it must be given in lower case to match.
                        articleInstances = articleInstances.Where(a => a.SerialNumber != null && a.SerialNumber.ToLower() == searchSerialNumber).ToList();
                    }

                    // Summaries left with no instances after filtering produce no group.
                    if (articleInstances.Count > 0)
                    {
                        var cockpitArticles = new List<CockpitArticle>();

                        string articleName = stock.CommonName;
                        // Taken from the unfiltered instance list, while every other count below
                        // uses the filtered list.
                        int articleCount = stock.ArticleInstances.Count;
                        // The three counts split the filtered instances without overlap. For
                        // example, two available intact, one available broken and two out give
                        // available 2, broken 1, not available 2.
                        int availableCount = articleInstances.Where(a => a.IsAvailable == true && a.IsBroken == false).ToList().Count;
                        int notAvailableCount = articleInstances.Where(a => a.IsAvailable == false).ToList().Count;
                        int brokenCount = articleInstances.Where(a => a.IsBroken == true && a.IsAvailable == true).ToList().Count;
                        // Incremented per instance below. Each commissioned instance is also
                        // removed from availableCount.
                        int comissionedCount = 0;
                        int overDueCount = 0;

                        foreach (var item in articleInstances)
                        {
                            // Cleared by any failing filter; only entries still true are added to
                            // the group.
                            var IsAjusted = true;
                            CockpitArticleNote? note = null;
                            CockpitArticleStatus? status = null;

                            if (item.IsAvailable == true)
                            {
                                status = CockpitArticleStatus.Free;
                            }
                            else if (item.IsAvailable == false)
                            {
                                status = CockpitArticleStatus.Out;
                            }

                            // The note only reflects the broken flag; the status is set
                            // independently.
                            if (item.IsBroken)
                            {
                                note = CockpitArticleNote.Maintenance;
                            }

                            // Filled with the instance data first; process-related fields are
                            // added below only when the instance has processes.
                            var cockpitArticle = new CockpitArticle
                            {
                                SummaryHashcode = item.SummaryHashcode,
                                ClientName = item.OwningClient?.Company,
                                CurrentClient = item.CurrentClient?.Company,
                                Shortname = item.Summary.Shortname,
                                SerialNumber = item.SerialNumber,
                                ArticleName = item.Summary.Name,
                                Status = status,
                                Note = note,
                                Warehouse = item.Warehouse?.ToString(),
                                RepairedByDate = item.RepairedByDate
                            };

                            // Instances without any process skip this block, including the status
                            // and note filters at its end, so those filters never hide them.
                            if (processDictionary.ContainsKey(item))
                            {
                                var processes = processDictionary[item];

                                // Deleted, archived and cancelled processes are ignored; the
                                // newest-first order makes FirstOrDefault below pick the latest
                                // one.
                                processes = processes.Where(p => p.IsDeleted == false && p.IsArchived == false && p.IsCancelled == false).ToList();
                                processes = processes.OrderByDescending(p => p.Date).ToList();

                                Process process = null;

                                // An available instance can only be commissioned by a future
                                // confirmation; an out instance is tracked by its delivery note.
                                if (item.IsAvailable == true)
                                {
                                    // A confirmation counts only if its last working day is still
                                    // in the future; one without a last working day is dropped.
                                    var possibleConfirmations = processes.Where(p =>
                                    {
                                        if (p.ProcessVariation == Models.Enum.ProcessVariation.Confirmation)
                                        {
                                            if (p.LastWorkingDay.HasValue)
                                            {
                                                return p.LastWorkingDay.Value > DateTime.Now;
                                            }
                                        }
                                        return false;
                                    }).ToList();

                                    var validatedConfirmations = new List<Process>();
                                    // A confirmation that already has a delivery note created from
                                    // it (its SourceProcessHashcode points back) is no longer
                                    // pending and is dropped.
                                    foreach (var confirmation in possibleConfirmations)
                                    {
                                        if (!processes.Any(p => p.ProcessVariation == Models.Enum.ProcessVariation.DeliveryNote && p.SourceProcessHashcode == confirmation.Hashcode))
                                        {
                                            validatedConfirmations.Add(confirmation);
                                        }
                                    }

                                    validatedConfirmations = validatedConfirmations.OrderByDescending(p => p.Date).ToList();

                                    // The newest pending confirmation, or null when none is left.
                                    process = validatedConfirmations.FirstOrDefault();

                                    // On success the helper has set the status to Comissioned, so
                                    // the instance moves from the available count to the
                                    // commissioned count. For example, available 3 becomes 2 and
                                    // commissioned becomes 1.
                                    if (SetConfirmationProcessInfos(ref cockpitArticle, process, daysDeliveryDateBlinking))
                                    {
                                        comissionedCount++;
                                        availableCount--;
                                    }
                                }
                                else
                                {
                                    // The latest delivery note for an out instance; null when
                                    // there is none.
                                    process = processes.FirstOrDefault(p => p.ProcessVariation == Models.Enum.ProcessVariation.DeliveryNote);

                                    // True when the return date is today or already past.
                                    if (SetDeliveryProcessInfos(ref cockpitArticle, process, daysReturnDeliveryDateBlinking))
                                    {
                                        overDueCount++;
                                    }
                                }

                                // Both branches may leave process null, and a process without a
                                // person gets no customer, assignment or notice data.
                                if (process != null && process.Person != null)
                                {
                                    // Looks the person up by the process person's SourceHashcode.
                                    // When nothing is found, the copy stored on the process is
                                    // used instead.
                                    var person = dataCollection.GetPerson(process.Person != null ? process.Person.SourceHashcode : process.Person.Hashcode, true);

                                    if (person == null)
                                    {
                                        person = process.Person;
                                    }

                                    if (person.Assignment != null)
                                    {
                                        cockpitArticle.Assignment = person.Assignment.ToString();

                                        // With a non-empty selectedAssignments, only entries whose
                                        // person's assignment is listed stay. Persons without an
                                        // assignment are not filtered here.
                                        if (selectedAssignments == null || (selectedAssignments != null && selectedAssignments.Count > 0 && selectedAssignments.Contains(person.Assignment) == false))
                                        {
                                            IsAjusted = false;
                                        }
                                    }
                                    cockpitArticle.Process = process;
                                    cockpitArticle.ProcessIsSet = true;
                                    cockpitArticle.ProcessIdentifier = process.Identifier;
                                    cockpitArticle.Agent = process.Agent?.LastnameFirstname;
                                    cockpitArticle.ProcessLastModifiedBy = process.LastModifiedBy?.LastnameFirstname;
                                    cockpitArticle.ProcessChanged = process.Changed;

                                    // Built from the person stored on the process, not the
                                    // looked-up one.
                                    StringBuilder stringBuilderCustomer = new StringBuilder();

                                    if (!string.IsNullOrEmpty(process.Person.Company))
                                    {
                                        stringBuilderCustomer.AppendLine(process.Person.Company);
                                    }
                                    if (!string.IsNullOrEmpty(process.Person.Tel))
                                    {
                                        stringBuilderCustomer.AppendLine(process.Person.Tel);
                                    }
                                    if (!string.IsNullOrEmpty(process.Person.Email))
                                    {
                                        stringBuilderCustomer.AppendLine(process.Person.Email);
                                    }
                                    // Trimming CR and LF removes the line break left by the last
                                    // AppendLine, and yields an empty string when no part was set.
                                    cockpitArticle.Customer = stringBuilderCustomer.ToString().Trim(new char[] { '\r', '\n' });

                                    StringBuilder stringBuilderPlace = new StringBuilder();

                                    var shippingAddress = process.ShippingAddress;
                                    // DeliveryAddress stays unset when the process has no shipping
                                    // address.
                                    if (shippingAddress != null)
                                    {
                                        if (!string.IsNullOrEmpty(shippingAddress.Company))
                                        {
                                            stringBuilderPlace.AppendLine(shippingAddress.Company);
                                        }
                                        if (!string.IsNullOrEmpty(shippingAddress.Street))
                                        {
                                            stringBuilderPlace.AppendLine(shippingAddress.Street);
                                        }
                                        if (!string.IsNullOrEmpty(shippingAddress.Zipcode))
                                        {
                                            // Zipcode and city are appended on the same final
                                            // line, after company and street lines.
                                            stringBuilderPlace.Append(shippingAddress.Zipcode);
                                        }
                                        if (!string.IsNullOrEmpty(shippingAddress.City))
                                        {
                                            stringBuilderPlace.Append(shippingAddress.City);
                                        }
                                        cockpitArticle.DeliveryAddress = stringBuilderPlace.ToString().Trim(new char[] { '\r', '\n' });
                                    }

                                    // Delivery/Pickup notice --------
                                    process.Notices = notices.Where(n => n.OwnerHashcode == process.Hashcode).ToList();

                                    // The newest notice of the confirmed-return-date category
                                    // wins; only that category supplies ConfirmedReturnDate.
                                    cockpitArticle.Notice = process.Notices.FirstOrDefault(n => n.NoticeCategory != null && n.NoticeCategory.Name == CONFIRMED_RETURN_DATE_KEYWORD);

                                    if (cockpitArticle.Notice == null)
                                    {
                                        // Without such a notice, the newest notice of any category
                                        // for this process is shown, and no confirmed return date
                                        // is set.
                                        cockpitArticle.Notice = notices.FirstOrDefault(n => n.OwnerHashcode == process.Hashcode);
                                    }
                                    else
                                    {
                                        cockpitArticle.ConfirmedReturnDate = cockpitArticle.Notice.Date;
                                    }

                                    // When the process has no notice at all, a new in-memory
                                    // notice already bound to the process is attached. It is not
                                    // stored here.
                                    if (cockpitArticle.Notice == null)
                                    {
                                        cockpitArticle.Notice = new Notice();
                                        cockpitArticle.Notice.IsLoaded = true;
                                        cockpitArticle.Notice.OwnerType = Models.Enum.OwnerType.Process;
                                        cockpitArticle.Notice.OwnerHashcode = process.Hashcode;
                                    }
                                }

                                // Applied after SetConfirmationProcessInfos, so an available
                                // instance with a pending confirmation is matched as Comissioned,
                                // not Free.
                                if (selectedStatus != null && selectedStatus.Count > 0 && selectedStatus.Contains(cockpitArticle.Status) == false)
                                {
                                    IsAjusted = false;
                                }

                                if (selectedNotes != null && selectedNotes.Count > 0 && selectedNotes.Contains(cockpitArticle.Note) == false)
                                {
                                    IsAjusted = false;
                                }
                            }

                            // Wenn Rückholdatum vorhanden, dann soll nichts andere angezeigt werden.
                            if (cockpitArticle.Status == CockpitArticleStatus.Out && cockpitArticle.ConfirmedReturnDate.HasValue)
                            {
                                cockpitArticle.DaysTilReturnDeliveryDateBlinking = false;
                                cockpitArticle.IsWhite = true;
                            }
                            else if ((cockpitArticle.Status == CockpitArticleStatus.Free || cockpitArticle.Status == CockpitArticleStatus.Comissioned) && cockpitArticle.Note == CockpitArticleNote.Maintenance)
                            {
                                cockpitArticle.IsOrange = true;
                            }
                            else
                            {
                                if (cockpitArticle.Status == CockpitArticleStatus.Free)
                                {
                                    cockpitArticle.IsGreen = true;
                                }
                                else if (cockpitArticle.Status == CockpitArticleStatus.Comissioned)
                                {
                                    cockpitArticle.IsYellow = true;
                                }
                                else if (cockpitArticle.Status == CockpitArticleStatus.Out)
                                {
                                    cockpitArticle.IsRed = true;
                                }
                            }

                            // Keeps only entries that blink for either the delivery or the return
                            // date.
                            if (showBlinkingOnly == true && cockpitArticle.DaysTilDeliveryDateBlinking == false && cockpitArticle.DaysTilReturnDeliveryDateBlinking == false)
                            {
                                IsAjusted = false;
                            }

                            if (IsAjusted)
                            {
                                cockpitArticles.Add(cockpitArticle);
                            }
                        }

                        // The counts above include instances hidden by the later filters; only the
                        // entry list reflects them.
                        if (cockpitArticles.Count > 0)
                        {
                            var cockpitArticleParent = new CockpitArticleParent();
                            // Ordered by status descending in enum order, then nearest return
                            // date, then nearest delivery date, then note descending.
                            cockpitArticleParent.CockpitArticles = cockpitArticles.OrderByDescending(c => c.Status).ThenBy(c => c.DaysTilReturnDeliveryDate).ThenBy(c => c.DaysTilDeliveryDate).ThenByDescending(c => c.Note).ToList();
                            cockpitArticleParent.ArticleName = articleName;
                            cockpitArticleParent.ArticleCount = articleCount;
                            cockpitArticleParent.AvailableCount = availableCount;
                            cockpitArticleParent.NotAvailableCount = notAvailableCount;
                            cockpitArticleParent.ComissionedCount = comissionedCount;
                            cockpitArticleParent.BrokenCount = brokenCount;
                            cockpitArticleParent.OverDueCount = overDueCount;
                            cockpitArticleParents.Add(cockpitArticleParent);
                        }
                    }
                }
            }

            return cockpitArticleParents;
        }

        /// <summary>
        /// Sets the return date from the delivery note's last working day. Returns true (overdue)
        /// when that date is today or past. Null, non-delivery-note processes and processes without
        /// a last working day leave the entry unchanged and return false.
        /// </summary>
        public static bool SetDeliveryProcessInfos(ref CockpitArticle cockpitArticle, Process process, int daysAlarm)
        {
            var outOver = false;

            if (process != null && process.ProcessVariation == Models.Enum.ProcessVariation.DeliveryNote)
            {
                if (process.LastWorkingDay.HasValue)
                {
                    cockpitArticle.ReturnDeliveryDate = process.LastWorkingDay;
                    if (cockpitArticle.ReturnDeliveryDate != null)
                    {
                        // Convert.ToInt32 on a double rounds to the nearest integer. For example,
                        // 2.6 days gives 3, and -0.4 days gives 0, which already counts as overdue
                        // below.
                        cockpitArticle.DaysTilReturnDeliveryDate = Convert.ToInt32((cockpitArticle.ReturnDeliveryDate.Value - DateTime.Now).TotalDays);
                        // Blinks when the return date is at most daysAlarm days away, and also
                        // once it is past. For example, with daysAlarm 3, dates 3 days ahead or 1
                        // day overdue blink, while one 4 days ahead does not.
                        if (cockpitArticle.DaysTilReturnDeliveryDate <= daysAlarm && cockpitArticle.IsWhite == false)
                        {
                            cockpitArticle.DaysTilReturnDeliveryDateBlinking = true;
                        }
                        else
                        {
                            cockpitArticle.DaysTilReturnDeliveryDateBlinking = false;
                        }

                        // Zero or negative days mean the return date has been reached, which the
                        // caller counts in overDueCount.
                        if (cockpitArticle.DaysTilReturnDeliveryDate <= 0)
                        {
                            outOver = true;
                        }
                    }
                }
            }

            return outOver;
        }

        /// <summary>
        /// Marks the entry as commissioned and fills the delivery date from a confirmation. Returns
        /// true only when a date could be found, so a confirmation without any date still changes
        /// the status but is not counted as commissioned by the caller.
        /// </summary>
        public static bool SetConfirmationProcessInfos(ref CockpitArticle cockpitArticle, Process process, int daysBlinking)
        {
            var set = false;

            if (process != null && process.ProcessVariation == Models.Enum.ProcessVariation.Confirmation)
            {
                cockpitArticle.Status = CockpitArticleStatus.Comissioned;
                DateTime? deliveryDate = null;
                deliveryDate = process.DeliveryDate;
                // A missing delivery date falls back to the first working day of the confirmation.
                if (deliveryDate == null)
                {
                    deliveryDate = process.FirstWorkingDay;
                }
                if (deliveryDate != null)
                {
                    cockpitArticle.DeliveryDate = deliveryDate;
                    // Rounded to the nearest whole day with Convert.ToInt32, as for the return
                    // date.
                    cockpitArticle.DaysTilDeliveryDate = Convert.ToInt32((deliveryDate.Value - DateTime.Now).TotalDays);
                    // Blinks when the delivery is at least daysBlinking days away. With
                    // daysBlinking 0, a delivery 2 days ahead blinks, while one at -1 day does
                    // not.
                    if (cockpitArticle.DaysTilDeliveryDate >= daysBlinking)
                    {
                        cockpitArticle.DaysTilDeliveryDateBlinking = true;
                    }
                    else
                    {
                        cockpitArticle.DaysTilDeliveryDateBlinking = false;
                    }

                    // Only reached with a date, so the caller's counts change only for dated
                    // confirmations.
                    set = true;
                }
            }

            return set;
        }

        #endregion Methods
    }
}
