/*
 * Builds report definitions: a key-date stock report with its own SQL, a test for whether a report
 * index is one of the KPI reports, and four KPI report definitions. Each Prepare method creates a
 * new query object, fills in its translation code, query text, output fields and filters, and
 * returns it. Its only outside calls go into DataCollection, for translations, settings and filter
 * controls. The stock query carries full SQL, and its filters address the @date variable and the w
 * alias inside that SQL. The KPI definitions carry an empty query string and consist only of their
 * filters.
 */
using System;
using IxriNo.DataWarehouse;

using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows.Controls;
using System.Windows;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        // Stichtagsbestand – Lagerbewegung mit Einkaufspreis pro Artikel
        // Datei: Resources/Reporting/BaseQueries.KeyDateMassStockAndKpiReports.cs

        public static ReportQuery PrepareKeyDateMassStockQuery()
        {
            // The SQL keeps every non-deleted movement with a nonzero quantity dated strictly
            // before @date, whose owning process is either absent or not deleted, and attaches the
            // warehouse reached through the storage place. @date comes from the date filter below,
            // which turns the picked day into that day at 23:59:59, so a movement stamped exactly
            // 23:59:59 falls outside. DATE_FORMAT and SET with user variables are MySQL syntax,
            // which matches IsSqLiteCompatible being false.
            var o = new KeyDateMassStockQuery
            {
                UseCustomCode = true,
                TranslationCode = "Stichtagsbestand Massenartikel",
                Query = @"
{2}

WITH RECURSIVE 
base_movements AS (
  SELECT 
    adm.Hashcode,
    adm.SummaryHashcode,
    adm.Date,
    adm.DeliveredQuantity,
    adm.ProcessHashcode,
    adm.PositionHashcode,
    adm.RootPositionhashcode,
    adm.WarehouseStoragePlaceHashcode,
    w.Hashcode as WarehouseHashcode,
    CASE 
      WHEN adm.DeliveredQuantity < 0 AND adm.ProcessHashcode IS NOT NULL THEN
         COALESCE(
           ip.Price,  -- Eingangsrechnung (ProcessVariation = 17)
           ap.Price,  -- Annahme (ProcessVariation = 11)
           op.Price   -- Bestellung (ProcessVariation = 10)
         )
      ELSE NULL
    END AS PurchasePrice,
    dp.Hashcode as DeliveryProcess
    
  FROM articledeliverystatushelper adm
  LEFT JOIN processes p ON adm.ProcessHashcode = p.Hashcode
  LEFT JOIN warehousestorageplace wsp ON adm.WarehouseStoragePlaceHashcode = wsp.Hashcode
  LEFT JOIN warehouse w ON wsp.WarehouseHashcode = w.Hashcode
LEFT JOIN (
    SELECT pos.SourcePositionHashcode, 
           pos.TotalNetPrecalculated / pos.ChargedAmount AS Price
    FROM positions pos
    JOIN processes p2 ON pos.ProcessHashcode = p2.Hashcode
    WHERE p2.ProcessVariation = 17 AND p2.Deleted = 0
    GROUP BY pos.SourcePositionHashcode
) ip ON ip.SourcePositionHashcode = COALESCE(adm.RootPositionhashcode, adm.Positionhashcode)
LEFT JOIN (
    SELECT pos.Hashcode, 
           pos.TotalNetPrecalculated / pos.ChargedAmount AS Price
    FROM positions pos
    JOIN processes p2 ON pos.ProcessHashcode = p2.Hashcode
    WHERE p2.ProcessVariation = 11 AND p2.Deleted = 0
    GROUP BY pos.Hashcode
) ap ON ap.Hashcode = adm.Positionhashcode

LEFT JOIN (
    SELECT pos.Hashcode, 
           pos.TotalNetPrecalculated / pos.ChargedAmount AS Price
    FROM positions pos
    JOIN processes p2 ON pos.ProcessHashcode = p2.Hashcode
    WHERE p2.ProcessVariation = 10 AND p2.Deleted = 0
    GROUP BY pos.Hashcode
) op ON op.Hashcode = adm.RootPositionhashcode

LEFT JOIN (
SELECT Hashcode
FROM processes pr WHERE pr.ProcessType=2 AND pr.Deleted=0)

 dp ON dp.Hashcode = adm.RootProcessHashcode

  WHERE adm.Date < @date
    AND adm.Deleted = 0 
    AND adm.DeliveredQuantity <> 0
    AND (p.Deleted = 0 OR p.Hashcode IS NULL)
),
ordered_movements AS (
  SELECT 
    *,
    ROW_NUMBER() OVER (PARTITION BY SummaryHashcode ORDER BY Date, DeliveredQuantity DESC, Hashcode) AS rn
  FROM base_movements
)

SELECT * FROM ordered_movements;



",
                ShowRawData = true,
                IsSqLiteCompatible = false
            };

            // Bestehende Felder
            o.ReportFields.Add(new ReportField { TranslationCode = "Hashcode", Query = "Hashcode", ComposeMethod = ReportField.ComposeTakeFirst });
            // Each field maps the result column of the same name and uses the same
            // ComposeTakeFirst method, so a column added to the SQL needs a matching field here to
            // show up as a field.
            o.ReportFields.Add(new ReportField { TranslationCode = "SummaryHashcode", Query = "SummaryHashcode", ComposeMethod = ReportField.ComposeTakeFirst });
            o.ReportFields.Add(new ReportField { TranslationCode = "Date", Query = "Date", ComposeMethod = ReportField.ComposeTakeFirst });
            o.ReportFields.Add(new ReportField { TranslationCode = "DeliveredQuantity", Query = "DeliveredQuantity", ComposeMethod = ReportField.ComposeTakeFirst });
            o.ReportFields.Add(new ReportField { TranslationCode = "ProcessHashcode", Query = "ProcessHashcode", ComposeMethod = ReportField.ComposeTakeFirst });
            o.ReportFields.Add(new ReportField { TranslationCode = "PositionHashcode", Query = "PositionHashcode", ComposeMethod = ReportField.ComposeTakeFirst });
            o.ReportFields.Add(new ReportField { TranslationCode = "RootPositionHashcode", Query = "RootPositionHashcode", ComposeMethod = ReportField.ComposeTakeFirst });
            o.ReportFields.Add(new ReportField { TranslationCode = "WarehouseStoragePlaceHashcode", Query = "WarehouseStoragePlaceHashcode", ComposeMethod = ReportField.ComposeTakeFirst });
            o.ReportFields.Add(new ReportField { TranslationCode = "WarehouseHashcode", Query = "WarehouseHashcode", ComposeMethod = ReportField.ComposeTakeFirst });
            // PurchasePrice is filled only for outgoing movements (negative quantity) that belong
            // to a process; incoming movements get NULL. A price is the position's net total
            // divided by its charged amount, e.g. 120 / 4 = 30. It comes first from the invoice
            // position whose source is the root position, or the movement's own position when
            // there is no root. Failing that, it comes from the acceptance position itself, then
            // from the order position at the root. In MySQL a zero ChargedAmount yields NULL, so
            // COALESCE falls through to the next source.
            o.ReportFields.Add(new ReportField { TranslationCode = "PurchasePrice", Query = "PurchasePrice", ComposeMethod = ReportField.ComposeTakeFirst });
            // DeliveryProcess holds the movement's root process hashcode only when that process
            // has ProcessType 2 and is not deleted; otherwise it is NULL.
            o.ReportFields.Add(new ReportField { TranslationCode = "DeliveryProcess", Query = "DeliveryProcess", ComposeMethod = ReportField.ComposeTakeFirst });
            // The row number restarts for each SummaryHashcode and orders by date, then larger
            // quantity first, then hashcode as the tie-break. For example, a +5 and a -3 movement
            // with equal Date values get numbers 1 and 2, so stock arrives before it leaves.
            o.ReportFields.Add(new ReportField { TranslationCode = "RowNumber", Query = "RowNumber", ComposeMethod = ReportField.ComposeTakeFirst });

            // Filter
            o.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDate",
                UserVariables = "SET @date = DATE_FORMAT('{0}', '%Y-%m-%d 23:59:59');",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSingleDateFilterUserControl(DataCollection.CurrentInstance, null, DateTime.Now.AddDays(7))
            });

            // The warehouse condition is written against alias w, the warehouse joined via the
            // storage place inside base_movements, so the alias and this filter text must stay in
            // step. The date filter above builds its control with a date seven days ahead of now.
            o.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterWarehouse",
                Query = "( w.Hashcode = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportWarehouseFilterUserControl(DataCollection)
            });

            return o;
        }




        /// <summary>
        /// Tells whether an index is one of the seven KPI report indexes by plain equality against
        /// the INDEX_KPI_REPORT constants, so a new KPI index has to be added to this chain as
        /// well.
        /// </summary>
        public static bool IsKpiReport(int index)
        {
            return index == INDEX_KPI_REPORT_COUNTER_COST_CENTER
                || index == INDEX_KPI_REPORT_COST_CENTER
                    || index == INDEX_KPI_REPORT_ACCOUNT
                        || index == INDEX_KPI_REPORT_CUSTOMER
                            || index == INDEX_KPI_REPORT_ARTICLE
                                || index == INDEX_KPI_REPORT_ARTICLE_GROUP
                                    || index == INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT;
        }
        /// <summary>
        /// Builds the counter cost-center KPI definition with raw data shown and four filters, in
        /// this order: an info text taken from a translation, a min/max date range, a
        /// year-over-year checkbox and a cost-center selector.
        /// </summary>
        public static ReportQuery PrepareKpiCounterCostCenterQuery()
        {
            var query = new ReportQuery();
            query.TranslationCode = "KpiReportCounterCostCenter";
            // The query text stays empty; this definition is made up of its translation code,
            // ShowRawData and the filters below.
            query.Query = @"";
            query.ShowRawData = true;

            // Add Report Filter

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterInfo",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportInfoFilterUserControl(DataCollection.GetTranslation("KpiReportsToolTipCounterCostCenter"))
            });

            // The date range control is handed the AllowDeliveryNotesWithoutAssigningDevices
            // setting as read when this method runs.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDateMinMax",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, DataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            });

            // Add Report Filter CheckBox year over year comparison
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxYearOverYearComparison",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("YearOverYearComparison"), DataCollection.GetTranslation("YearOverYearComparisonDetails"))
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCostCenter",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCostcenterFilterUserControl(DataCollection)
            });

            return (query);
        }


        /// <summary>
        /// Same layout as the counter cost-center definition; it differs in translation code and
        /// tooltip key, and fetches the tooltip translation through DataCollection.CurrentInstance.
        /// </summary>
        public static ReportQuery PrepareKpiCostCenterQuery()
        {
            var query = new ReportQuery();
            query.TranslationCode = "KpiReportCostCenter";
            query.Query = @"";
            query.ShowRawData = true;

            // Add Report Filter

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterInfo",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportInfoFilterUserControl(DataCollection.CurrentInstance.GetTranslation("KpiReportsToolTipCostCenter"))
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDateMinMax",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, DataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            });

            // The checkbox is built with a translated label and a translated detail text, both
            // looked up on each call.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxYearOverYearComparison",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("YearOverYearComparison"), DataCollection.GetTranslation("YearOverYearComparisonDetails"))
            });

            // Unlike the other filters in these KPI definitions, IsEnabled is not set here, so
            // this cost-center filter starts with whatever default ReportFilter gives it.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCostCenter",
                UserEditable = true,
                Modifier = new ReportCostcenterFilterUserControl(DataCollection)
            });

            return (query);
        }

        /// <summary>
        /// Account variant: the same first three filters as the cost-center definitions, with an
        /// account selector as the fourth.
        /// </summary>
        public static ReportQuery PrepareKpiAccountQuery()
        {
            var query = new ReportQuery();
            query.TranslationCode = "KpiReportAccount";
            query.Query = @"";
            query.ShowRawData = true;

            // Add Report Filter

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterInfo",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportInfoFilterUserControl(DataCollection.CurrentInstance.GetTranslation("KpiReportsToolTipAccount"))
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDateMinMax",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, DataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxYearOverYearComparison",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("YearOverYearComparison"), DataCollection.GetTranslation("YearOverYearComparisonDetails"))
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterAccount",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAccountFilterUserControl(DataCollection)
            });

            return (query);
        }

        /// <summary>
        /// Customer variant: the fourth filter is a combined customer and customer-group selector
        /// built with PersonType.Customer.
        /// </summary>
        public static ReportQuery PrepareKpiCustomerQuery()
        {
            var query = new ReportQuery();
            query.TranslationCode = "KpiReportCustomer";
            query.Query = @"";
            query.ShowRawData = true;

            // Add Report Filter

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterInfo",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportInfoFilterUserControl(DataCollection.CurrentInstance.GetTranslation("KpiReportsToolTipCustomer"))
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterDateMinMax",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateMinMaxFilterUserControl(DataCollection, DataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCheckBoxYearOverYearComparison",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCheckBoxFilterUserControl(DataCollection.GetTranslation("YearOverYearComparison"), DataCollection.GetTranslation("YearOverYearComparisonDetails"))
            });

            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterCustomer",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCombinedCustomerCustomerGroupFilterUserControl(DataCollection, PersonType.Customer)
            });

            return (query);
        }

    }
}
