/*
 * Groups the inventory entries that belong to one `ArticleSummary` and derives the values of one
 * inventory row from them. The first entry in the list stands for all of them in shared fields
 * like name, barcode and warehouse, so most members need at least one entry. Mass articles keep
 * their quantities on that first entry (`TargetQuantity`, `DetectedQuantity`). All other articles
 * count list entries and their `IsDetected` flags. The column properties build two-line
 * "should"/"is" cells from translated labels, once with plain line breaks and once as RTF text
 * joined by `\line`. `GetProperty` serves these values to the export by key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// The summary passed to the constructor decides the counting mode through its
    /// `ManagementType`; a null summary is treated as a counted article.
    /// </summary>
    public class InventoryArticleSummary: IExportable, INotifyPropertyChanged
    {
        public List<InventoryArticle> InventoryArticles { get; set; }
        /// <summary>
        /// Null when the list is empty; the null-tolerant `Common*` members then return null or
        /// false, while members that read it directly throw.
        /// </summary>
        public InventoryArticle InventoryArticle => InventoryArticles.FirstOrDefault();
        public ArticleSummary Summary { get; set; }
        public string CommonName => InventoryArticle?.Name;
        public string CommonWarehouseStoragePlace => InventoryArticle?.WarehouseStoragePlace;
        public bool CommonIsAvailable => InventoryArticle?.IsAvailable ?? false;
        public bool CommonIsNew => InventoryArticle?.IsNew ?? false;
        /// <summary>
        /// Arithmetic mean of all entries' purchase prices. For example, 10, 20 and 30 give 60 / 3
        /// = 20. With no entries the sum stays 0 and the count check prevents a division by zero.
        /// </summary>
        public decimal CommonPurchasePrice
        {
            get
            {
                decimal result = new decimal();
                foreach (var invArt in InventoryArticles)
                {
                    result += invArt.PurchasePrice;
                }
                if(InventoryArticles.Count > 0)
                    result = result / InventoryArticles.Count;
                return result;
            }
        }
        /// <summary>
        /// Average price times the number found; for example, 2 detected entries at an average of
        /// 20 give 40.
        /// </summary>
        public decimal CommonTotalPurchasePrice => CountSelected * CommonPurchasePrice;
        /// <summary>
        /// Target amount: for mass articles the first entry's `TargetQuantity`, which requires an
        /// entry; otherwise the number of entries, each standing for one piece.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                if (Summary?.ManagementType == ArticleManagementType.MassArticle)
                    return InventoryArticle.TargetQuantity;
                return InventoryArticles.Count;
            }
        }
        /// <summary>
        /// Amount found: for mass articles the first entry's `DetectedQuantity`; otherwise the
        /// number of entries flagged `IsDetected`. For example, 3 entries with 2 flagged give 2.
        /// </summary>
        public decimal CountSelected
        {
            get
            {
                decimal result = 0;
                if (Summary?.ManagementType == ArticleManagementType.MassArticle)
                    return InventoryArticle.DetectedQuantity;
                for (int i = 0; i < InventoryArticles.Count; i++)
                {
                    if (InventoryArticles[i].IsDetected)
                        result += 1;
                }
                return result;
            }
        }
        /// <summary>
        /// True as soon as one entry has a non-empty serial number; false for an empty list.
        /// </summary>
        public bool UniqueArticlesContained
        {
            get
            {
                bool result = false;
                for (int i = 0; i < InventoryArticles.Count; i++)
                {
                    if (!string.IsNullOrEmpty(InventoryArticles[i].SerialNumber))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// The first line holds the name. When a manufacturer is set, a second line starting with
        /// the RTF `\line` control word holds it; this text is also what `GetProperty` returns for
        /// the key "CommonName".
        /// </summary>
        public string NameColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0}", CommonName));
                if (!string.IsNullOrEmpty(InventoryArticle?.Manufacturer))
                    sb.AppendLine(string.Format(" \\line {0}", InventoryArticle.Manufacturer));
                return sb.ToString();
            }
        }
        /// <summary>
        /// Plain-text cell: the article-number line is present only for mass articles, and the
        /// barcode line is always present. Both values come from the first entry.
        /// </summary>
        public string IdentifierColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Summary?.ManagementType == ArticleManagementType.MassArticle)
                    sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnArticleNumber"), InventoryArticle.ArticleNumber));
                sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnBarcode"), InventoryArticle.Barcode));
                return sb.ToString();
            }
        }
        /// <summary>
        /// Same content as `IdentifierColumn`, built as one RTF string with `\line` between the
        /// parts and no trailing line break.
        /// </summary>
        public string IdentifierRtfColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Summary?.ManagementType == ArticleManagementType.MassArticle)
                    sb.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnArticleNumber"), InventoryArticle.ArticleNumber));
                sb.Append(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnBarcode"), InventoryArticle.Barcode));
                return sb.ToString();
            }
        }
        /// <summary>
        /// "Should" shows `Quantity` and "is" shows `CountSelected`, each after its translated
        /// label.
        /// </summary>
        public string AmountColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), Quantity));
                sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs"), CountSelected));
                return sb.ToString();
            }
        }
        public string AmountRtfColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), Quantity));
                sb.Append(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs"), CountSelected));
                return sb.ToString();
            }
        }
        /// <summary>
        /// Only the "should" line carries a value, the first entry's warehouse; the "is" line holds
        /// just its label. The storage-place, availability and new-state columns below follow the
        /// same pattern.
        /// </summary>
        public string WarehouseColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), InventoryArticle.Warehouse));
                sb.AppendLine(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        public string WarehouseRtfColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), InventoryArticle.Warehouse));
                sb.Append(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        public string WarehouseStoragePlaceColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), CommonWarehouseStoragePlace));
                sb.AppendLine(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        public string WarehouseStoragePlaceRtfColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), CommonWarehouseStoragePlace));
                sb.Append(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        /// <summary>
        /// Availability is written as ✓ or ✗ by `GetBoolToUnicode`; an empty list counts as not
        /// available.
        /// </summary>
        public string IsAvailableColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), GetBoolToUnicode(CommonIsAvailable)));
                sb.AppendLine(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        public string IsAvailableRtfColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), GetBoolToUnicode(CommonIsAvailable)));
                sb.Append(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        public string IsNewColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), GetBoolToUnicode(CommonIsNew)));
                sb.AppendLine(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        public string IsNewRtfColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), GetBoolToUnicode(CommonIsNew)));
                sb.Append(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
                return sb.ToString();
            }
        }
        /// <summary>
        /// Reads and writes the first entry's flag; with no entries it reads as true and the setter
        /// does nothing.
        /// </summary>
        public bool IsSelectable 
        {
            get => InventoryArticle?.IsSelectable ?? true;
            set {
                if (InventoryArticle != null)
                    InventoryArticle.IsSelectable = value;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises `PropertyChanged` with a null property name, which under `INotifyPropertyChanged`
        /// tells listeners that all properties may have changed.
        /// </summary>
        public void InvokePropertyChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
        /// <summary>
        /// The getter returns `CountSelected` as text. The setter only stores into `_dummy`, so a
        /// value written here does not change any count.
        /// </summary>
        public string CountSelectedBinding
        {
            get => CountSelected.ToString();
            set => _dummy = value;
        }
        private string _dummy = string.Empty;
        public InventoryArticleSummary(ArticleSummary summary)
        {
            InventoryArticles = new List<InventoryArticle>();
            Summary = summary;
        }
        /// <summary>
        /// Mass articles always pass. Otherwise the entries not yet flagged are compared with the
        /// request: with 5 entries and 3 flagged, 2 remain, so 2 passes and 3 fails. The comparison
        /// uses decimals, so 1.5 also passes.
        /// </summary>
        public bool CheckingOutArticlesIsPossible(decimal requiredAmount)
        {
            bool result = true;
            decimal availableCounterArticles = new decimal();
            if (Summary?.ManagementType != ArticleManagementType.MassArticle)
            {
                for (int i = 0; i < InventoryArticles.Count; i++)
                {
                    if (!InventoryArticles[i].IsDetected)
                        availableCounterArticles += 1;
                }
                result = availableCounterArticles >= requiredAmount;
            }
            return result;
        }
        /// <summary>
        /// Records that an amount has been found, matching the counting mode used by
        /// `CountSelected`.
        /// </summary>
        public void CheckOutArticles(decimal amount)
        {
            int found = 0;
            if (Summary?.ManagementType == ArticleManagementType.MassArticle)
            {
                // For mass articles the amount is added in full to the first entry's
                // `DetectedQuantity`, with no upper bound checked here.
                InventoryArticle.DetectedQuantity += amount;
                return;
            }
            // Marks the first undetected entries until (int)amount are marked, so 2.7 marks 2 and
            // 0.5 marks none. If fewer remain, all remaining entries are marked.
            for (int i = 0; i < InventoryArticles.Count && found < (int)amount; i++)
            {
                if (!InventoryArticles[i].IsDetected)
                {
                    InventoryArticles[i].IsDetected = true;
                    found++;
                    if (found == (int)amount)
                        break;
                }
            }
        }
        /// <summary>
        /// The reverse of `CheckOutArticles`: for counted articles it clears `IsDetected` on the
        /// first flagged entries in list order, up to the requested number.
        /// </summary>
        public void RemoveSelectedArticles(int amountArticlesToRemove)
        {
            int currentAmountArticlesToRemove = 0;
            if (Summary?.ManagementType == ArticleManagementType.MassArticle)
            {
                // Mass articles subtract the amount directly from the first entry's
                // `DetectedQuantity`, with no lower bound applied here.
                InventoryArticle.DetectedQuantity -= amountArticlesToRemove;
                return;
            }
            for (int i = 0; i < InventoryArticles.Count; i++)
            {
                // The loop visits every entry, but the counter condition stops any further changes
                // once the requested number has been cleared.
                if (InventoryArticles[i].IsDetected && currentAmountArticlesToRemove < amountArticlesToRemove)
                {
                    InventoryArticles[i].IsDetected = false;
                    currentAmountArticlesToRemove++;
                }
            }
        }
        #region Interface IExportable
        /// <summary>
        /// Translated label for this exportable, taken from the key "Inventory".
        /// </summary>
        public string ExportName => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Inventory");
        /// <summary>
        /// Plain settable values kept separately from the values derived from the entries (for
        /// example `CommonWarehouseStoragePlace`).
        /// </summary>
        public decimal Amount { get; set; }
        public string WarehouseStoragePlace { get; set; }

        /// <summary>
        /// A few keys get special handling: "CommonName" returns the name column, and the two price
        /// keys return numbers formatted with N2. Any other non-empty key is read by reflection,
        /// and a result whose text parses as a bool is replaced with ✓ or ✗. If the result is still
        /// null or empty, the first entry's own `GetProperty` is asked. An exception is passed to
        /// `Log` and not rethrown, and null becomes an empty string.
        /// </summary>
        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                if (key == "CommonName")
                {
                    result = NameColumn;
                }
                else if (key == "CommonPurchasePrice")
                {
                    result = CommonPurchasePrice.ToString("N2");
                }
                else if (key == "CommonTotalPurchasePrice")
                {
                    result = CommonTotalPurchasePrice.ToString("N2");
                }
                else if (!string.IsNullOrEmpty(key))
                {
                    // `Type.GetProperty(string)` finds only public properties, but
                    // `GetGetMethod(true)` also returns a non-public getter of a property it
                    // found.
                    PropertyInfo pInfo = GetType().GetProperty(key);
                    if (pInfo != null)
                    {
                        result = pInfo.GetGetMethod(true).Invoke(this, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, null, null);
                        bool res = false;
                        // The test uses `ToString()`, so a string property holding "True" or
                        // "False" is converted to a symbol as well, for example to "✓".
                        if (result != null && bool.TryParse(result.ToString(), out res))
                            result = GetBoolToUnicode(res);
                    }
                }
                // An empty special column, such as a `NameColumn` with no name, also falls through
                // to the first entry's value for the same key.
                if (result == null || (result is string str && string.IsNullOrEmpty(str)))
                {
                    if (InventoryArticle != null)
                        result = InventoryArticle.GetProperty(key);
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
            if (result == null)
                result = string.Empty;
            return result;
        }

        /// <summary>
        /// Returns an empty string for every key and list.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        /// <summary>
        /// Maps true to ✓ and false to ✗; used in the display columns and for bool export values.
        /// </summary>
        private string GetBoolToUnicode(bool b)
        {
            if (!b)
                return "✗";
            return "✓";
        }
        #endregion
    }
}
