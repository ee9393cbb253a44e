/*
 * Links one newsletter to one article summary and loads or saves the whole set of links for a
 * newsletter at once. Each instance holds the two object references and their hashcodes, and the
 * Newsletter and ArticleSummary setters keep each pair in step. BulkLoad empties the newsletter's
 * NewsletterArticles list and refills it from a stored procedure, one instance per row. BulkSave
 * calls BulkDelete for the newsletter and then inserts one row per item in that list. Persistence
 * runs per newsletter through these static methods, with the database adapter passed in on each
 * call.
 */
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class NewsletterArticle : IStorable, IStorableBase
    {
        protected DatabaseApi.Adapter.Database _client;

        private Newsletter _newsletter;
        private ArticleSummary _articleSummary;

        public Config.Configuration Configuration { get; set; }

        /// <summary>
        /// Can be set on its own, as BulkLoad does, but any later assignment to Newsletter
        /// overwrites it.
        /// </summary>
        public string NewsletterHashcode { get; set; }

        public Newsletter Newsletter
        {
            get { return _newsletter; }
            // Keeps the reference and derives the hashcode from it: a newsletter with Hashcode
            // "a1b2" sets NewsletterHashcode to "a1b2", while null or a newsletter with an empty
            // Hashcode sets it to null.
            set
            {
                _newsletter = value;
                if (_newsletter != null && !string.IsNullOrEmpty(_newsletter.Hashcode) )
                {
                    NewsletterHashcode = _newsletter.Hashcode;
                    return;
                }
                NewsletterHashcode = null;
            } 
        }

        public string ArticleSummaryHashcode { get; set; }

        public ArticleSummary ArticleSummary
        {
            get { return _articleSummary; }
            // Same rule as the Newsletter setter: the summary's Hashcode is copied when it is
            // non-empty, and otherwise ArticleSummaryHashcode becomes null.
            set
            {
                _articleSummary = value;
                if (_articleSummary != null && !string.IsNullOrEmpty(_articleSummary.Hashcode))
                {
                    ArticleSummaryHashcode = _articleSummary.Hashcode;
                    return;
                }
                ArticleSummaryHashcode = null;
            }
        }

        /// <summary>
        /// Every new instance gets a fresh identity: a GUID in "N" format, which is 32 hex digits
        /// with no hyphens. BulkLoad replaces it with the stored value.
        /// </summary>
        public NewsletterArticle(Config.Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
        }


        /// <summary>
        /// Copies references, so the clone shares the same Newsletter and ArticleSummary objects.
        /// Each object is assigned before its hashcode, so the source's explicit hashcode wins over
        /// the one the setter derived. The clone keeps its own Hashcode and state flags.
        /// </summary>
        public void Clone(ref NewsletterArticle clone)
        {

            clone.ArticleSummary = ArticleSummary;
            clone.ArticleSummaryHashcode = ArticleSummaryHashcode;
            clone.Newsletter = Newsletter;
            clone.NewsletterHashcode = NewsletterHashcode;

        }

        #region IStorable Members

        /// <summary>
        /// Fixed type name returned for every instance.
        /// </summary>
        public string Identification
        {
            get
            {
                return "NewsletterArticle";
            }
        }

        public string Hashcode { get; set; }

        public bool IsStored { get; set; }

        public bool IsLoaded { get; set; }

        public bool HasChanged { get; set; }

        public bool IsDeleted { get; set; }

        public System.DateTime Created { get; set; }

        public System.DateTime Changed { get; set; }

        public string CreatedByHashcode { get; set; }

        public string LastModifiedByHashcode { get; set; }

        public void Load()
        {
        }

        public void Store()
        {
        }

        public void Update()
        {
        }

        public void Delete()
        {
        }

        #endregion

        #region Statics

        /// <summary>
        /// Replaces newsletter.NewsletterArticles with the rows the stored procedure returns for
        /// newsletter.Hashcode. Each row becomes a new instance whose creator, modifier and
        /// timestamps come from the row.
        /// </summary>
        public static void BulkLoad(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {

                // The list is emptied before the query, so the result replaces earlier contents
                // instead of being appended to them. If no rows come back, the list stays empty.
                newsletter.NewsletterArticles.Clear();
                client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERARTICLE_GET_FOR_NEWSLETTER",
                                                                     (command) =>
                                                                     {
                                                                         command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletter.Hashcode));
                                                                         using (System.Data.IDataReader reader = command.ExecuteReader())
                                                                         {
                                                                             while (reader.Read())
                                                                             {
                                                                                 // The constructor's GUID is only temporary and is
                                                                                 // overwritten by the Hashcode column on the next
                                                                                 // line.
                                                                                 NewsletterArticle newsletterArticle = new NewsletterArticle(configuration, client);

                                                                                 newsletterArticle.Hashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
                                                                                 newsletterArticle.NewsletterHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "NewsletterHashcode");
                                                                                 // This runs after NewsletterHashcode was read, so
                                                                                 // the setter overwrites the column value with
                                                                                 // newsletter.Hashcode, or with null if that is
                                                                                 // empty.
                                                                                 newsletterArticle.Newsletter = newsletter;
                                                                                 // Only the hashcode is read from the ArticleHashcode
                                                                                 // column. The ArticleSummary reference stays null.
                                                                                 newsletterArticle.ArticleSummaryHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "ArticleHashcode");

                                                                                 newsletterArticle.CreatedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "CreatedByHashcode");
                                                                                 newsletterArticle.LastModifiedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "LastModifiedByHashcode");

                                                                                 newsletterArticle.Created = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Created");
                                                                                 newsletterArticle.Changed = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Changed");

                                                                                 newsletter.NewsletterArticles.Add(newsletterArticle);
                                                                             }
                                                                         }
                                                                     });
            }
            catch (System.Exception functionException)
            {
                // Logs and rethrows with a bare throw, which keeps the original stack trace for
                // the caller.
                functionException.Log();
                throw;
            }
        }

        /// <summary>
        /// Calls BulkDelete first and the inserts second. When both run in that order, the stored
        /// links end up matching the in-memory list instead of having the list added to them.
        /// </summary>
        public static void BulkSave(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            BulkDelete(configuration, client, newsletter);
            BulkSaveNewsletterArticlesForNewsletter(configuration, client, newsletter);
        }

        private static void BulkSaveNewsletterArticlesForNewsletter(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {
                // Created and Changed come from the database clock through CURRENT_TIMESTAMP. The
                // in-memory Created and Changed values are not sent.
                const string insertStatement = "INSERT INTO newsletterarticles( Hashcode, NewsletterHashcode, ArticleHashcode, CreatedByHashcode, LastModifiedByHashcode, Created, Changed ) VALUES ( @hashcode, @newsletterHashcode, @articleHashcode, @createdByHashcode, @lastModifiedByHashcode, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP );";

                // With an empty list no connection is opened. BulkSave has already called
                // BulkDelete by then, so the newsletter ends up with no stored links.
                if (newsletter.NewsletterArticles.Count > 0)
                {
                    // One open connection serves every insert and is disposed when the loop ends
                    // or an insert throws.
                    using (System.Data.IDbConnection connection = client.CreateOpenConnection())
                    {
                        foreach (NewsletterArticle newsletterArticle in newsletter.NewsletterArticles)
                        {
                            // Each item gets its own command with the same statement text.
                            using (System.Data.IDbCommand command = client.CreateCommand(insertStatement, connection))
                            {
                                // Null hashcodes are written as empty strings, never as database
                                // NULL.
                                command.Parameters.Add(client.CreateParameter("@hashcode", newsletterArticle.Hashcode ?? string.Empty));
                                command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletterArticle.NewsletterHashcode ?? string.Empty));
                                command.Parameters.Add(client.CreateParameter("@articleHashcode", newsletterArticle.ArticleSummaryHashcode ?? string.Empty));
                                command.Parameters.Add(client.CreateParameter("@createdByHashcode", newsletterArticle.CreatedByHashcode ?? string.Empty));
                                command.Parameters.Add(client.CreateParameter("@lastModifiedByHashcode", newsletterArticle.LastModifiedByHashcode ?? string.Empty));
                                command.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (System.Exception functionException)
            {
                functionException.Log();
                throw;
            }
        }

        /// <summary>
        /// Removes all stored links for newsletter.Hashcode through a stored procedure. The
        /// in-memory list is left as it is.
        /// </summary>
        public static void BulkDelete(Config.Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {

                client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERARTICLE_DELETE_FOR_NEWSLETTER",
                                                   (command) =>
                                                   {
                                                       command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletter.Hashcode));
                                                       command.ExecuteNonQuery();
                                                   });
            }
            catch (System.Exception functionException)
            {
                functionException.Log();
                throw;
            }
        }

        #endregion
    }
}
