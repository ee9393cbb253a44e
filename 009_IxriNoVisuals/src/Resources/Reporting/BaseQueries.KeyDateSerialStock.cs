/*
 * Builds a report definition listing the serial numbers counted in stock at a user-chosen cutoff
 * date, with article data, storage place, purchase prices and the first receiving and last
 * delivery documents. One MySQL statement computes a row per serial in an inner table aliased tbl,
 * and the outer query keeps only rows with a positive Amount. The ReportField entries pick columns
 * from tbl, and the ReportFilter entries supply the cutoff variable plus optional article type and
 * warehouse conditions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using System;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        public static ReportQuery PrepareKeyDateSerialStockQuery()
        {
            var reportQuery = new ReportQuery();

            reportQuery.TranslationCode = "Stichtagsbestand Seriennummern";
            // The doubled braces survive interpolation as literal {0}, {1} and {2}. {2} precedes
            // the SELECT, {0} takes the outer select list, and {1} follows the serial conditions,
            // so all three are left for a later string format. Only the translation collection
            // hashcode is inserted here. Amount is 1 when no action type 3 or 5 row exists up to
            // @date, or when the latest such row is type 5; otherwise it is 0. For example, a
            // serial whose last row before the cutoff is type 3 yields 0, and WHERE Amount > 0
            // drops it.
            reportQuery.Query = $@"
{{2}}
SELECT {{0}}
FROM (
    SELECT
        s.SerialNumber,
        asum.Barcode,
        atext.Name,
        asum.Manufacturer,
        asum.AverageBuyingPrice,
        CONCAT(w.Name, ' (', wsp.StoragePlace, ')') AS WarehouseStoragePlace,
        
        CASE
            WHEN NOT EXISTS (
                SELECT 1
                FROM serialdeliverystatushelper sdsh
                WHERE sdsh.SerialHashcode = s.Hashcode
                AND sdsh.Date <= @date
                AND sdsh.Deleted = 0
                AND sdsh.ActionType IN (3, 5)
            ) THEN 1
            WHEN (
                SELECT sdsh.ActionType
                FROM serialdeliverystatushelper sdsh
                WHERE sdsh.SerialHashcode = s.Hashcode
                AND sdsh.Date <= @date
                AND sdsh.Deleted = 0
                AND sdsh.ActionType IN (3, 5)
                ORDER BY sdsh.Date DESC
                LIMIT 1
            ) = 5 THEN 1
            ELSE 0
        END AS Amount,
        
        COALESCE( ( 
            SELECT pos.SinglePrice * ( 1 - ( IFNULL( pos.Discount, 0 ) / 100 ) )
            FROM positions pos
            INNER JOIN processes p ON p.Hashcode = pos.ProcessHashcode
            INNER JOIN positionserials ps ON ps.PositionHashcode = pos.Hashcode
            WHERE ps.Deleted = 0
            AND pos.Deleted = 0
            AND p.Deleted = 0
            AND p.ProcessVariation IN (10)
            AND p.ProcessType = 4
            AND ps.SerialHashcode = s.Hashcode
            LIMIT 1
        ), 0 ) AS PurchasingPriceOrder,
        
        COALESCE( ( 
            SELECT pos.SinglePrice * ( 1 - ( IFNULL( pos.Discount, 0 ) / 100 ) )
            FROM positions pos
            INNER JOIN processes p ON p.Hashcode = pos.ProcessHashcode
            INNER JOIN positionserials ps ON ps.PositionHashcode = pos.Hashcode
            WHERE ps.Deleted = 0
            AND pos.Deleted = 0
            AND p.Deleted = 0
            AND p.ProcessVariation IN (17)
            AND p.ProcessType = 4
            AND ps.SerialHashcode = s.Hashcode
            LIMIT 1
        ), 0 ) AS PurchasingPriceIncomingInvoice,

        -- Erstes Warenannahmedatum
        (SELECT MIN(p.Date)
         FROM serialdeliverystatushelper sdsh
         INNER JOIN processes p ON p.Hashcode = sdsh.ProcessHashcode
         WHERE sdsh.SerialHashcode = s.Hashcode
         AND sdsh.ActionType = 5
         AND sdsh.Deleted = 0
        ) AS FirstReceivingDate,
        
        -- Nummer der Warenannahme
        (SELECT p.Identifier
         FROM serialdeliverystatushelper sdsh
         INNER JOIN processes p ON p.Hashcode = sdsh.ProcessHashcode
         WHERE sdsh.SerialHashcode = s.Hashcode
         AND sdsh.ActionType = 5
         AND sdsh.Deleted = 0
         ORDER BY p.Date ASC
         LIMIT 1
        ) AS ReceivingIdentifier,

        -- Letztes Lieferdatum
        (SELECT MAX(p.Date)
         FROM serialdeliverystatushelper sdsh
         INNER JOIN processes p ON p.Hashcode = sdsh.ProcessHashcode
         WHERE sdsh.SerialHashcode = s.Hashcode
         AND sdsh.ActionType = 3
         AND sdsh.Deleted = 0
        ) AS LastDeliveryDate,
        
        -- Nummer des letzten Lieferscheins
        (SELECT p.Identifier
         FROM serialdeliverystatushelper sdsh
         INNER JOIN processes p ON p.Hashcode = sdsh.ProcessHashcode
         WHERE sdsh.SerialHashcode = s.Hashcode
         AND sdsh.ActionType = 3
         AND sdsh.Deleted = 0
         ORDER BY p.Date DESC
         LIMIT 1
        ) AS DeliveryIdentifier,

    -- Belegnummer der Eingangsrechnung
        (SELECT p2.ReceiptNumber
         FROM processes p1
         INNER JOIN processes p2 ON p2.RootProcessHashcode = p1.Hashcode
         WHERE p1.ProcessType = 4
         AND p1.ProcessVariation = 10
         AND p2.ProcessVariation = 17
         AND p1.Deleted = 0
         AND p2.Deleted = 0
         AND EXISTS (
             SELECT 1
             FROM positions pos
             INNER JOIN positionserials ps ON ps.PositionHashcode = pos.Hashcode
             WHERE pos.ProcessHashcode = p1.Hashcode
             AND pos.Deleted = 0
             AND ps.Deleted = 0
             AND ps.SerialHashcode = s.Hashcode
         )
         LIMIT 1
        ) AS InvoiceReceiptNumber

    FROM articleserials s
    INNER JOIN articlesummaries asum ON asum.Hashcode = s.ArticleHashcode
    LEFT JOIN articlesummarytexts atext
        ON asum.Hashcode = atext.OwnerHashcode 
        AND atext.TranslationCollectionHashcode = '{DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode}'
    LEFT JOIN warehousestorageplace wsp 
        ON s.WarehouseStoragePlaceHashcode = wsp.Hashcode
    LEFT JOIN warehouse w
        ON wsp.WarehouseHashcode = w.Hashcode
    WHERE s.Deleted = 0 AND s.Created <= @date {{1}}
) AS tbl
WHERE Amount > 0
ORDER BY tbl.WarehouseStoragePlace, tbl.Name;";
            reportQuery.ShowRawData = true;
            // The statement relies on SET with a session variable and on DATE_FORMAT, both MySQL
            // features that SQLite lacks.
            reportQuery.IsSqLiteCompatible = false;

            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridSerialNumber",
                Query = "tbl.SerialNumber",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridBarcode",
                Query = "tbl.Barcode",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // Name comes from a left join on texts of the configured translation collection, so an
            // article with no text there still appears but without a name; rows sort by storage
            // place, then by this name.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridName",
                Query = "tbl.Name",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridManufacturer",
                Query = "tbl.Manufacturer",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // MySQL CONCAT returns NULL when any argument is NULL, so a serial without a storage
            // place or warehouse has no value here.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridWarehouseStoragePlace",
                Query = "tbl.WarehouseStoragePlace",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // Every row that survives the outer filter has Amount 1, so a sum over this column
            // equals the number of serials; N0 shows it as a whole number.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridAmount",
                Query = "tbl.Amount",
                IsNumeric = true,
                ComposeMethod = ReportField.ComposeSum,
                Format = "N0"
            });

            // Price from a variation 10 process holding the serial, computed as SinglePrice
            // reduced by its percent discount. A null discount counts as 0, and no matching
            // position gives 0. For example, 200 with discount 15 becomes 200 * (1 - 15/100) =
            // 170.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Einkaufpreis (Bestellung)",
                Query = "tbl.PurchasingPriceOrder",
                ComposeMethod = ReportField.ComposeSum,
                IsNumeric = true,
                Format = "N2"
            });

            // Same computation, but from variation 17 processes. InvoiceReceiptNumber also comes
            // from a variation 17 process: one whose root is a variation 10 process holding the
            // serial.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Einkaufspreis (Eingangsrechnung)",
                Query = "tbl.PurchasingPriceIncomingInvoice",
                ComposeMethod = ReportField.ComposeSum,
                IsNumeric = true,
                Format = "N2"
            });

            
            // AverageBuyingPrice is read from the article summary, so unlike the two columns
            // before it, it does not depend on any document that holds the serial.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Einkaufspreis sekundär",
                Query = "tbl.AverageBuyingPrice",
                ComposeMethod = ReportField.ComposeSum,
                IsNumeric = true,
                Format = "N2"
            });

            // FirstReceivingDate is the earliest process date among type 5 rows with no cutoff
            // applied, so a receipt dated after the chosen day can still show here.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Erste Annahme Datum",
                Query = "tbl.FirstReceivingDate",
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat,
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // Taken from the type 5 row with the earliest process date, matching the date column
            // before it.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Erste Annahme Nummer",
                Query = "tbl.ReceivingIdentifier",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Belegnummer Eingangsrechnung",
                Query = "tbl.InvoiceReceiptNumber",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // LastDeliveryDate also ignores @date, so a delivery after the cutoff can appear even
            // though Amount was decided at the cutoff.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Letzte Lieferung Datum",
                Query = "tbl.LastDeliveryDate",
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat,
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // Taken from the type 3 row with the latest process date, pairing with the previous
            // column.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Letzte Lieferung Nummer",
                Query = "tbl.DeliveryIdentifier",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // MySQL user variable names ignore case, so @Date reads the @date set by the date
            // filter and repeats the cutoff on every row.
            reportQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "Stichtag",
                Query = "@Date",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // The chosen day is given a 23:59:59 time, so status rows and serials created during
            // that whole day fall before the cutoff; the control is constructed with a date seven
            // days from now.
            reportQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterDate",
                UserVariables = "SET @date = DATE_FORMAT('{0}', '%Y-%m-%d 23:59:59');",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSingleDateFilterUserControl(DataCollection.CurrentInstance, null, DateTime.Now.AddDays(7)),
            });


            // The article type value is inserted without quotes, unlike the quoted warehouse
            // hashcode below, so it has to be a numeric literal.
            reportQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameArticleType",
                Query = "( asum.ArticleType = {0} )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleTypeFilterUserControl(DataCollection),
            });

            // w comes from a left join, so while this filter is active, serials without a storage
            // place or warehouse fail the comparison and drop out.
            reportQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterWarehouse",
                Query = "( w.Hashcode = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportWarehouseFilterUserControl(DataCollection),
            });

            // The returned query still holds the {0}, {1} and {2} placeholders for the caller to
            // fill.
            return reportQuery;
        }
    
    }
}
