using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Generic
{
    /// <summary>
    /// One article name translation as listed by ArticleNameTranslationUserControl: the text and
    /// the name of its language.
    /// </summary>
    public class ArticleSummaryTextValue
    {
        public ArticleSummaryText ArticleSummaryText { get; set; }

        /// <summary>
        /// Name of the language the text belongs to; empty when the language is unknown.
        /// </summary>
        public string Language
        {
            get
            {
                var hashcode = ArticleSummaryText?.TranslationCollectionHashcode;
                var language = DataCollection.CurrentInstance?.Languages.FirstOrDefault(l => l.Hashcode == hashcode);
                return language?.Name ?? string.Empty;
            }
        }

        public string Name
        {
            get => ArticleSummaryText?.Name;
            set { if (ArticleSummaryText != null) ArticleSummaryText.Name = value; }
        }

        public override string ToString()
        {
            return Language + ": " + Name;
        }
    }
}
