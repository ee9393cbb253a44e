/*
 * Builds the rows of a production monitor from open, partially packed and packed order
 * confirmations. The nested controller selects confirmations due in a date range, skips locked
 * ones, and turns their positions from the chosen article groups into rows. Depending on the
 * presentation, rows are merged per article or kept per position. Each row's read-only properties
 * derive their display text from its Process and ArticleSummary, falling back to empty strings
 * when these are null.
 */
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// One monitor row. Process and ArticleSummary are set by the controller, while Amount and
    /// HighlightingColor are filled in as positions are added.
    /// </summary>
    public class ProductionMonitorHelper
    {
        public Process Process { get; set; } = null;
        public ArticleSummary ArticleSummary { get; set; } = null;
        public DateTime? DeliveryDate
        {
            get
            {
                DateTime? value = null;
                if (this.Process != null)
                {
                    value = this.Process.DeliveryDate;
                }
                return value;
            }
        }
        public int Amount { get; set; } = 0;
        public string ArticleName
        {
            get
            {
                string value = "";
                if (this.ArticleSummary != null)
                {
                    value = this.ArticleSummary.Name;
                }
                return value;
            }
        }
        /// <summary>
        /// Shows the company name when one is set and otherwise falls back to the person's
        /// ToString. It returns an empty string when there is no process or person.
        /// </summary>
        public string CustomerName
        {
            get
            {
                string value = "";
                if (this.Process != null && this.Process.Person != null)
                {
                    if (string.IsNullOrEmpty(this.Process.Person.Company))
                    {
                        value = this.Process.Person.ToString();
                    }
                    else
                    {
                        value = this.Process.Person.Company;
                    }
                }
                return value;
            }
        }
        public string Comment
        {
            get
            {
                string value = "";
                if (this.Process != null)
                {
                    value = this.Process.Comment;
                }
                return value;
            }
        }
        /// <summary>
        /// Collapses the comment element whenever Comment is null or empty, including the case
        /// where no process is set.
        /// </summary>
        public Visibility CommentVisibility
        {
            get
            {
                if (string.IsNullOrEmpty(this.Comment))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public string ProcessState
        {
            get
            {
                string value = "";
                if (this.Process != null)
                {
                    value = this.Process.ProcessStatus.ToString();
                }
                return value;
            }
        }
        public SolidColorBrush HighlightingColor { get; set; } = null;

        public static class ProductionMonitorController
        {
            /// <summary>
            /// Returns an empty list unless all arguments are set and at least one article group is
            /// given. Every row that is returned has both Process and ArticleSummary assigned.
            /// </summary>
            public static List<ProductionMonitorHelper> GetProductionMonitorHelper(
                DataCollection dataCollection,
                ProductionMonitorPresentation presentation,
                SpecialDateRelativeToToday specialDate,
                List<ArticleGroup> articleGroups)
            {
                List<ProductionMonitorHelper> productionMonitorHelpers = new List<ProductionMonitorHelper>();
                if (dataCollection != null && presentation != null && specialDate != null && articleGroups != null && articleGroups.Count > 0)
                {
                    // GetStart and GetEnd are called with null, and the resulting bounds are
                    // inclusive at both ends. Confirmations without a delivery date are excluded.
                    var startTime = specialDate.GetStart(null);
                    var endTime = specialDate.GetEnd(null);

                    int totalResults;
                    ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null, null, new List<ProcessVariation> { ProcessVariation.Confirmation }, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out totalResults);

                    var orderConfirmations = dataCollection.Processes.Where(p => p.ProcessVariation == ProcessVariation.Confirmation && p.ProcessStatus.In(ProcessStatus.Open, ProcessStatus.PartialPacked, ProcessStatus.Packed) && p.DeliveryDate != null && p.DeliveryDate >= startTime && p.DeliveryDate <= endTime).ToList();

                    SynchronizingLogDataAccessObject syncLogDao = new SynchronizingLogDataAccessObject(dataCollection);
                    string user = null;
                    // Confirmations that the sync log reports as locked are dropped before their
                    // positions are loaded.
                    orderConfirmations = orderConfirmations.Where(p => !syncLogDao.ObjectIsLocked(p, ref user)).ToList();

                    // Positions are loaded for all remaining confirmations in one call, before the
                    // loop reads orderConfirmation.Positions.
                    Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, orderConfirmations, false, false, false);
                    foreach (Process orderConfirmation in orderConfirmations)
                    {
                        foreach (Position position in orderConfirmation.Positions)
                        {
                            if (position.ArticleSummary != null && articleGroups.Contains(position.ArticleSummary.ArticleGroup))
                            {
                                ProductionMonitorHelper helper = null;
                                // In Grouped mode the first row for an article summary absorbs
                                // every later position of that article. For example, 3 and 2 of
                                // the same article on two confirmations become one row with Amount
                                // 5. That row keeps the first confirmation as its Process, so its
                                // status and date drive its colour and sort position.
                                if (presentation == ProductionMonitorPresentation.Grouped)
                                {
                                    helper = productionMonitorHelpers.FirstOrDefault(h => h.ArticleSummary == position.ArticleSummary);
                                }
                                if (helper == null)
                                {
                                    // In Detailed and DetailedOpen modes, helper stays null, so
                                    // each qualifying position gets its own row. DetailedOpen
                                    // additionally drops positions of Packed confirmations.
                                    if (presentation != ProductionMonitorPresentation.DetailedOpen || (presentation == ProductionMonitorPresentation.DetailedOpen && orderConfirmation.ProcessStatus.In(ProcessStatus.Open, ProcessStatus.PartialPacked)))
                                    {
                                        helper = new ProductionMonitorHelper();
                                        helper.Process = orderConfirmation;
                                        helper.ArticleSummary = position.ArticleSummary;
                                        helper.Amount = Convert.ToInt32(position.ChargedAmount);
                                        // The detailed modes colour each row by its confirmation's
                                        // status. Grouped rows always get the neutral colour, even
                                        // when the first confirmation is packed.
                                        if (presentation.In(ProductionMonitorPresentation.Detailed, ProductionMonitorPresentation.DetailedOpen))
                                        {
                                            if (orderConfirmation.ProcessStatus == ProcessStatus.Open)
                                            {
                                                helper.HighlightingColor = Process.Color_eeeeee;
                                            }
                                            else if (orderConfirmation.ProcessStatus == ProcessStatus.PartialPacked)
                                            {
                                                helper.HighlightingColor = Process.Color_eccc1d;
                                            }
                                            else if (orderConfirmation.ProcessStatus == ProcessStatus.Packed)
                                            {
                                                helper.HighlightingColor = Process.Color_7cd54c;
                                            }
                                        }
                                        else
                                        {
                                            helper.HighlightingColor = Process.Color_eeeeee;
                                        }
                                        productionMonitorHelpers.Add(helper);
                                    }
                                }
                                else
                                {
                                    // Only reached in Grouped mode, where the existing row's
                                    // amount is increased instead of a new row being added.
                                    helper.Amount += Convert.ToInt32(position.ChargedAmount);
                                }
                            }
                        }
                    }
                }
                // Sorting on descending booleans puts partially packed rows first, then open rows,
                // then packed rows. Within each group, the earliest delivery date comes first, and
                // for equal dates the most recently created confirmation comes first.
                productionMonitorHelpers = productionMonitorHelpers
                    .OrderByDescending(h => h.Process?.ProcessStatus == ProcessStatus.PartialPacked)
                    .ThenByDescending(h => h.Process?.ProcessStatus == ProcessStatus.Open)
                    .ThenByDescending(h => h.Process?.ProcessStatus == ProcessStatus.Packed)
                    .ThenBy(h => h.DeliveryDate)
                    .ThenByDescending(h => h.Process?.Created)
                    .ToList();
                return productionMonitorHelpers;
            }
        }
    }
}
