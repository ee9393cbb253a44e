/*
 * Links an article instance, a position article and a position into one exportable row named
 * "ArticlePosition", whose column values are read by property path.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ArticlePosition : IExportable
    {
        public ArticleInstance Article { get; set; }
        public PositionArticle PositionArticle { get; set; }
        public Position Position { get; set; }

        public string ExportName
        {
            get { return "ArticlePosition"; }
        }

        public object GetProperty(string key)
        {
            try
            {
                // Any failure while resolving the path is logged and rethrown with `throw;`, so
                // the caller still sees the original exception and stack trace.
                return this.GetPropertyByPath(key);
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
    }
}
