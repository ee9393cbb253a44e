/*
 * Builds the report query definitions for three KPI reports and a key-date stock valuation, and
 * binds stored reports to their base queries. Each Prepare method returns a query with an empty
 * Query string, ShowRawData set, and a fixed list of user-editable filter controls built from
 * DataCollection translations and settings. InitializeBaseQueries reads the All table and gives
 * each stored report the query matching its BaseQueryIndex, dropping reports with no match.
 * KeyDateMassStockQuery replays movement rows in input order to keep a running stock amount and
 * moving average purchase price per warehouse and article summary, then emits one output row per
 * qualifying pair.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        #region Summary Queries

        /// <summary>
        /// Article KPI query with five filters, added in this order: an info control holding the
        /// tooltip text, a date range, year-over-year and hide-archived check boxes, and a combined
        /// article / article group selector.
        /// </summary>
        public static ReportQuery PrepareKpiArticleQuery()
        {
            ReportQuery q = new ReportQuery
            {
                TranslationCode = "KpiReportArticle",
                Query = "",
                ShowRawData = true,
            };
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterInfo",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportInfoFilterUserControl(DataCollection.CurrentInstance.GetTranslation("KpiReportsToolTipArticle")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDateMinMax",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, DataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxYearOverYearComparison",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("YearOverYearComparison"), DataCollection.GetTranslation("YearOverYearComparisonDetails")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxHideArchived",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("FormHideObsolete"), DataCollection.GetTranslation("ToolTipHideObsolete")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterArticle",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCombinedArticleSummaryArticleGroupFilterUserControl(DataCollection),
            });
            return q;
        }

        /// <summary>
        /// Same filter list as the article KPI query, except that the info text is the article
        /// group tooltip and the last filter selects article groups only.
        /// </summary>
        public static ReportQuery PrepareKpiArticleGroupQuery()
        {
            ReportQuery q = new ReportQuery
            {
                TranslationCode = "KpiReportArticleGroup",
                Query = "",
                ShowRawData = true,
            };
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterInfo",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportInfoFilterUserControl(DataCollection.CurrentInstance.GetTranslation("KpiReportsToolTipArticleGroup")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDateMinMax",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, DataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxYearOverYearComparison",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("YearOverYearComparison"), DataCollection.GetTranslation("YearOverYearComparisonDetails")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxHideArchived",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("FormHideObsolete"), DataCollection.GetTranslation("ToolTipHideObsolete")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterArticleGroup",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleGroupFilterUserControl(DataCollection),
            });
            return q;
        }

        /// <summary>
        /// Adds a customer / customer group filter, fixed to PersonType.Customer, between the check
        /// boxes and the article selector, giving six filters in all.
        /// </summary>
        public static ReportQuery PrepareKpiCustomerArticleSecondUnitQuery()
        {
            ReportQuery q = new ReportQuery
            {
                TranslationCode = "KpiReportCustomerArticleUnitSecond",
                Query = "",
                ShowRawData = true,
            };
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterInfo",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportInfoFilterUserControl(DataCollection.CurrentInstance.GetTranslation("KpiReportsToolTipCustomerArticleSecondUnit")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDateMinMax",
                UserEditable = true,
                Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, DataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxYearOverYearComparison",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("YearOverYearComparison"), DataCollection.GetTranslation("YearOverYearComparisonDetails")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxHideArchived",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("FormHideObsolete"), DataCollection.GetTranslation("ToolTipHideObsolete")),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCustomer",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCombinedCustomerCustomerGroupFilterUserControl(DataCollection, PersonType.Customer),
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterArticle",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCombinedArticleSummaryArticleGroupFilterUserControl(DataCollection),
            });
            return q;
        }

        #endregion

        #region Base Query Preparation

        /// <summary>
        /// Each report whose BaseQueryIndex is a key of All gets that query assigned; all other
        /// reports are removed from dataCollection.Reports. LoadAll is called before All is read.
        /// </summary>
        public static void InitializeBaseQueries(DataCollection dataCollection)
        {
            LoadAll();
            var toBeDeleted = new List<Report>();
            foreach (Report report in dataCollection.Reports)
            {
                if (All.ContainsKey(report.BaseQueryIndex))
                {
                    report.ReportQuery = All[report.BaseQueryIndex];
                    continue;
                }

                // Removal waits for the second loop because removing from Reports inside its own
                // foreach would change the collection while it is being enumerated.
                toBeDeleted.Add(report);
            }

            foreach (Report report in toBeDeleted)
            {
                dataCollection.Reports.Remove(report);
            }
        }

        #endregion

        /// <summary>
        /// Query whose rows are post-processed in GetCustomData into a per-warehouse stock list
        /// with a moving average cost, shown through the six columns listed below.
        /// </summary>
        public class KeyDateMassStockQuery : ReportQuery
        {
            public override List<string> CustomOutputColumns => new List<string>
            {
                 "GridBarcode",
                 "GridName",
                 "GridManufacturer",
                 "GridWarehouse",
                 "GridAmount",
                 "GridPerpetualAverageCost",
            };
            /// <summary>
            /// Rows are handled strictly in input order. Each row updates the running state in
            /// priceInfos and may be compared with the row just before it, so reordering the input
            /// changes both amounts and prices.
            /// </summary>
            public override List<ReportDataRow> GetCustomData(List<ReportDataRow> input)
            {
                // Reset on every call so a second run does not add onto the totals of the first.
                this.priceInfos = new Dictionary<(string, string), WarehousePriceInfo>();
                // Both maps are keyed by (reference hashcode, article summary hashcode) and record
                // the first row seen for each reference and the average price of that row's
                // warehouse at that moment.
                var hasOnlyManuals = new Dictionary<(string, string), ReportDataRow>();
                var permanentPrices = new Dictionary<(string, string), decimal>();
                ReportDataRow previousRow = null;
                foreach (ReportDataRow row in input)
                {
                    // Input columns are read by position: 0 barcode, 1 article summary, 2 delivery
                    // note date, 3 quantity, 4 transfer type, 5 delivery type, 6 document type, 7
                    // unit, 8 warehouse, 9 price per piece, 10 reference, 11 serial split amount.
                    string barcode = (string)row.Items[0].Content.Content;
                    string articleSummaryHashcode = (string)row.Items[1].Content.Content;
                    DateTime? deliveryNoteDate = (DateTime?)row.Items[2].Content.Content;
                    // The sign is flipped so stock rises when column 3 is negative: a value of -5
                    // becomes a received quantity of 5.
                    decimal receivedQuantity = (decimal)row.Items[3].Content.Content * -1m;
                    string transferType = (string)row.Items[4].Content.Content;
                    string deliveryType = (string)row.Items[5].Content.Content;
                    string documentType = (string)row.Items[6].Content.Content;
                    string unit = (string)row.Items[7].Content.Content;
                    string warehouseHashcode = (string)row.Items[8].Content.Content;
                    decimal? pricePerPiece = (decimal?)row.Items[9].Content.Content;
                    string referenceHashcode = (string)row.Items[10].Content.Content;
                    decimal serialSplittedAmount = (decimal)row.Items[11].Content.Content;

                    bool recalculateWarehousePrice = false;
                    if (!string.IsNullOrEmpty(referenceHashcode))
                    {
                        if (!hasOnlyManuals.ContainsKey((referenceHashcode, articleSummaryHashcode)))
                        {
                            hasOnlyManuals.Add((referenceHashcode, articleSummaryHashcode), row);
                            // The price is read before this row reaches AddPriceInfo, so it is the
                            // warehouse average up to the previous row, or 0 if the pair has not
                            // been seen yet.
                            decimal price = priceInfos.ContainsKey((warehouseHashcode, articleSummaryHashcode)) ? priceInfos[(warehouseHashcode, articleSummaryHashcode)].PermanentAveragePurchasingPrice : 0m;
                            permanentPrices.Add((referenceHashcode, articleSummaryHashcode), price);
                        }
                        else
                        {
                            // A later row with the same reference and article but a different
                            // warehouse takes the price recorded for the first row instead of its
                            // own price.
                            string hc = (string)hasOnlyManuals[(referenceHashcode, articleSummaryHashcode)].Items[8].Content.Content;
                            if (hc != warehouseHashcode)
                            {
                                pricePerPiece = permanentPrices[(referenceHashcode, articleSummaryHashcode)];
                            }
                        }
                    }

                    if (previousRow != null)
                    {
                        // Two adjacent rows with equal dates (two null dates also count as equal),
                        // no delivery type on either, and different warehouses are treated as a
                        // move between warehouses.
                        if ((DateTime?)previousRow.Items[2].Content.Content == deliveryNoteDate
                            && string.IsNullOrEmpty(deliveryType))
                        {
                            if (previousRow.Items[5].Content?.Content == null)
                            {
                                string previousWarehouseHashcode = (string)previousRow.Items[8].Content.Content;
                                if (previousWarehouseHashcode != warehouseHashcode)
                                {
                                    recalculateWarehousePrice = true;
                                    if (this.priceInfos.ContainsKey((previousWarehouseHashcode, articleSummaryHashcode)))
                                    {
                                        // The moved goods are valued at the source warehouse's
                                        // current average; if that pair has no entry yet, the row
                                        // keeps its own price.
                                        pricePerPiece = this.priceInfos[(previousWarehouseHashcode, articleSummaryHashcode)].PermanentAveragePurchasingPrice;
                                    }
                                }
                            }
                        }
                    }
                    // Arguments are passed by position: recalculatePrice is pricePerPiece != 0,
                    // which is also true for a null price; isManual is true when transferType is
                    // empty; isTransfer is recalculateWarehousePrice.
                    AddPriceInfo(warehouseHashcode, articleSummaryHashcode, receivedQuantity, pricePerPiece != 0, string.IsNullOrEmpty(transferType), recalculateWarehousePrice, pricePerPiece);

                    previousRow = row;
                }
                // The first enabled warehouse filter limits the output; with no such filter, or
                // one without a selected warehouse, every warehouse is listed.
                var f = (ReportWarehouseFilterUserControl)this.ReportFilter.FirstOrDefault(rf => rf.IsEnabled && rf.Modifier is ReportWarehouseFilterUserControl)?.Modifier;
                var r = new List<ReportDataRow>();
                foreach (var info in this.priceInfos)
                {
                    var art = DataCollection.CurrentInstance.ArticleSummaries[info.Value.ArticleSummaryHashcode];
                    if (f == null || f.Warehouse == null || f.Warehouse.Hashcode == info.Value.WarehouseHashcode)
                    {
                        // Pairs whose running amount is exactly zero, and hashcodes with no
                        // article summary found, produce no row.
                        if (info.Value.WarehouseAmount != 0 && art != null)
                        {
                            // Only selling articles without serial tracking are listed.
                            if (!art.UseSerials && art.ArticleType == ArticleType.Selling)
                            {
                                var g = new ReportDataRow();
                                g.Items.Add(new ReportData { Content = new SortableObject(art.Barcode) });
                                g.Items.Add(new ReportData { Content = new SortableObject(art.Name) });
                                g.Items.Add(new ReportData { Content = new SortableObject(art.Manufacturer) });
                                // A warehouse hashcode that the lookup cannot resolve gives a null
                                // name instead of an exception.
                                g.Items.Add(new ReportData { Content = new SortableObject(DataCollection.CurrentInstance.Warehouse[info.Value.WarehouseHashcode]?.Name) });
                                g.Items.Add(new ReportData { Content = new SortableObject(info.Value.WarehouseAmount) });
                                // The average is stored as text formatted with two decimals, so 6
                                // becomes "6.00".
                                g.Items.Add(new ReportData { Content = new SortableObject(info.Value.PermanentAveragePurchasingPrice.ToString("N2")) });
                                r.Add(g);
                            }
                        }
                    }
                }
                return r;
            }
            /// <summary>
            /// Running state shared by GetCustomData and AddPriceInfo, keyed by (warehouse
            /// hashcode, article summary hashcode).
            /// </summary>
            public Dictionary<(string, string), WarehousePriceInfo> priceInfos = new Dictionary<(string, string), WarehousePriceInfo>();
            /// <summary>
            /// Accumulated stock amount, moving average purchase price and movement flags for one
            /// warehouse and article summary pair.
            /// </summary>
            public class WarehousePriceInfo
            {
                public string WarehouseHashcode;
                public string ArticleSummaryHashcode;
                public decimal WarehouseAmount;
                public decimal PermanentAveragePurchasingPrice;
                public bool HasWarehouseTransfer;
                public bool HasManualChange;
            }
            /// <summary>
            /// Finds or creates the entry for the pair, ORs in the flags, updates the average when
            /// a price is given, and always adds the quantity to the amount.
            /// </summary>
            public void AddPriceInfo(string warehouseHashcode, string summaryHashcode, decimal receivedQuantity, bool recalculatePrice, bool isManual, bool isTransfer, decimal? pricePerPiece)
            {
                WarehousePriceInfo info = null;
                if (this.priceInfos.ContainsKey((warehouseHashcode, summaryHashcode)))
                {
                    info = this.priceInfos[(warehouseHashcode, summaryHashcode)];
                }
                if (info == null)
                {
                    info = new WarehousePriceInfo
                    {
                        WarehouseHashcode = warehouseHashcode,
                        ArticleSummaryHashcode = summaryHashcode,
                    };
                    this.priceInfos[(warehouseHashcode, summaryHashcode)] = info;
                }
                // Flags only ever switch on; once a movement has set one, later movements cannot
                // clear it.
                info.HasWarehouseTransfer |= isTransfer;
                info.HasManualChange |= isManual;
                // Without a usable price the average stays as it was and only the amount changes.
                if (recalculatePrice == true && pricePerPiece != null)
                {
                    // Weighted average of the existing stock and the new quantity. For example, 10
                    // pieces at 5.00 plus 5 received at 8.00 gives (50 + 40) / 15 = 6.00. The
                    // check on the new total keeps the divisor from being zero.
                    if (info.WarehouseAmount > 0 && (info.WarehouseAmount + receivedQuantity) != 0)
                    {
                        info.PermanentAveragePurchasingPrice = (info.PermanentAveragePurchasingPrice * info.WarehouseAmount + pricePerPiece.Value * receivedQuantity) / (info.WarehouseAmount + receivedQuantity);
                    }
                    else
                    {
                        // Used when stock is zero or negative, or when the movement brings the
                        // total to exactly zero. The average restarts at the given price; for
                        // example, 10 pieces followed by -10 leaves the last price as the average.
                        info.PermanentAveragePurchasingPrice = pricePerPiece.Value;
                    }
                }
                // Added after the average so that the formula above uses the amount held before
                // this movement.
                info.WarehouseAmount += receivedQuantity;
            }
        }
    }
}
