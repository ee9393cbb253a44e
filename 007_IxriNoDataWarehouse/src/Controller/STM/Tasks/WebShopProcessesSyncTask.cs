/*
 * Fetches web-shop orders from WooCommerce and turns them into processes of the configured type
 * and variation. Run builds a WooCommerceController from the REST URL, key and secret only,
 * without the FTP or WordPress settings, and waits synchronously on OrderGrab. Unlike the article
 * sync task, it has no try/catch, so exceptions reach the caller.
 */
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using System;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class WebShopProcessesSyncTask : ITask
    {
        public string? Hashcode { get; set; }
        public FailureBehavior FailureBehavior { get { return FailureBehavior.Default; } }

        /// <summary>
        /// Only rental or selling process types are offered; both this and the variation are
        /// mandatory.
        /// </summary>
        [ProcessTypeProperty("FormProcessType", new[] { "RENTALPROCESS", "SELLINGPROCESS" }, Mandatory = true)]
        public ProcessType ProcessType { get; set; }

        [ProcessVariationProperty("FormProcessVariation", new[] { "OFFER", "CONFIRMATION" },
                Mandatory = true)]
        public ProcessVariation ProcessVariation { get; set; }

        [StringProperty("FormRestApiUrlWP", Mandatory = true)]
        public string RestApiUrl { get; set; }

        [StringProperty("FormApiKey", Mandatory = true)]
        public string ApiKey { get; set; }

        [PasswordProperty("FormApiSecret", Mandatory = true)]
        public string ApiSecret { get; set; }

        /// <summary>
        /// Optional lower bound passed to OrderGrab; null passes no date.
        /// </summary>
        [DateProperty("FormProcessesConsiderFrom", Mandatory = false)]
        public DateTime? ProcessesConsiderFrom { get; set; }



        public void Run()
        {
            // The guard checks article summaries even though orders are fetched; without them Run
            // returns without doing anything.
            if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.ArticleSummaries == null)
            {
                return;
            }


            WooCommerceController controller = new WooCommerceController(DataCollection.CurrentInstance, RestApiUrl, ApiKey, ApiSecret);
            // Wait blocks until the grab finishes, and a failure surfaces as an AggregateException
            // to the caller.
            controller.OrderGrab(this.ProcessType, this.ProcessVariation, this.ProcessesConsiderFrom).Wait();
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance!.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");

        }



    }
}
