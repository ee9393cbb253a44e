/*
 * Accumulates one article's quantities in eight inventory slots and exposes its properties to
 * export by name. Callers find a row by article with GetComparisonArticleCount and add to one slot
 * with IncreaseCount. Difference and DifferenceStatus compare only slots 1 and 0.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models
{
    public class ComparisonArticleCount : IExportable
    {
        public Configuration Configuration { get; set; }
        public string Article { get; set; }
        /// <summary>
        /// Eight fixed slots, addressed by index 0 to 7 through IncreaseCount.
        /// </summary>
        public decimal CountInventory0 { get; set; }  
        public decimal CountInventory1 { get; set; }
        public decimal CountInventory2 { get; set; }
        public decimal CountInventory3 { get; set; }
        public decimal CountInventory4 { get; set; }
        public decimal CountInventory5 { get; set; }
        public decimal CountInventory6 { get; set; }
        public decimal CountInventory7 { get; set; }

        /// <summary>
        /// With 3 in slot 0 and 5 in slot 1, the difference is 2.
        /// </summary>
        public decimal Difference
        {
            get { return this.CountInventory1 - this.CountInventory0; }
        }

        /// <summary>
        /// Returns 0 when slots 0 and 1 are equal, 1 when slot 1 is higher and 2 when it is lower.
        /// </summary>
        public int DifferenceStatus
        {
            get
            {
                int result = 0; 
                if (this.Difference > 0) 
                {
                    result = 1;
                }
                else if(this.Difference < 0)
                {
                    result = 2;
                }
                return result;
            }
        }
        /// <summary>
        /// A linear search by exact, case-sensitive article text. It returns the first match or
        /// null, and throws on a null list.
        /// </summary>
        public static ComparisonArticleCount GetComparisonArticleCount(List<ComparisonArticleCount> comparisonArticleCounts, string article)
        { 
            ComparisonArticleCount result = null; 
            for (int i = 0; i < comparisonArticleCounts.Count; i++) 
            {
               if (comparisonArticleCounts[i].Article == article) 
                {
                    result = comparisonArticleCounts[i];                   
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// An index outside 0 to 7 changes nothing and raises no error.
        /// </summary>
        public static void IncreaseCount(ComparisonArticleCount comparisonArticleCount, int index, decimal count)
        {            
            if(index == 0)
            {
                comparisonArticleCount.CountInventory0 += count;
            }
            else if (index == 1)
            {
                comparisonArticleCount.CountInventory1 += count;
            }
            else if (index == 2)
            {
                comparisonArticleCount.CountInventory2 += count;
            }
            else if (index == 3)
            {
                comparisonArticleCount.CountInventory3 += count;
            }
            else if (index == 4)
            {
                comparisonArticleCount.CountInventory4 += count;
            }
            else if (index == 5)
            {
                comparisonArticleCount.CountInventory5 += count;
            }
            else if (index == 6)
            {
                comparisonArticleCount.CountInventory6 += count;
            }
            else if (index == 7)
            {
                comparisonArticleCount.CountInventory7 += count;
            } 
        }
        public int ComparedInventoriesCount { get; set; }
        public List<int> DisplayOrderList { get; set; }
        /// <summary>
        /// Configuration must be set, or reading this throws.
        /// </summary>
        public string ExportName
        {
            get
            {
                return this.Configuration.TranslationCollection.GetTranslation("Inventory");
            }
        }

        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                // Reflection finds a public property by name and calls its getter, even a
                // non-public getter. An unknown key makes GetProperty return null, so the call
                // throws, and the exception is logged and rethrown with its stack intact.
                result = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, null, null);
                // DateTime values become text in the configured date format, and null becomes an
                // empty string. Other values, such as the decimal counts, are returned boxed.
                if (result != null && result is DateTime)
                {
                    result = ((DateTime)result).ToString(Configuration.DateFormat.DateFormat);
                }
                if (result == null)
                {
                    result = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
            return result;
        }
        /// <summary>
        /// Always empty for this type.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }    
    }
}
