/*
 * Loads the parts recorded against one service article by queuing a stored procedure call with the
 * article's hashcode as its only parameter. The callback reads each result row into a helper that
 * holds a date, an article summary, a process and a quantity. Rows are added to the returned list
 * only inside that callback. Any exception is logged and passed on.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ArticleServicePartHelper
    {
        public static List<ArticleServicePartHelper> GetArticleServicePartHelperForArticle(DataCollection datacollection, ArticleInstance serviceArticle)
        {
            var serviceParts = new List<ArticleServicePartHelper>();

            // A null article gives an empty list and never reaches the database.
            if (serviceArticle != null)
            {
                try
                {
                    datacollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_SERVICE_PARTS_FOR_ARTICLE",
                    (command) =>
                    {
                        command.Parameters.Add(datacollection.Client.CreateParameter("@articleHashcode", serviceArticle.Hashcode));
                        using (var Read = command.ExecuteReader())
                        {
                            while (Read.Read())
                            {
                                var serviceReservationForSummaryHashcode = new ArticleServicePartHelper();
                                // Each row becomes one helper, so a part listed on several rows
                                // appears several times in the result.
                                serviceReservationForSummaryHashcode.Date = IxriNo.Core.Storing.Controller.ReaderConversion.ToDateTime(Read, "Date");
                                var summaryHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(Read, "SummaryHashcode");

                                // The summary comes from the static
                                // DataCollection.CurrentInstance, not from the datacollection
                                // argument, so the result depends on which instance is current.
                                serviceReservationForSummaryHashcode.Part = DataCollection.CurrentInstance.ArticleSummaries[summaryHashcode];
                                // The process is resolved through the passed collection, unlike
                                // the summary above.
                                serviceReservationForSummaryHashcode.Process = datacollection.GetProcess(IxriNo.Core.Storing.Controller.ReaderConversion.ToString(Read, "ProcessHashcode"));
                                serviceReservationForSummaryHashcode.Quantity = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal(Read, "Quantity");
                                serviceParts.Add(serviceReservationForSummaryHashcode);
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    // The exception is logged first and then rethrown unchanged, so callers still
                    // see the original failure and stack.
                    ex.Log();
                    throw;
                }

            }
            return serviceParts;
        }

        public DateTime Date { get; set; }
        public ArticleSummary Part { get; set; }
        public Process Process { get; set; }
        public decimal Quantity { get; set; }
    }
}
