/*
 * Narrows a given list of supplies to those matching a text by combining two searches. The first
 * finds supplies whose article summary matches the text through ArticleSummarySqlFilter. The
 * second finds supplies whose ExternalName or ExternalArticleNumber contains the text in the
 * supplies table. Only supplies from the passed list can appear, and the second search adds only
 * supplies not already present.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class SupplySqlFilter
    {
        public static List<Supply> Filter(DataCollection dataCollection, List<Supply> supplies, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Empty text returns the very list passed in, not a copy.
                return supplies;
            }

            List<Supply> newSupplies = new List<Supply>();

            List<string> hashcodesResult = new List<string>();
            // Summary matches come first in the result, in the order the summaries are returned.
            foreach (var summary in ArticleSummarySqlFilter.Filter(dataCollection, text, null, null, null, null, null, null, false, null, null))
            {
                newSupplies.AddRange(supplies.Where(s => s.ArticleSummaryHashcode == summary.Hashcode));
            }
            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM supplies");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND ( ExternalName LIKE @name OR ExternalArticleNumber LIKE @name )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = sql.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // Database hits are restricted to the given supplies and appended after the summary
            // matches, skipping any already added.
            foreach (Supply supply in supplies.Where(s => hashcodesResult.Contains(s.Hashcode)).ToList())
            {
                if (!newSupplies.Contains(supply))
                {
                    newSupplies.Add(supply);
                }
            }
            return newSupplies;
        }
    }
}
