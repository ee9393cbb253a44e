/*
 * Wraps an article instance with an optional scan code so the pair can be exported. Property
 * lookups answer ScanCode directly and forward every other key to the article. The export name is
 * also taken from the article.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class BarcodeArticle : IExportable
    {
        public ArticleInstance Article { get; set; }
        public string ScanCode { get; set; }
        public BarcodeArticle(ArticleInstance article)
        {
            Article = article;
        }

        public BarcodeArticle(ArticleInstance article, string scanCode)
        {
            Article = article;
            ScanCode = scanCode;
        }

        public object GetProperty(string key)
        {
            object returnObject = null;
            // The key must match exactly and case-sensitively. Any other key, including a
            // differently cased ScanCode, is forwarded to Article, so a null Article throws here.
            if (string.Equals(key, "ScanCode"))
            {
                returnObject = ScanCode;
            }
            else
            {
                returnObject = Article.GetProperty(key);
            }
            // Null results become an empty string, so exporters always get a non-null object.
            if (returnObject == null)
            {
                returnObject = string.Empty;
            }
            return returnObject;
        }
        /// <summary>
        /// Always returns an empty string, whatever the key or list.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
        public string ExportName
        {
            get
            {
                return Article.ExportName;
            }
        }
    }
}
