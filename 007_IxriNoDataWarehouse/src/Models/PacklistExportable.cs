/*
 * Wraps a Process and its packing-list rows for export and answers property lookups by name. On
 * each read, the cumulated properties build a new list. Rows with the same summary name are
 * merged: their amounts are summed, their texts joined, and the result sorted by name. One
 * property takes only rows with a bold name; the other takes every row that has a summary. Other
 * keys are passed to the Process.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models
{
    public class PacklistExportable : IExportable
    {
        public PacklistType PackListType { get; set; }
        public Process Process { get; set; }
        public List<PacklistArticle> SourcePacklistArticles { get; set; }

        /// <summary>
        /// Computed again on every get, so each read walks SourcePacklistArticles and returns a new
        /// list.
        /// </summary>
        public List<PacklistArticle> CumulatedPacklistArticles
        {
            get
            {
                return CumulatePacklistArticleQuantities(SourcePacklistArticles);
            }
        }
        public List<PacklistArticle> CumulatedPacklistArticlesIncludingContainerParts
        {
            get
            {
                return CumulatePacklistArticleQuantities(SourcePacklistArticles, includeContainerParts: true);
            }
        }
        /// <summary>
        /// Returned as set, with no merging.
        /// </summary>
        public List<PacklistArticle> PacklistArticles { get; set; }

        private List<PacklistArticle> CumulatePacklistArticleQuantities(List<PacklistArticle> packlistArticles, bool includeContainerParts = false)
        {
            List<PacklistArticle> cumulatedPacklistArticles = new List<PacklistArticle>();
            // SourcePacklistArticles must not be null. Rows without a Summary are skipped in both
            // modes.
            foreach (PacklistArticle packlistArticle in packlistArticles)
            {
                if (packlistArticle.Summary != null && (packlistArticle.NameIsBold || includeContainerParts))
                {
                    // The first row for a name becomes the accumulator. It is a new article built
                    // from that row's Summary and Amount, filled by the row's Clone, with its name
                    // prefix cleared.
                    if (cumulatedPacklistArticles.Where(da => da.Summary != null && da.Summary.Name == packlistArticle.Summary.Name).Count() == 0)
                    {
                        PacklistArticle cumulatedPacklistArticle = new PacklistArticle(packlistArticle.Summary, packlistArticle.Amount);
                        packlistArticle.Clone(ref cumulatedPacklistArticle);

                        cumulatedPacklistArticle.OverrideArticleNamePrefix = string.Empty;

                        cumulatedPacklistArticles.Add(cumulatedPacklistArticle);
                        continue;
                    }

                    if (packlistArticle.Summary != null && (packlistArticle.NameIsBold || includeContainerParts))
                    {

                        PacklistArticle cumulatedPacklistArticle = cumulatedPacklistArticles.Where(da => da.Summary != null && da.Summary.Name == packlistArticle.Summary.Name).FirstOrDefault();
                        if (cumulatedPacklistArticle != null)
                        {
                            // Later rows with the same name add into the accumulator, so amounts
                            // 2, 3 and 5 give one row of 10.
                            cumulatedPacklistArticle.Amount += packlistArticle.Amount;
                            cumulatedPacklistArticle.ExternalArticleQuantity += packlistArticle.ExternalArticleQuantity;
                            if (!string.IsNullOrEmpty(packlistArticle.ExternalArticleSupplier))
                            {
                                // Suppliers are joined with a comma and empty parts are dropped,
                                // so empty plus B gives B, and A plus A gives A, A.
                                cumulatedPacklistArticle.ExternalArticleSupplier = string.Join(", ", (new string[] { cumulatedPacklistArticle.ExternalArticleSupplier, packlistArticle.ExternalArticleSupplier }).Where(s => !string.IsNullOrEmpty(s)));
                            }
                            // Info texts are merged only when both rows have a Position.
                            if (cumulatedPacklistArticle.Position != null && packlistArticle.Position != null)
                            {
                                if (!string.IsNullOrEmpty(packlistArticle.Position.Info))
                                {
                                    cumulatedPacklistArticle.Position.Info = string.Join(", ", (new string[] { cumulatedPacklistArticle.Position.Info, packlistArticle.Position.Info }).Where(s => !string.IsNullOrEmpty(s)));
                                }
                                if (!string.IsNullOrEmpty(packlistArticle.Position.Info2))
                                {
                                    cumulatedPacklistArticle.Position.Info2 = string.Join(", ", (new string[] { cumulatedPacklistArticle.Position.Info2, packlistArticle.Position.Info2 }).Where(s => !string.IsNullOrEmpty(s)));
                                }
                                if (!string.IsNullOrEmpty(packlistArticle.Position.Info3))
                                {
                                    cumulatedPacklistArticle.Position.Info3 = string.Join(", ", (new string[] { cumulatedPacklistArticle.Position.Info3, packlistArticle.Position.Info3 }).Where(s => !string.IsNullOrEmpty(s)));
                                }
                            }
                        }
                    }
                }
            }

            // Sorting by name and then numbering SortIndex from 0 makes the index follow the
            // sorted order, not the source order.
            cumulatedPacklistArticles = cumulatedPacklistArticles.OrderBy(pa => pa.Summary.Name).ToList();
            for (int i = 0; i < cumulatedPacklistArticles.Count; i++)
            {
                cumulatedPacklistArticles[i].SortIndex = i;
            }

            return cumulatedPacklistArticles;
        }

        #region IExportable

        public string ExportName
        {
            get
            {
                // Stays empty when there is no current DataCollection or Configuration.
                string exportName = string.Empty;
                if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.Configuration != null)
                {
                    exportName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ComboBoxItemPackingList");
                }
                return exportName;
            }
        }

        public object GetProperty(string key)
        {
            if (key == "PacklistArticles")
            {
                return PacklistArticles;
            }
            if (key == "CumulatedPacklistArticles")
            {
                return CumulatedPacklistArticles;
            }
            // Every other key goes to Process with each "Process." removed, so Process.Name
            // becomes Name. A null Process throws here.
            return Process.GetProperty(key.Replace("Process.", ""));
        }
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
        #endregion
    }
}
