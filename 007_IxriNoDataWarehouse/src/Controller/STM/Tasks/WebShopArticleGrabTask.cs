/*
 * Scheduled task that synchronizes articles from a WooCommerce shop. When the current data
 * collection and its article summaries are loaded, Run builds a WooCommerceController from the
 * configured REST URL, key and secret, then blocks until its article grab for the selected type
 * finishes.
 */
using System;

using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class WebShopArticleGrabTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// The form offers these four types, and the field is not mandatory.
        /// </summary>
        [ArticleTypeProperty("FormArticleType", new String[] { nameof(ArticleType.UNDEFINED),
                                                               nameof(ArticleType.SELLING),
                                                               nameof(ArticleType.RENTAL),
                                                               nameof(ArticleType.CONSUMABLE) },
                                                               Mandatory = false)]
        public ArticleType ArticleType { get; set; }

        [StringProperty("FormRestApiUrlWP", null, Mandatory = true)] public String RestApiUrl { get; set; }
        [StringProperty("FormApiKey", null, Mandatory = true)] public String ApiKey { get; set; }
        [PasswordProperty("FormApiSecret", Mandatory = true)] public String ApiSecret { get; set; }

        public void Run()
        {
            // Without a loaded data collection or article summaries, the run ends silently.
            if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.ArticleSummaries == null)
            {
                return;
            }
            
            // grab articles and synchronize them
            WooCommerceController wooCommerceController = new WooCommerceController(DataCollection.CurrentInstance, RestApiUrl, ApiKey, ApiSecret);
            // Wait blocks the calling thread; a failure inside the grab surfaces as an
            // AggregateException.
            wooCommerceController.ArticleGrab(ArticleType).Wait();
        }

        public string Validate()
        {
            // Returns a translated info text instead of checking the settings.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
