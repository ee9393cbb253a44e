/*
 * Stages Datanorm article records in a datanorm table and later turns the staged rows that are
 * marked for sync into article summaries and supplies. Rows come in one at a time through
 * DataRowToDatanormHelper: a row starting with "V " resets the static DatanormHelpers list and
 * resolves the supplier, and each "A" row adds one helper. BulkInsert then replaces that
 * supplier's staged rows with the collected helpers, keeping the Sync mark on numbers that had it,
 * and clears the list. UpdateSync chooses which staged rows are marked, and SyncDatanormToIxrino
 * creates or updates objects from the marked rows. The static Supplier and DatanormHelpers carry
 * the state between these calls, so a "V " row must come before the "A" rows and before
 * BulkInsert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Import
{
    public class DatanormController
    {
        #region Properties

        /// <summary>
        /// Set while handling a "V " row. BulkInsert reads its Hashcode, so it must be set before
        /// that call.
        /// </summary>
        public static Supplier Supplier
        {
            get;
            set;
        }

        /// <summary>
        /// Null until a "V " row creates it. "A" rows add to it, so they need a "V " row earlier in
        /// the same import.
        /// </summary>
        public static List<DatanormHelper> DatanormHelpers
        {
            get;
            set;
        }

        #endregion Properties

        #region Functions

        public static void DataRowToDatanormHelper(DataRow row)
        {
            // Null or empty rows return here before the import error fields are reset.
            if (row == null || row.Content == null || row.Content.Count < 1)
                return;

            if (row.Content[0].Value.StartsWith("V "))
            {
                DatanormHelpers = new List<DatanormHelper>();

                string rowStr = row.Content[0].Value;

                // The company name is the 40 characters after the first 8, trimmed. Substring
                // throws ArgumentOutOfRangeException if the value is shorter than 48 characters.
                rowStr = rowStr.Substring(8);

                rowStr = rowStr.Substring(0, 40).Trim();

                Supplier s = null;

                // The supplier is matched by exact company text. A new supplier is stored right
                // away so that it has a Hashcode when BulkInsert runs.
                s = DataCollection.CurrentInstance.PersonSupplier.FirstOrDefault(p => p.Company == rowStr);
                if (s == null)
                {
                    s = new Supplier();
                    s.IsLoaded = true;
                    s.Company = rowStr;
                    DataCollection.CurrentInstance.PersonSupplier.Add(s);
                    StoringProcessor.HandleStorable(s);
                }
                Supplier = s;
            }
            else if (row.Content[0].Value == "A")
            {
                DatanormHelper dnh = new DatanormHelper();
                // Values come from content positions 2, 4, 5, 8 and 9, so an "A" row needs at
                // least ten entries. The price stays as text here.
                dnh.Number = row.Content[2].Value;
                dnh.Name = row.Content[4].Value;
                dnh.Details = row.Content[5].Value;
                dnh.Unit = row.Content[8].Value;
                dnh.Price = row.Content[9].Value;
                DatanormHelpers.Add(dnh);
            }

            // This runs for every row that passes the null check, including rows that are neither
            // "V " nor "A" and are otherwise ignored.
            row.ImportErrors = new List<string>();
            row.ImportHasErrors = false;
        }

        /// <summary>
        /// With filterSync true, only rows with Sync = 1 are returned. Each column is read by the
        /// matching property name, so the table columns must use those names.
        /// </summary>
        public static List<DatanormHelper> GetAllDatanormHelper(DataCollection dataCollection, bool filterSync)
        {
            List<DatanormHelper> helpers = new List<DatanormHelper>();
            string sqlString = "";
            if (filterSync)
            {
                sqlString = $"SELECT * FROM datanorm WHERE Sync = 1;";
            }
            else
            {
                sqlString = $"SELECT * FROM datanorm;";
            }

            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                using (var command = dataCollection.Client.CreateCommand(sqlString, connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            DatanormHelper helper = new DatanormHelper();
                            // Unlike the helpers built from "A" rows, these also carry the
                            // database Id, supplier hashcode and Sync flag.
                            helper.Id = ReaderConversion.ToInt32(reader, nameof(DatanormHelper.Id));
                            helper.SupplierHashcode = ReaderConversion.ToString(reader, nameof(DatanormHelper.SupplierHashcode));
                            helper.Sync = ReaderConversion.ToBool(reader, nameof(DatanormHelper.Sync));
                            helper.Number = ReaderConversion.ToString(reader, nameof(DatanormHelper.Number));
                            helper.Name = ReaderConversion.ToString(reader, nameof(DatanormHelper.Name));
                            helper.Details = ReaderConversion.ToString(reader, nameof(DatanormHelper.Details));
                            helper.Unit = ReaderConversion.ToString(reader, nameof(DatanormHelper.Unit));
                            helper.Price = ReaderConversion.ToString(reader, nameof(DatanormHelper.Price));
                            helpers.Add(helper);
                        }
                    }
                }
            }

            return helpers;
        }

        /// <summary>
        /// Clears Sync on every row and then sets it on the given Ids. For example, Ids 3 and 7
        /// give "... WHERE Id IN (3, 7);".
        /// </summary>
        public static void UpdateSync(DataCollection dataCollection, List<DatanormHelper> helper)
        {
            string extendedSql = $"UPDATE datanorm SET Sync = 0; UPDATE datanorm SET Sync = 1 WHERE Id IN (";

            extendedSql += string.Join(", ", helper.Select(h => h.Id));
            extendedSql += ");";
            // An empty list would leave "IN ()", so only the reset statement is kept and every row
            // ends up unmarked.
            if (!helper.Any())
                extendedSql = "UPDATE datanorm SET Sync = 0;";
            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                using (var command = dataCollection.Client.CreateCommand(extendedSql, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Replaces any pending import list with the marked rows. The list is set to null at the
        /// end, so a BulkInsert called afterwards does nothing.
        /// </summary>
        public static void SyncDatanormToIxrino(DataCollection dataCollection)
        {
            DatanormHelpers = GetAllDatanormHelper(dataCollection, true);

            List<IStorableBase> abstractsStorable = new List<IStorableBase>();

            ArticleSummary articleSummary = null;

            Supply supply = null;

            foreach (var helper in DatanormHelpers)
            {
                // The article is matched by Barcode equal to the Datanorm number. A missing
                // article is created as a rental, regular, instance-managed article with that
                // barcode.
                articleSummary = dataCollection.ArticleSummaries.FirstOrDefault(a => a.Barcode == helper.Number);
                if (articleSummary == null)
                {
                    articleSummary = new ArticleSummary();
                    articleSummary.IsLoaded = true;
                    articleSummary.ArticleType = ArticleType.Rental;
                    articleSummary.ArticleVariation = ArticleVariation.Regular;
                    articleSummary.ManagementType = ArticleManagementType.Instance;

                    var genericNumberAssignment = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, articleSummary.ArticleType);
                    articleSummary.Barcode = helper.Number;
                    dataCollection.AddUnique(articleSummary);
                }
                // Found articles are overwritten too. For example, Name "Pipe" and Details " 20 mm
                // " give "Pipe 20 mm", and the short name is just "Pipe".
                articleSummary.Name = helper.Name.Trim() + " " + helper.Details.Trim();
                articleSummary.NameTranslated = articleSummary.Name;
                articleSummary.FormattedNameTranslated = Extensions.GetFormattedRtfString(articleSummary.Name, true);
                articleSummary.Shortname = helper.Name.Trim();
                articleSummary.ShortnameTranslated = helper.Name.Trim();
                articleSummary.HasChanged = true;
                abstractsStorable.Add(articleSummary);

                // A supply is matched by supplier hashcode and external number. A new supply is
                // added to the collection and to the article only if the supplier resolves.
                // Otherwise it is neither filled nor stored.
                supply = dataCollection.Supplies.FirstOrDefault(s => s.SupplierHashcode == helper.SupplierHashcode && s.ExternalArticleNumber == helper.Number);
                if (supply == null)
                {
                    supply = new Supply(dataCollection.Configuration, dataCollection.Client);
                    supply.IsLoaded = true;
                    supply.Supplier = dataCollection.GetPersonSupplier(helper.SupplierHashcode);

                    if (supply.Supplier != null)
                    {
                        dataCollection.Supplies.Add(supply);
                        articleSummary.Supplies.Add(supply);
                    }
                }

                if (supply.Supplier != null)
                {
                    supply.Summary = articleSummary;
                    supply.ArticleSummaryHashcode = articleSummary.Hashcode;
                    supply.ExternalName = articleSummary.Name;
                    supply.ExternalArticleNumber = helper.Number;
                    supply.CurrencyExchangeFactor = 1.0m;
                    supply.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
                    // The price text is read as hundredths. For example, "1250" becomes 12.50.
                    // Convert.ToDecimal uses the current culture and throws on text that is not a
                    // number.
                    supply.PurchasingListPrice = System.Convert.ToDecimal(helper.Price) / 100;
                    supply.PricePresentation = PricePresentation.GetPricePresentation(dataCollection.Configuration, false);
                    supply.HasChanged = true;
                    abstractsStorable.Add(supply);
                }
            }

            // Everything changed in the loop is handed over in one call after the loop.
            StoringProcessor.HandleStorable(abstractsStorable);

            DatanormHelpers = null;
        }

        /// <summary>
        /// Does nothing when no import list is pending, for example when no "V " row was read or
        /// the list was already consumed.
        /// </summary>
        public static void BulkInsert(DataCollection dataCollection)
        {
            if (DatanormHelpers == null)
                return;

            string supplierHashcode = ExportFileController.EscapeSqlString(Supplier.Hashcode, dataCollection.Client.EscapeBackslash);

            // The numbers marked for sync are saved before the delete, so the marking survives a
            // re-import of the same supplier.
            List<string> syncs = new List<string>();
            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                using (var command = dataCollection.Client.CreateCommand($"SELECT Number FROM datanorm WHERE SupplierHashcode = '{supplierHashcode}' AND Sync = 1;", connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            syncs.Add(ReaderConversion.ToString(reader, "Number"));
                        }
                    }
                }
            }

            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                // Removes all of this supplier's staged rows, marked or not. The rows are then
                // rebuilt from the current list.
                using (var command = dataCollection.Client.CreateCommand($"DELETE FROM datanorm WHERE SupplierHashcode = '{supplierHashcode}';", connection))
                {
                    command.ExecuteNonQuery();
                }
            }

            StringBuilder sb = new StringBuilder();
            string insertHead = "INSERT INTO datanorm ( SupplierHashcode, Sync, Number, Name, Details, Unit, Price ) VALUES ";
            int counter = 0;

            // Rows go out as multi-row INSERT statements. A batch is run every 10000 rows and at
            // the last row, so 25000 helpers give batches of 10000, 10000 and 5000.
            if (DatanormHelpers.Count() > 0)
            {
                sb.Append(insertHead);
                bool onlyOnce = true;
                foreach (var helper in DatanormHelpers)
                {
                    counter += 1;
                    // onlyOnce is true only for the first tuple of a batch, so commas go between
                    // tuples and never before the first one.
                    if (!onlyOnce)
                    {
                        sb.Append(",");
                    }

                    onlyOnce = false;

                    // Sync is only ever set to true here. Helpers read from "A" rows start with
                    // false, so only the saved numbers stay marked.
                    if (syncs.Contains(helper.Number))
                        helper.Sync = true;

                    // Every value, Sync included, is written as a quoted string:
                    // ('hash','1','number','name','details','unit','price').
                    sb.Append("('");
                    sb.Append(supplierHashcode);
                    sb.Append(_separator);
                    sb.Append(Convert.ToInt32(helper.Sync));
                    sb.Append(_separator);
                    sb.Append(ExportFileController.EscapeSqlString(helper.Number, dataCollection.Client.EscapeBackslash));
                    sb.Append(_separator);
                    sb.Append(ExportFileController.EscapeSqlString(helper.Name, dataCollection.Client.EscapeBackslash));
                    sb.Append(_separator);
                    sb.Append(ExportFileController.EscapeSqlString(helper.Details, dataCollection.Client.EscapeBackslash));
                    sb.Append(_separator);
                    sb.Append(ExportFileController.EscapeSqlString(helper.Unit, dataCollection.Client.EscapeBackslash));
                    sb.Append(_separator);
                    sb.Append(ExportFileController.EscapeSqlString(helper.Price, dataCollection.Client.EscapeBackslash));
                    sb.Append("')");

                    // Count() is checked against counter, so the final partial batch is flushed at
                    // the last helper.
                    if (counter % 10000 == 0 || counter == DatanormHelpers.Count())
                    {
                        sb.Append(";");
                        var sql = sb.ToString();
                        if (!string.IsNullOrEmpty(sql))
                        {
                            using (var connection = dataCollection.Client.CreateOpenConnection())
                            {
                                using (var command = dataCollection.Client.CreateCommand(sql, connection))
                                {
                                    command.ExecuteNonQuery();
                                }
                            }
                        }
                        // After the last flush the builder holds only the header, and it is never
                        // run.
                        sb.Clear();
                        sb.Append(insertHead);
                        onlyOnce = true;
                    }
                }
            }

            // Cleared so that a second call does not insert the same rows again.
            DatanormHelpers = null;
        }

        #endregion Functions

        #region Fields

        /// <summary>
        /// Closes one quoted value and opens the next one inside a VALUES tuple.
        /// </summary>
        private static string _separator = "','";

        #endregion Fields
    }

    /// <summary>
    /// One staged Datanorm article line. The number, texts and price are kept as raw strings, as in
    /// the datanorm table.
    /// </summary>
    public class DatanormHelper
    {
        #region Properties 

        public int Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string Details { get; set; }
        public string Unit { get; set; }
        public string Price { get; set; }
        public string SupplierHashcode { get; set; }
        /// <summary>
        /// True marks the row for SyncDatanormToIxrino. It is kept across re-imports by BulkInsert
        /// and set by UpdateSync.
        /// </summary>
        public bool Sync { get; set; }

        /// <summary>
        /// This builds the same text as the article name in SyncDatanormToIxrino. It throws if
        /// Name or Details is null.
        /// </summary>
        public string NameDetailed => Name.Trim() + " " + Details.Trim();

        #endregion Properties
    }
}
