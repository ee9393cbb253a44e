/*
 * Scans every article summary that has warehouse entries and compares each warehouse's real stock,
 * fetched through ArticleController, with that entry's minimum stock and reorder levels.
 * FillMessageBuilder writes a header line once per summary and then one detail line per warehouse
 * that is at or below either level or has no stock record. When a summary collects any lines, Run
 * stores a single notification reminder for that summary under the CheckMinimumStocks reminder
 * setting.
 */
using IxriNo.DataWarehouse.Controller.Synchronizing;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using CyraRex.Controller;
using IxriNo.Core.Models;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class CheckMinimunStocksTask : ITask
    {
        public string Hashcode { get; set; }
        public FailureBehavior FailureBehavior { get { return FailureBehavior.Ignore; } }


        public void Run()
        {
            if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.ArticleSummaries == null) return;

            // The filtered summaries are copied with ToList before the loop, so the loop does not
            // enumerate the shared collection directly.
            foreach (ArticleSummary summary in DataCollection.CurrentInstance.ArticleSummaries.Where(a => a.WarehouseArticles != null && a.WarehouseArticles.Count > 0).ToList())
            {
                StringBuilder messageBuilder = new StringBuilder();
                // Real stock records come from the controller. The WarehouseArticles entries only
                // carry the configured levels.
                List<ArticleWarehouse> existingAw = ArticleController.GetArticleWarehouses(summary);
                foreach (WarehouseArticle warehouseArticles in summary.WarehouseArticles)
                {
                    // Records are matched by warehouse equality, and records without a warehouse
                    // are never matched.
                    ArticleWarehouse realStock = existingAw.FirstOrDefault(aw => aw.Warehouse != null && aw.Warehouse == warehouseArticles.Warehouse);
                    if(realStock == null)
                    {
                        // With no stock record, null is passed and the line reports a current
                        // stock of 0, whatever the configured levels are.
                        FillMessageBuilder(ref messageBuilder, summary, warehouseArticles, realStock); continue;
                    }
                    // Both comparisons are inclusive. With AmountTotal 5, MinimumStockLevel 5 and
                    // ReorderLevel 2, the first test is true and the warehouse is reported.
                    if (realStock.AmountTotal <= warehouseArticles.MinimumStockLevel || realStock.AmountTotal <= warehouseArticles.ReorderLevel)
                    {
                        FillMessageBuilder(ref messageBuilder, summary, warehouseArticles, realStock);
                    }
                }
                // The builder is non-empty only if FillMessageBuilder ran at least once for this
                // summary, so summaries with enough stock produce no reminder.
                if (!string.IsNullOrWhiteSpace(messageBuilder.ToString()))
                {
                    string subject = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderCheckMinimumStocksSubject");
                    SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.CheckMinimumStocks;
                    SettingsReminderSettings useSettings = DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);

                    ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, subject, null, messageBuilder.ToString(), useSettings.SettingName, null, null, null, summary, null);
                }
            }
        }

        /// <summary>
        /// Each call appends one detail line. A null articleWarehouse is treated as zero stock.
        /// </summary>
        private void FillMessageBuilder(ref StringBuilder messageBuilder, ArticleSummary summary, WarehouseArticle warehouseArticle, ArticleWarehouse articleWarehouse)
        {
            decimal currentStock = 0;
            if (articleWarehouse != null)
            {
                currentStock = articleWarehouse.AmountTotal;
            }

            // An empty builder means this is the first warehouse reported for the summary, so the
            // summary header goes in first.
            if (string.IsNullOrWhiteSpace(messageBuilder.ToString()))
            {
                string detail1 = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderCheckMinimumStocksDetail1");
                messageBuilder.AppendLine(string.Format(detail1, summary));
            }

            string detail2 = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderCheckMinimumStocksDetail2");
            // The format arguments are the warehouse {0}, current stock {1}, minimum stock level
            // {2} and reorder level {3}.
            messageBuilder.AppendLine(string.Format(detail2, warehouseArticle.Warehouse, currentStock, warehouseArticle.MinimumStockLevel, warehouseArticle.ReorderLevel));
        }

        public string Validate()
        {
            // Returns a fixed translated message and checks nothing.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
