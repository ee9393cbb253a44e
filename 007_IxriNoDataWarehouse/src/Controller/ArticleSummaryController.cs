/*
 * Static helpers around article summaries: they group article instances into summaries, filter
 * summaries by supplier or by per-client overrides, save a summary, total up weights and volumes
 * through container children, count instances per warehouse, build window titles and pick a
 * special price. The class keeps no state of its own. Several methods read
 * DataCollection.CurrentInstance, and its CurrentClient decides which instances
 * GetArticleCountBase lets through. GetTemporaryCountForWarehouse starts from GetArticleCountBase,
 * and the instance window title is built on the summary window title.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.Common;
using MailKit;
using MimeKit;
using SqliteApi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace IxriNo.DataWarehouse.Controller
{
    public class ArticleSummaryController
    {
        /// <summary>
        /// Because the second attribute argument is true, any call to this method is a compile
        /// error; it also builds fresh ArticleSummary objects instead of returning the stored ones.
        /// </summary>
        [Obsolete("NICHT MEHR VERWENDEN. BAUT NEUE SUMMARIES. SEHR GEFÄHRLICH!", true)]
        public static List<ArticleSummary> GetArticleSummaries(List<ArticleInstance> articles = null, List<string> selected = null)
        {
            // With no list passed, every instance in the current data collection is grouped.
            if (articles == null) articles = DataCollection.CurrentInstance.ArticleInstances.ToList();
            List<ArticleSummary> tempReturnList = new List<ArticleSummary>();
            foreach (IGrouping<ArticleSummary, ArticleInstance> group in articles.GroupBy(a => a.Summary))
            {
                // Service articles get one new summary per instance; every other type gets one
                // summary holding the whole group, so three instances of one service summary yield
                // three summaries.
                if (group.Key.ArticleType == ArticleType.Service)
                {
                    foreach (ArticleInstance instance in group) tempReturnList.Add(new ArticleSummary() { Name = group.Key.Name, IsStored = true, ArticleInstances = new List<ArticleInstance>() { instance } });
                }
                else if (group.Count() > 0)
                {
                    tempReturnList.Add(new ArticleSummary() { Name = group.Key.Name, IsStored = true, ArticleInstances = group.ToList() });
                }
            }
            // Selection is rebuilt from scratch: each summary's selected list and charged amount
            // are reset first, then refilled from the given hashcodes.
            if (selected != null)
            {
                foreach (ArticleSummary summary in tempReturnList)
                {
                    summary.ArticlesSelected.Clear();
                    summary.ChargedAmount = 0m;
                }
                for (int i = 0; i < tempReturnList.Count; i++)
                {
                    // For each selected hashcode, every instance of the summary with that hashcode
                    // adds it once; a hashcode listed twice in selected is added twice.
                    for (int j = 0; j < selected.Count; j++)
                    {
                        for (int k = 0; k < tempReturnList[i].ArticleInstances.Count; k++)
                        {
                            if (tempReturnList[i].ArticleInstances[k].Hashcode == selected[j])
                            {
                                tempReturnList[i].ArticlesSelected.Add(selected[j]);
                            }
                        }
                    }
                }
            }
            return tempReturnList;
        }
        public static List<ArticleSummary> GetArticleSummariesBySupplier(List<ArticleSummary> articleSummaries, Person supplier)
        {
            List<string> hashcodes = new();
            // The callback adds one SummaryHashcode per result row of the stored procedure for
            // this supplier's hashcode.
            DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLES_GET_SUMMARYHASHCODES_FOR_SUPPLIER", (command) => 
            {
                command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@supplierHashcode", supplier.Hashcode));
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    hashcodes.Add(ReaderConversion.ToString(reader, "SummaryHashcode"));
                }
            });
            // Keeps the summaries whose Hashcode matches one of the collected values exactly, in
            // their original order; no match gives an empty list.
            return articleSummaries.Where(sum => hashcodes.Contains(sum.Hashcode)).ToList();
        }
        /// <summary>
        /// Speichert den neuen summary.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="summary"></param>
        public static void SaveArticleSummary(DataCollection dataCollection, ArticleSummary summary)
        {
            // The summary goes into the in-memory collection first, through AddUnique, and is then
            // passed to the storing processor.
            dataCollection.ArticleSummaries.AddUnique(summary);
            StoringProcessor.HandleStorable(summary);
        }
        /// <summary>
        /// Setzt die ClientOverride Eigenschaften in den Summaries passend zur Variable OverrideType.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="articleSummaries"></param>
        /// <param name="client"></param>
        public static void SetClientOverrideData(DataCollection dataCollection, List<ArticleSummary> articleSummaries, Client client = null)
        {
            if (client == null) client = dataCollection.CurrentClient;
            // Overrides without a summary hashcode are dropped; among overrides whose hashcodes
            // differ only in case, the first one is kept, giving at most one override per summary.
            Dictionary<string, ArticleSummaryClientOverride> comparison = dataCollection.GetArticleSummaryClientOverrides(client).Where(t => t.ArticleSummary?.Hashcode != null).ToLookup(t => t.ArticleSummary.Hashcode, StringComparer.OrdinalIgnoreCase).ToDictionary(kl => kl.Key, kl => kl.First());
            foreach (ArticleSummary summary in articleSummaries)
            {
                if (comparison.ContainsKey(summary.Hashcode))
                {
                    summary.SetClientOverrideData(comparison[summary.Hashcode], client);
                }
                else
                {
                    // Summaries with no override still get the call, with null, so every summary
                    // in the list is handled.
                    summary.SetClientOverrideData(null, client);
                }
            }
            // The caller's list is changed in place: summaries whose override hides them are
            // removed.
            articleSummaries.RemoveAll(new Predicate<ArticleSummary>(asum => asum.ClientOverrideHide));
        }
        /// <summary>
        /// Adds to the four running totals passed by reference, so callers must start them at zero
        /// or at a value they want to build on.
        /// </summary>
        public static void CalculateTotalWeightsVolumes(ArticleSummary summary, ref decimal netWeight, ref decimal netVolume, ref decimal grossWeight, ref decimal grossVolume, HashSet<string> tmpRecursionCheck = null)
        {
            if (summary.ArticleVariation == ArticleVariation.Container)
            {
                // One set is shared across the whole recursion; a container hashcode already in it
                // adds nothing, whether it comes back through a cycle or a second path.
                if (tmpRecursionCheck == null) tmpRecursionCheck = new HashSet<string>();
                if (tmpRecursionCheck.Add(summary.Hashcode))
                {
                    foreach (ContainerArticleChild child in summary.ContainerArticleChildren)
                    {
                        if (child.ChildSummary != null)
                        {
                            // Children flagged for neither weights nor dimensions add nothing
                            // here.
                            if (child.UseOwnWeights || child.UseOwnDimensions)
                            {
                                // Each child is totalled into its own zeroed variables so that it
                                // can be scaled by its quantity; a child with net weight 2 and
                                // quantity 3 adds 6 to netWeight.
                                decimal tmpChildNetWeight = 0m, tmpChildNetVolume = 0m, tmpChildGrossWeight = 0m, tmpChildGrossVolume = 0m;
                                CalculateTotalWeightsVolumes(child.ChildSummary, ref tmpChildNetWeight, ref tmpChildNetVolume, ref tmpChildGrossWeight, ref tmpChildGrossVolume, tmpRecursionCheck);
                                if (child.UseOwnWeights)
                                {
                                    netWeight += tmpChildNetWeight * child.Quantity;
                                    grossWeight += tmpChildGrossWeight * child.Quantity;
                                }
                                if (child.UseOwnDimensions)
                                {
                                    netVolume += tmpChildNetVolume * child.Quantity;
                                    grossVolume += tmpChildGrossVolume * child.Quantity;
                                }
                            }
                        }
                    }
                    // A container's own values are added after its children unless it is marked to
                    // ignore dimensions.
                    if (!summary.IgnoreDimensions)
                    {
                        netWeight += summary.Weight;
                        netVolume += summary.Volume;
                        grossWeight += summary.CaseWeight;
                        grossVolume += summary.CaseVolume;
                    }
                }
            }
            else
            {
                // A non-container adds only its own net and case values, with no quantity factor.
                netWeight += summary.Weight;
                netVolume += summary.Volume;
                grossWeight += summary.CaseWeight;
                grossVolume += summary.CaseVolume;
            }
        }
        //Summaries
        /// <summary>
        /// Gibt die temporäre Anzahl pro Lagerplatz zurück. Dies nur für den aktuellen Kunden.
        /// </summary>
        /// <param name="summary"></param>
        /// <param name="warehouseHashcode"></param>
        /// <param name="temporary"></param>
        /// <param name="countBroken"></param>
        /// <returns></returns>
        public static decimal GetTemporaryCountForWarehouse(ArticleSummary summary, string warehouseHashcode, bool temporary, bool countBroken, bool countOffset = true)
        {
            decimal returnValue = 0;
            // A null summary or a null instance list gives 0.
            if (summary != null && summary.ArticleInstances != null)
            {
                List<ArticleInstance> articles = GetArticleCountBase(summary);
                if(!temporary) articles = articles.Where(a => !a.IsTemporary).ToList();
                // The warehouse filter compares hashcodes, so instances without a warehouse only
                // count when warehouseHashcode is null.
                articles = articles.Where(a => a.Warehouse?.Hashcode == warehouseHashcode).ToList();
                decimal noheadcount = 0;
                if(!countOffset) //ausgelagerte aussortieren
                {
                    noheadcount  = ArticleController.CalculateArticleOffsetForWarehouse(DataCollection.CurrentInstance, summary, warehouseHashcode);
                    // The loop runs over a copy because instances are removed from the list inside
                    // it; instances that have a container parent are left out of the count.
                    foreach(ArticleInstance instance in articles.ToList())
                    {
                        if(ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, instance).Count() > 0)
                        {
                            if(articles.Remove(instance))
                                noheadcount--;
                        }
                    }
                }
                if (!countBroken) articles = articles.Where(a => !a.IsBroken).ToList();
                // The count is returned as a decimal even though it is always a whole number of
                // instances.
                returnValue = articles.Count();
            }
            return returnValue;
        }

        /// <summary>
        /// Callers must pass a summary with a non-null instance list.
        /// </summary>
        public static List<ArticleInstance> GetArticleCountBase(ArticleSummary summary)
        {
            // An instance counts only if it is neither deleted nor archived and is available over
            // the whole key window, from on or before CountKeyDateStart to on or after
            // CountKeyDateEnd.
            List<ArticleInstance> returnValue = summary.ArticleInstances.Where(a => !a.IsDeleted && !a.IsArchived && a.FirstAvailableDay <= summary.CountKeyDateStart && a.LastAvailableDay >= summary.CountKeyDateEnd).ToList();
            // Instances are kept when they have no owning client or when the current client owns
            // them or currently holds them.
            returnValue = returnValue.Where(a => a.OwningClient == null || a.OwningClient == DataCollection.CurrentInstance.CurrentClient || a.CurrentClient == DataCollection.CurrentInstance.CurrentClient).ToList();
            // Each count filter applies only when it is set.
            if (summary.CountFilterWarehouse != null) returnValue = returnValue.Where(a => a.Warehouse == summary.CountFilterWarehouse).ToList();
            if (summary.CountFilterWarehouseStoragePlace != null) returnValue = returnValue.Where(a => a.WarehouseStoragePlace == summary.CountFilterWarehouseStoragePlace).ToList();
            return returnValue;
        }
        /// <summary>
        /// Gibt den Titel des Summaries zurück.
        /// </summary>
        /// <param name="summary"></param>
        /// <returns></returns>
        public static string GetWindowTitle(ArticleSummary summary)
        {
            if (summary == null) return string.Empty;
            // Titles are joined with " | " in this order of preference: type, barcode and name;
            // type and name; type alone; barcode and name; barcode alone; otherwise Name
            // unchanged. A type with an empty barcode and the name X gives the type, " | " and X.
            if (summary.ArticleType != null && !string.IsNullOrEmpty(summary.Barcode))
            {
                return string.Format("{0} | {1} | {2}", summary.ArticleType, summary.Barcode, summary.Name);
            }
            else if(summary.ArticleType != null && !string.IsNullOrEmpty(summary.Name))
            {
                return string.Format("{0} | {1}", summary.ArticleType, summary.Name);
            }
            else if (summary.ArticleType != null)
            {
                return string.Format("{0}", summary.ArticleType);
            }
            else if(!string.IsNullOrEmpty(summary.Barcode) && !string.IsNullOrEmpty(summary.Name))
            {
                return summary.Barcode + " | " + summary.Name;
            }
            else if(!string.IsNullOrEmpty(summary.Barcode))
            {
                return summary.Barcode ?? "";
            }
            else return summary.Name;
        }
        /// <summary>
        /// Gibt den Titel des Artikels zurück
        /// </summary>
        /// <param name="article">Der Artikel, dem dieser Titel zugeordnet sein soll.</param>
        /// <returns></returns>
        public static string GetWindowTitle(ArticleInstance article)
        {
            if (article == null) return string.Empty;
            string tempHeadString = string.Empty;
            // Without a summary the title is only the article number.
            if (article.Summary != null) tempHeadString = GetWindowTitle(article.Summary) + " | ";
            return tempHeadString + article.ArticleNumber;
        }

        public static SpecialPrice GetBestMatchingSpecialPrice(ArticleSummary summary, DateTime? dateTime, CalculationBase calculationBase, Person person, Client client, List<SpecialPrice> specialPrices)
        {
            SpecialPrice tempSPrice = null;
            // Without a current data collection or a person, no price is chosen and null is
            // returned.
            if (DataCollection.CurrentInstance != null && person != null)
            {
                // For an archive copy the source hashcode is used, so prices stored for the person
                // it was copied from still match.
                string tempHashcode = person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode;
                // A price fits when it belongs to this summary and calculation base, is for this
                // person or for no person, for this client or for no client, and its start and end
                // limits hold for the date; an unset limit, or no date given, always fits.
                List<SpecialPrice> tempPrices = specialPrices.Where(sp => sp.ArticleSummary?.Hashcode == summary.Hashcode && sp.CalculationBase == calculationBase 
                                                                    && ((person == null || sp.PersonHashcode == null) || sp.PersonHashcode == tempHashcode)
                                                                    && (client == null || sp.Client == null || sp.Client == client)
                                                                    && ((dateTime == null || sp.TimelimitStart == null) || (sp.TimelimitStart != null && sp.TimelimitStart <= dateTime))
                                                                    && ((dateTime == null || sp.TimelimitEnd == null) || (sp.TimelimitEnd != null && sp.TimelimitEnd >= dateTime))).ToList();
                if (tempPrices.Count > 0)
                {
                    // Forced prices win over the others: with fits of 10 (forced) and 8, the
                    // result is 10; with none forced, the cheapest fit is chosen.
                    if (tempPrices.Any(sp => sp.ForcePrice))
                    {
                        tempSPrice = tempPrices.OrderBy(sp => sp.Price).FirstOrDefault(sp => sp.ForcePrice);
                    }
                    else
                    {
                        tempSPrice = tempPrices.OrderBy(sp => sp.Price).FirstOrDefault();
                    }
                }
            }
            return tempSPrice;
        }
    }
}
