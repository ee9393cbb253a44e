/*
 * Computes the display columns and derived values a process shows in lists and exports: shipping
 * and working-day ranges, picking-day text, receipt fields, price and contribution-margin figures,
 * cash-discount (skonto) dates and values, and payment-day counts. Most getters compute their
 * value on every read from other members of the partial Process class, such as WorkingDays,
 * Positions, Payment and the precalculated totals. They return an empty string when a date is
 * missing or the current user lacks the PROCESS/READ_PRICES right. The *Precalculated string
 * properties prefer a live result from WorkingDays and fall back to a stored value only when that
 * list is null or empty. The related collections (timetable, documents, images, notices, packlist
 * articles) are assigned through SetPropertyField of the base class.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
    {
        /// <summary>
        /// Latest end date among working days of type Shipping, Charged or Uncharged, or null when
        /// WorkingDays is null or holds none of those types.
        /// </summary>
        public DateTime? LastCustomerShippingDay
        {
            get
            {
                DateTime? result = null;
                if (WorkingDays != null)
                {
                    // The count check avoids calling First on an empty sequence, which would
                    // throw; with no matching days the result stays null.
                    if (WorkingDays.Count(wd => wd.WorkingDayType == WorkingDayType.Shipping || wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged) > 0)
                    {
                        // Sorting by EndDate descending and taking the first gives the maximum
                        // EndDate. For example, end dates on days 3, 9 and 5 yield day 9.
                        result = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Shipping || wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged).OrderByDescending(w => w.EndDate).ToList().First().EndDate;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Short date text of FirstCustomerShippingDay, or empty when it is null; the format comes
        /// from Configuration.Instance.
        /// </summary>
        public string FirstCustomerShippingDayColumn
        {
            get
            {
                if (FirstCustomerShippingDay == null)
                {
                    return string.Empty;
                }

                return ((DateTime)FirstCustomerShippingDay).ToString(Configuration.Instance.DateFormat.ShortDateFormat);
            }
        }

        public string LastCustomerShippingDayColumn
        {
            get
            {
                if (LastCustomerShippingDay == null)
                {
                    return string.Empty;
                }

                return ((DateTime)LastCustomerShippingDay).ToString(Configuration.Instance.DateFormat.ShortDateFormat);
            }
        }

        /// <summary>
        /// Same source date as FirstCustomerShippingDayColumn, formatted with the full DateFormat
        /// pattern instead of ShortDateFormat.
        /// </summary>
        public string FirstCustomerShippingDayHourlyColumn
        {
            get
            {
                if (FirstCustomerShippingDay == null)
                {
                    return string.Empty;
                }

                return ((DateTime)FirstCustomerShippingDay).ToString(Configuration.Instance.DateFormat.DateFormat);
            }
        }

        /// <summary>
        /// Full-format counterpart of LastCustomerShippingDayColumn; empty when no Shipping,
        /// Charged or Uncharged day exists.
        /// </summary>
        public string LastCustomerShippingDayHourlyColumn
        {
            get
            {
                if (LastCustomerShippingDay == null)
                {
                    return string.Empty;
                }

                return ((DateTime)LastCustomerShippingDay).ToString(Configuration.Instance.DateFormat.DateFormat);
            }
        }

        /// <summary>
        /// Full-format text of FirstWorkingDay, shown only for the six process types listed below;
        /// any other type yields an empty string even when a date is set.
        /// </summary>
        public string FirstWorkingDayColumn
        {
            get
            {
                string result = string.Empty;
                if (FirstWorkingDay != null)
                {
                    if (ProcessType == ProcessType.RentalProcess ||
                        ProcessType == ProcessType.InstallationProcess ||
                        ProcessType == ProcessType.ManufacturingProcess ||
                        ProcessType == ProcessType.AbsenceProcess ||
                        ProcessType == ProcessType.CharterProcess ||
                        ProcessType == ProcessType.ServiceProcess)
                    {
                        // The format here is read through the Configuration member, not through
                        // Configuration.Instance as in the customer shipping columns.
                        result = ((DateTime)FirstWorkingDay).ToString(Configuration.DateFormat.DateFormat);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Mirror of FirstWorkingDayColumn for LastWorkingDay, with the same process-type filter.
        /// </summary>
        public string LastWorkingDayColumn
        {
            get
            {
                string result = string.Empty;
                if (LastWorkingDay != null)
                {
                    if (ProcessType == ProcessType.RentalProcess ||
                        ProcessType == ProcessType.InstallationProcess ||
                        ProcessType == ProcessType.ManufacturingProcess ||
                        ProcessType == ProcessType.AbsenceProcess ||
                        ProcessType == ProcessType.CharterProcess ||
                        ProcessType == ProcessType.ServiceProcess)
                    {
                        result = ((DateTime)LastWorkingDay).ToString(Configuration.DateFormat.DateFormat);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Short-date variant of FirstWorkingDayColumn, using ShortDateFormat with the same null
        /// and process-type rules.
        /// </summary>
        public string FirstWorkingDayDateColumn
        {
            get
            {
                string result = string.Empty;
                if (FirstWorkingDay != null)
                {
                    if (ProcessType == ProcessType.RentalProcess ||
                        ProcessType == ProcessType.InstallationProcess ||
                        ProcessType == ProcessType.ManufacturingProcess ||
                        ProcessType == ProcessType.AbsenceProcess ||
                        ProcessType == ProcessType.CharterProcess ||
                        ProcessType == ProcessType.ServiceProcess)
                    {
                        result = ((DateTime)FirstWorkingDay).ToString(Configuration.DateFormat.ShortDateFormat);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Short-date variant of LastWorkingDayColumn under the same rules.
        /// </summary>
        public string LastWorkingDayDateColumn
        {
            get
            {
                string result = string.Empty;
                if (LastWorkingDay != null)
                {
                    if (ProcessType == ProcessType.RentalProcess ||
                        ProcessType == ProcessType.InstallationProcess ||
                        ProcessType == ProcessType.ManufacturingProcess ||
                        ProcessType == ProcessType.AbsenceProcess ||
                        ProcessType == ProcessType.CharterProcess ||
                        ProcessType == ProcessType.ServiceProcess)
                    {
                        result = ((DateTime)LastWorkingDay).ToString(Configuration.DateFormat.ShortDateFormat);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Text for the Picking working days. When WorkingDays has entries, the text is always
        /// rebuilt from it by WorkingDay.GetWorkingDaysTimeSpanString.
        /// </summary>
        public string PickingWorkingDaysPrecalculated
        {
            get
            {
                string result = string.Empty;
                // A value stored through the setter is used only when WorkingDays is null or
                // empty. Once working days are loaded, the stored value is ignored.
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    // If WorkingDays has entries but none are Picking, an empty list is passed to
                    // the helper and the stored value is still not consulted.
                    result = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Picking).ToList(), false);
                }
                else if (!string.IsNullOrEmpty(_pickingWorkingDaysPrecalculated))
                {
                    result = _pickingWorkingDaysPrecalculated;
                }

                return result;
            }
            // Stores the fallback text returned while no working days are loaded.
            set
            {
                _pickingWorkingDaysPrecalculated = value;
            }
        }

        /// <summary>
        /// Day-by-day text of the Picking working days: empty with no picking days, one short date
        /// for a single day, "first - last" for a continuous run, and two groups joined by " | "
        /// otherwise.
        /// </summary>
        public string PickingWorkingDaysDaylyColumn
        {
            get
            {
                string result = string.Empty;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    // Sorting by Date first means First() and Last() below give the earliest start
                    // and latest entry.
                    List<WorkingDay> workingDaysPreprocessed = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Picking).OrderBy(wd => wd.Date).ToList();
                    if (workingDaysPreprocessed.Count > 0)
                    {
                        // With exactly one picking day, the else branch prints only its Date;
                        // EndDate is not shown.
                        if (workingDaysPreprocessed.Count > 1)
                        {
                            // Continuity is decided by WorkingDay.PeriodIsContinuous over the
                            // whole sorted list. A range prints the first Date and the last
                            // EndDate.
                            if (WorkingDay.PeriodIsContinuous(workingDaysPreprocessed))
                            {
                                // Everything is fine, the array is continuous. This is the simple case
                                result =
                                    string.Format("{0} - {1}", workingDaysPreprocessed.First().Date.ToString(Configuration.DateFormat.ShortDateFormat), workingDaysPreprocessed.Last().EndDate.ToString(Configuration.DateFormat.ShortDateFormat));
                            }
                            else
                            {
                                // build a buffer array now with those dates that are continuous and those dates that are not

                                StringBuilder stringBuilder = new StringBuilder();

                                // continuedTimeArray collects days whose sorted prefix still
                                // passes the continuity test; brokenTimeArray collects the rest.
                                List<WorkingDay> continuedTimeArray = new List<WorkingDay>();
                                List<WorkingDay> brokenTimeArray = new List<WorkingDay>();

                                List<WorkingDay> checkArray = new List<WorkingDay>();

                                // Each day is appended to checkArray and the whole prefix up to
                                // that day is tested again, so sorting by Date beforehand decides
                                // which group each day lands in.
                                foreach (WorkingDay wd in workingDaysPreprocessed)
                                {
                                    checkArray.Add(wd);
                                    if (WorkingDay.PeriodIsContinuous(checkArray))
                                    {
                                        continuedTimeArray.Add(wd);
                                    }
                                    else
                                    {
                                        brokenTimeArray.Add(wd);
                                    }
                                }

                                // Each group prints like the outer case: two or more days give
                                // "first Date - last EndDate", one day gives only its Date. For
                                // example, continued days 1–3 and broken days 7–8 give "d1 - e3 |
                                // d7 - e8", where d is a Date and e an EndDate.
                                if (continuedTimeArray.Count > 1)
                                {
                                    stringBuilder.Append(string.Format("{0} - {1}", continuedTimeArray.First().Date.ToString(Configuration.DateFormat.ShortDateFormat), continuedTimeArray.Last().EndDate.ToString(Configuration.DateFormat.ShortDateFormat)));
                                }
                                else if (continuedTimeArray.Count == 1)
                                {
                                    stringBuilder.Append(string.Format("{0}", continuedTimeArray.First().Date.ToString(Configuration.DateFormat.ShortDateFormat)));
                                }

                                // The separator is added only when the continued group produced
                                // text, so a string with no continued group starts directly with
                                // the broken group.
                                if (stringBuilder.Length > 0)
                                {
                                    stringBuilder.Append(" | ");
                                }

                                if (brokenTimeArray.Count > 1)
                                {
                                    stringBuilder.Append(string.Format("{0} - {1}", brokenTimeArray.First().Date.ToString(Configuration.DateFormat.ShortDateFormat), brokenTimeArray.Last().EndDate.ToString(Configuration.DateFormat.ShortDateFormat)));
                                }
                                else if (brokenTimeArray.Count == 1)
                                {
                                    stringBuilder.Append(string.Format("{0}", brokenTimeArray.First().Date.ToString(Configuration.DateFormat.ShortDateFormat)));
                                }

                                result = stringBuilder.ToString();
                            }
                        } else
                        {
                            // Reached only when exactly one picking day exists, so FirstOrDefault
                            // here always finds an element.
                            result = workingDaysPreprocessed.FirstOrDefault().Date.ToString(Configuration.DateFormat.ShortDateFormat);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Shipping-day counterpart of PickingWorkingDaysPrecalculated, with the same rule: a live
        /// result whenever WorkingDays has entries, the stored value otherwise.
        /// </summary>
        public string ShippingWorkingDaysPrecalculated
        {
            get
            {
                string result = string.Empty;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    result = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Shipping).ToList(), false);
                }
                else if (!string.IsNullOrEmpty(_shippingWorkingDaysPrecalculated))
                {
                    result = _shippingWorkingDaysPrecalculated;
                }

                return result;
            }
            set
            {
                _shippingWorkingDaysPrecalculated = value;
            }
        }

        /// <summary>
        /// Same pattern, restricted to Uncharged working days.
        /// </summary>
        public string UnchargedWorkingDaysPrecalculated
        {
            get
            {
                string result = string.Empty;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    result = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Uncharged).ToList(), false);
                }
                else if (!string.IsNullOrEmpty(_unchargedWorkingDaysPrecalculated))
                {
                    result = _unchargedWorkingDaysPrecalculated;
                }

                return result;
            }
            set
            {
                _unchargedWorkingDaysPrecalculated = value;
            }
        }

        /// <summary>
        /// Customer days combine Uncharged and Charged types; Shipping is not included here, unlike
        /// LastCustomerShippingDay.
        /// </summary>
        public string CustomerWorkingDaysPrecalculated
        {
            get
            {
                string result = string.Empty;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    result = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Uncharged || wd.WorkingDayType == WorkingDayType.Charged).ToList(), false);
                }
                else if (!string.IsNullOrEmpty(_customerWorkingDaysPrecalculated))
                {
                    result = _customerWorkingDaysPrecalculated;
                }

                return result;
            }
            set
            {
                _customerWorkingDaysPrecalculated = value;
            }
        }

        /// <summary>
        /// Internal days combine Picking and Shipping types, the complement of the customer
        /// selection above.
        /// </summary>
        public string InternalWorkingDaysPrecalculated
        {
            get
            {
                string result = string.Empty;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    result = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Picking || wd.WorkingDayType == WorkingDayType.Shipping).ToList(), false);
                }
                else if (!string.IsNullOrEmpty(_internalWorkingDaysPrecalculated))
                {
                    result = _internalWorkingDaysPrecalculated;
                }

                return result;
            }
            set
            {
                _internalWorkingDaysPrecalculated = value;
            }
        }

        /// <summary>
        /// The list read by every working-day getter in this file. Reassigning it changes all of
        /// them at the next read.
        /// </summary>
        public List<WorkingDay> WorkingDays
        {
            get { return _workingDays; }
            set { SetPropertyField(ref _workingDays, value, nameof(WorkingDays)); }
        }

        /// <summary>
        /// False only when both FirstWorkingDay and LastWorkingDay are null; one date alone is
        /// enough to return true.
        /// </summary>
        public bool HasWorkingDays
        {
            get
            {
                bool result = true;
                if (FirstWorkingDay == null)
                {
                    if (LastWorkingDay == null)
                    {
                        result = false;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns ReceiptDeliveryNoteNumber only when ProcessVariation.Value equals "RECEIPTNOTE"
        /// exactly, since string == is case-sensitive; any other or null variation gives empty.
        /// </summary>
        public string ReceiptDeliveryNoteNumberColumn
        {
            get
            {
                string result = string.Empty;
                if (ProcessVariation != null && ProcessVariation.Value == "RECEIPTNOTE")
                {
                    result = ReceiptDeliveryNoteNumber;
                }

                return result;
            }
        }

        /// <summary>
        /// Same "RECEIPTNOTE" gate as ReceiptDeliveryNoteNumberColumn, applied to ReceiptComment.
        /// </summary>
        public string ReceiptCommentColumn
        {
            get
            {
                string result = string.Empty;
                if (ProcessVariation != null && ProcessVariation.Value == "RECEIPTNOTE")
                {
                    result = ReceiptComment;
                }

                return result;
            }
        }

        /// <summary>
        /// Timetable and the collections below pass every assignment through SetPropertyField with
        /// the property name.
        /// </summary>
        public List<TimetableEntry> Timetable
        {
            get { return _timetable; }
            set { SetPropertyField(ref _timetable, value, nameof(Timetable)); }
        }

        public List<TimetableEntry> RemovedTimetable
        {
            get { return _removedTimetable; }
            set { SetPropertyField(ref _removedTimetable, value, nameof(RemovedTimetable)); }
        }

        public List<Document> Documents
        {
            get { return _documents; }
            set { SetPropertyField(ref _documents, value, nameof(Documents)); }
        }

        public List<Document> RemovedDocuments
        {
            get { return _removedDocuments; }
            set { SetPropertyField(ref _removedDocuments, value, nameof(RemovedDocuments)); }
        }

        public List<Image> Images
        {
            get { return _images; }
            set { SetPropertyField(ref _images, value, nameof(Images)); }
        }

        public List<Image> RemovedImages
        {
            get { return _removedImages; }
            set { SetPropertyField(ref _removedImages, value, nameof(RemovedImages)); }
        }

        public List<Notice> Notices
        {
            get { return _notices; }
            set { SetPropertyField(ref _notices, value, nameof(Notices)); }
        }

        public List<Notice> RemovedNotices
        {
            get { return _removedNotices; }
            set { SetPropertyField(ref _removedNotices, value, nameof(RemovedNotices)); }
        }

        /// <summary>
        /// Read-only view of the positions dictionary; it can be read here but not replaced.
        /// </summary>
        public IndexedStorableDictionary<Position> Positions => _positions;

        public List<PositionSubGroup> PositionSubGroups { get; set; }

        /// <summary>
        /// Returns a new list on each read, never null: empty when PositionSubGroups is null,
        /// otherwise sorted by Order ascending.
        /// </summary>
        public List<PositionSubGroup> OrderedPositionSubGroups
        {
            get
            {
                List<PositionSubGroup> orderedSubGroups = new List<PositionSubGroup>();
                if (PositionSubGroups != null)
                {
                    // OrderBy is a stable sort, so subgroups with equal Order keep their original
                    // relative order.
                    orderedSubGroups = PositionSubGroups.OrderBy(sg => sg.Order).ToList();
                }
                return orderedSubGroups;
            }
        }

        /// <summary>
        /// Only code inside Process can replace this list.
        /// </summary>
        public List<PositionSubGroup> RemovedPositionSubGroups { get; private set; }

        public List<PacklistArticle> PacklistArticles
        {
            get { return _packlistArticles; }
            set { SetPropertyField(ref _packlistArticles, value, nameof(PacklistArticles)); }
        }

        /// <summary>
        /// The icon is chosen by ProcessController.GetIconForWeight from
        /// TotalGrossWeightPrecalculated and the current DataCollection instance, and is looked up
        /// again on each read.
        /// </summary>
        public BitmapImage TotalGrossWeightPrecalculatedIcon
        {
            get
            {
                return ProcessController.GetIconForWeight(DataCollection.CurrentInstance, TotalGrossWeightPrecalculated);
            }
        }

        /// <summary>
        /// Sums ConnectedCost over the given positions; an empty sequence gives 0, and a null
        /// sequence makes Enumerable.Sum throw ArgumentNullException.
        /// </summary>
        public static decimal CalculatePurchasingPriceNormalized(IEnumerable<Position> positions)
        {
            return positions.Sum(p => p.ConnectedCost);
        }

        /// <summary>
        /// Sums each position's PurchasingPriceNormalizedTotal under the same empty and null
        /// behavior.
        /// </summary>
        public static decimal CalculateCalculatedPurchasingPriceNormalized(IEnumerable<Position> positions)
        {
            return positions.Sum(p => p.PurchasingPriceNormalizedTotal);
        }

        /// <summary>
        /// Sums each position's PurchasingPriceFirstDayNormalizedTotal under the same empty and
        /// null behavior.
        /// </summary>
        public static decimal CalculateCalculatedPurchasingPriceFirstDayNormalized(IEnumerable<Position> positions)
        {
            return positions.Sum(p => p.PurchasingPriceFirstDayNormalizedTotal);
        }

        /// <summary>
        /// Total days are charged days plus roll days. For example, 5 charged and 2 roll days give
        /// 7.
        /// </summary>
        public decimal AmountTotalDaysPrecalculated
        {
            get
            {
                return AmountChargedDaysPrecalculated + AmountRollDaysPrecalculated;
            }
            set
            {

            }
        }

        /// <summary>
        /// Visible only with the PROCESS/READ_PRICES right of the current user's combined rights
        /// bit mask. "N2" then gives two decimals with group separators in the current culture,
        /// such as 1234.5 becoming "1,234.50" in en-US.
        /// </summary>
        public string SubtotalDiscountedPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.SubtotalDiscountedPrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Normalized subtotal under the same right check and "N2" formatting.
        /// </summary>
        public string SubtotalDiscountedPrecalculatedNormalizedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.SubtotalDiscountedPrecalculatedNormalized.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Tax value, hidden without the READ_PRICES right.
        /// </summary>
        public string TaxValuePrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TaxValuePrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Normalized tax value, hidden without the READ_PRICES right.
        /// </summary>
        public string TaxValuePrecalculatedNormalizedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TaxValuePrecalculatedNormalized.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Calculated purchasing total, net and normalized; empty without the right.
        /// </summary>
        public string CalculatedTotalPurchasingPriceNormalizedNetPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Calculated contribution margin amount under the same right gate.
        /// </summary>
        public string CalculatedTotalContributionMarginPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.CalculatedTotalContributionMarginPrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Calculated margin factor, also printed with two decimals, so a factor of 1.234 shows as
        /// "1.23".
        /// </summary>
        public string CalculatedTotalContributionMarginPrecalculatedFactorColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.CalculatedTotalContributionMarginPrecalculatedFactor.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Purchasing total, net and normalized, gated like the other price columns.
        /// </summary>
        public string TotalPurchasingPriceNormalizedNetPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TotalPurchasingPriceNormalizedNetPrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Contribution margin amount, gated like the other price columns.
        /// </summary>
        public string TotalContributionMarginPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TotalContributionMarginPrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Contribution margin factor, gated and formatted with "N2".
        /// </summary>
        public string TotalContributionMarginPrecalculatedFactorColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TotalContributionMarginPrecalculatedFactor.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Net sum of expenditures, gated and formatted with "N2".
        /// </summary>
        public string TotalExpendituresSumNetPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TotalExpendituresSumNetPrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Payment discount followed by a percent sign, such as a discount of 2 giving "2%"; empty
        /// when no Payment is set. No right check applies here.
        /// </summary>
        public string PaymentDiscountColumn
        {
            get
            {
                if (Payment == null)
                {
                    return string.Empty;
                }

                return Payment.Discount.ToString() + "%";
            }
        }

        /// <summary>
        /// Gross amount eligible for cash discount, computed by CalculateSkontoableValueGross from
        /// the positions and ProcessDiscount; 0 when Positions is null.
        /// </summary>
        public decimal SkontoableValue
        {
            get
            {
                decimal result = 0;
                if (Positions != null)
                {
                    // Also 0 when the positions are not marked as loaded and the dictionary is
                    // empty. A non-empty dictionary is used even if PositionsLoaded is false.
                    if (PositionsLoaded || Positions.Count > 0)
                    {
                        result = CalculateSkontoableValueGross(Positions, ProcessDiscount);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Deadline for cash discount: the valuta date when set, otherwise the document Date, plus
        /// Payment.DiscountValue days.
        /// </summary>
        public DateTime? SkontoValidity
        {
            get
            {
                DateTime? result = null;
                // The outer check guarantees that when ValutaDate is null, Date is set, so
                // Date.Value cannot fail in the first branch.
                if (Date != null || ValutaDate != null)
                {
                    if (Payment != null)
                    {
                        if (ValutaDate == null)
                        {
                            // DiscountValue is read as a number of days. With no Payment the result stays null.
                            result = Date.Value.AddDays(Payment.DiscountValue);
                        }
                        else
                        {
                            // The valuta date takes precedence. For example, a valuta date on day
                            // 10 with DiscountValue 14 gives a deadline on day 24.
                            result = ValutaDate.Value.AddDays(Payment.DiscountValue);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Short date of SkontoValidity. The format is read through
        /// DataCollection.CurrentInstance.Configuration rather than this object's Configuration.
        /// </summary>
        public string SkontoValidityColumn
        {
            get
            {
                if (this.SkontoValidity == null)
                {
                    return string.Empty;
                }

                return this.SkontoValidity.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat);
            }
        }

        /// <summary>
        /// Expected discount deadline based on ExpectedInvoiceDate; null unless a Payment with
        /// DiscountValue above zero exists.
        /// </summary>
        public DateTime? ExpectedSkontoValidity
        {
            get
            {
                DateTime? result = null;

                // Unlike SkontoValidity, a DiscountValue of 0 yields null here instead of the same
                // date.
                if (ExpectedInvoiceDate != null && Payment != null && Payment.DiscountValue > 0)
                {
                    result = ExpectedInvoiceDate.Value.AddDays(Payment.DiscountValue);
                }

                return result;
            }
        }

        /// <summary>
        /// True when the process has a follow-up connection in either direction.
        /// </summary>
        public bool IsTourProcess
        {
            get
            {
                return this.HasForwardFollowUpConnection || this.HasBackwardFollowUpConnection;
            }
        }

        /// <summary>
        /// Shows a check mark unless FullyPaid equals false.
        /// </summary>
        public string FullyPaidColumn
        {
            get
            {
                if (this.FullyPaid == false)
                {
                    return string.Empty;
                }

                return "✓";
            }
        }

        /// <summary>
        /// Days from invoice due date to full payment, rounded by "N0" to a whole number. Positive
        /// means paid late: due on day 10 and paid 3.75 days later shows "4". Negative means paid
        /// early.
        /// </summary>
        public string FullyPaidDaysColumn
        {
            get
            {
                if (this.InvoiceDueDate != null && this.FullyPaidDate != null)
                {
                    // Subtracting two DateTime values already gives a TimeSpan; building a new one
                    // from its Ticks keeps the same length.
                    return new TimeSpan(((DateTime)this.FullyPaidDate - (DateTime)this.InvoiceDueDate).Ticks).TotalDays.ToString("N0");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Days remaining until the invoice is due, measured from the current local time. It is
        /// shown only for Invoice or ReLi variations that have a due date and are not cancelled.
        /// </summary>
        public string InvoiceDueDateDaysColumn
        {
            get
            {
                if (ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi))
                {
                    if (this.InvoiceDueDate != null && !this.IsCancelled)
                    {
                        // Negative once the due date has passed. For example, a due date 2.2 days
                        // in the past shows "-2".
                        return new TimeSpan(((DateTime)this.InvoiceDueDate - DateTime.Now).Ticks).TotalDays.ToString("N0");
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Sum of the precalculated total and the precalculated skonto amount.
        /// </summary>
        public decimal TotalSkontoPrecalculated
        {
            get
            {
                return TotalPrecalculated + SkontoPrecalculated;
            }
        }

        /// <summary>
        /// Gated by the READ_PRICES right and formatted with "N2" like the other price columns.
        /// </summary>
        public string TotalSkontoPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TotalSkontoPrecalculated.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Converts TotalSkontoPrecalculated with CurrencyExchangeFactor through
        /// CalculationController.CalculateExchangePrice, which does the actual conversion.
        /// </summary>
        public decimal TotalSkontoPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(TotalSkontoPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Normalized skonto total, hidden without the READ_PRICES right.
        /// </summary>
        public string TotalSkontoPrecalculatedNormalizedColumn
        {
            get
            {
                string result = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = this.TotalSkontoPrecalculatedNormalized.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Net counterpart of TotalSkontoPrecalculated: the discounted subtotal plus the net skonto
        /// amount.
        /// </summary>
        public decimal SubtotalDiscountedSkontoPrecalculated
        {
            get
            {
                return SubtotalDiscountedPrecalculated + SkontoPrecalculatedNet;
            }
        }
    }
}
