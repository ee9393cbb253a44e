/*
 * Pushes articles of one article type to a WooCommerce web shop. The task's settings hold the
 * WordPress, REST API and FTP credentials plus the image paths, and all of them are passed to a
 * WooCommerceController. Run first converts old stored structure and then pushes the articles,
 * blocking until the push completes. Any exception is logged and swallowed, so a failed sync does
 * not leave Run by throwing.
 */
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Enum;
using System;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class WebShopArticleSyncTask : ITask
    {
        public string? Hashcode { get; set; }
        public FailureBehavior FailureBehavior { get { return FailureBehavior.Default; } }

        /// <summary>
        /// Offered choices are undefined, selling, rental and consumable; the setting is optional.
        /// </summary>
        [ArticleTypeProperty("FormArticleType", new[] { "UNDEFINED", "SELLING", "RENTAL", "CONSUMABLE" },
                Mandatory = false)]
        public ArticleType ArticleType { get; set; }

        [StringProperty("FormWordPressUser", Mandatory = true)]
        public string WordPressUser { get; set; }

        [PasswordProperty("FormApplicationPw", Mandatory = true)]
        public string ApplicationPassword { get; set; }

        [StringProperty("FormRestApiUrlWP", Mandatory = true)]
        public string RestApiUrl { get; set; }

        [StringProperty("FormApiKey", Mandatory = true)]
        public string ApiKey { get; set; }

        [PasswordProperty("FormApiSecret", Mandatory = true)]
        public string ApiSecret { get; set; }

        [StringProperty("FormFtpUser", Mandatory = true)]
        public string FtpUser { get; set; }

        [PasswordProperty("FormFtpPassword", Mandatory = true)]
        public string FtpPassword { get; set; }

        /// <summary>
        /// The FTP path and the HTTP path are taken as two separate settings, both passed to the
        /// controller.
        /// </summary>
        [StringProperty("FormImageFtpPath", Mandatory = true)]
        public string FtpPath { get; set; }

        [StringProperty("FormImageHttpPath", Mandatory = true)]
        public string HttpImagePath { get; set; }




        /// <summary>
        /// When there is no current instance or it has no article summaries, Run returns without
        /// doing anything.
        /// </summary>
        public void Run()
        {
            try
            {
                if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.ArticleSummaries == null)
                {
                    return;
                }


                WooCommerceController controller = new WooCommerceController(DataCollection.CurrentInstance, WordPressUser, ApplicationPassword, RestApiUrl, ApiKey, ApiSecret, FtpUser, FtpPassword, FtpPath, HttpImagePath);
                // ConvertOldStructure is called before ArticlePush and is awaited by neither;
                // ArticlePush is waited on synchronously.
                controller.ConvertOldStructure();
                // Wait blocks the task's thread; a failure inside the push arrives as an
                // AggregateException and is caught below.
                controller.ArticlePush(this.ArticleType).Wait();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance!.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }



    }
}
