/*
 * Represents one export row of a pack list, built around an ArticleInstance or an ArticleSummary,
 * together with its position, quantity, weight and volume totals, and its display flags. Export
 * code reads values by string key through GetProperty. GetProperty answers a fixed set of keys
 * itself and passes any other key to the GetPropertyByPath method of the article or the summary.
 * Text meant for RTF output goes through GetFormattedText. That method substitutes the page-break
 * control on page-break rows, adds bold controls when asked and turns Windows line breaks into RTF
 * line controls. Clone copies the row into an existing instance but gives it a freshly cloned
 * Position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    [System.Diagnostics.DebuggerDisplay("{SortIndex} | {MainContentToExport} | {MetaHeadlineName}")]
    public class PacklistArticle: Export.IExportable
    {
        /// <summary>
        /// Holds the summary that was assigned explicitly. While it is null, the getter falls back
        /// to Article.Summary, so a row built from an ArticleInstance needs no separate summary.
        /// </summary>
        ArticleSummary _summary;
        public ArticleSummary Summary
        {
            get 
            { 
                // The fallback applies only while nothing has been stored. Once a non-null summary
                // is assigned, it takes precedence over Article.Summary, even if Article changes
                // later.
                if(_summary == null && Article != null)
                {
                    return Article.Summary;
                }
                return _summary;
            }
            set { _summary = value; }
        }
        public ArticleInstance Article { get; set; }
        public ArticleInstance ParentArticle { get; set; }
        public List<ArticleInstance> ChildrenArticles { get; set; }
        public Position Position { get; set; }
        public string PositionHashcode { get; set; }
        public string PositionIndex { get; set; }

        public int RecursionDepth { get; set; }

        /// <summary>
        /// When set, every formatted text property returns RtfController.RtfPageBreak instead of
        /// names or comments.
        /// </summary>
        public bool IsPageBreak { get; set; }
        public bool IsGroupingHeadline { get; set; }
        public bool NameIsBold { get; set; }

        public string Info { get; set; }
        public string Info2 { get; set; }
        public string Info3 { get; set; }
        /// <summary>
        /// Returns the summary name passed through GetFormattedText. It is null when there is no
        /// summary and NameIsBold is off.
        /// </summary>
        public string MainContentToExport
        {
            get
            {
                return GetFormattedText(Summary?.Name);
            }
        }
        /// <summary>
        /// Applies the same steps as GetFormattedText, but only the name is bolded, and
        /// Position.Comment is appended on a new line before line breaks are converted. For
        /// example, the name "Cable" with the comment "spare" gives "Cable\line spare".
        /// </summary>
        public string MainContentToExportWithComment
        {
            get
            {
                var result = string.Empty;
                if (!IsPageBreak)
                {
                    result = Summary?.Name;
                    if (NameIsBold)
                    {
                        result = string.Format("\\b {0} \\b0 ", result);
                    }
                    var resultBuilder = new StringBuilder();
                    resultBuilder.Append(result);
                    if (Position != null && !string.IsNullOrWhiteSpace(Position.Comment))
                    {
                        // AppendLine inserts Environment.NewLine, so the \r\n replacement below
                        // turns it into an RTF line control only where the newline is \r\n.
                        resultBuilder.AppendLine();
                        resultBuilder.Append(Position.Comment);
                    }
                    result = resultBuilder.ToString();
                    if (!string.IsNullOrEmpty(result))
                    {
                        result = result.Replace("\r\n", "\\line ");
                    }
                }
                else
                {
                    result = RtfController.RtfPageBreak;
                }
                return result;
            }
        }
        /// <summary>
        /// When this is non-empty, GetProperty returns the Overwritten variants for the Name,
        /// ArticleNameWithPositionComment and PositionName keys.
        /// </summary>
        public string OverrideArticleNamePrefix { get; set; }
        public string OverwrittenArticleName
        {
            get
            {
                // The prefix and a space are added outside GetFormattedText, so the prefix is
                // never bolded. A page-break row yields the prefix followed by the page-break
                // control.
                return $"{OverrideArticleNamePrefix} {MainContentToExport}";
            }
        }
        public string OverwrittenArticleNameWithComment
        {
            get
            {
                return $"{OverrideArticleNamePrefix} {MainContentToExportWithComment}";
            }
        }
        public string OverwrittenPositionName
        {
            get
            {
                return $"{OverrideArticleNamePrefix} {PositionName}";
            }
        }
        /// <summary>
        /// Returns null when there is no Position, unless NameIsBold wraps the empty text in bold
        /// controls.
        /// </summary>
        public string PositionName
        {
            get
            {
                return GetFormattedText(Position?.Name);
            }
        }
        public decimal Amount { get; set; }
        public decimal ExternalArticleQuantity { get; set; }
        public string ExternalArticleSupplier { get; set; }

        public string OverrideArticleNumber { get; set; }
        public string OverrideWarehouseStoragePlace { get; set; }

        /// <summary>
        /// GetProperty only reports this flag as a check mark or a cross; nothing in this class
        /// changes the weight totals because of it.
        /// </summary>
        public bool IgnoreWeights { get; set; } = false;
        public decimal TotalNetWeight { get; set; }
        public decimal TotalGrossWeight { get; set; }

        public bool IgnoreVolumes { get; set; } = false;
        public decimal TotalNetVolume { get; set; }
        public decimal TotalGrossVolume { get; set; }

        public bool HasForwardFollowUpConnection { get; set; }
        public bool HasBackwardFollowUpConnection { get; set; }

        public string MetaHeadlineName { get; set; }
        public string SubGroupName { get; set; }
        public string SubGroupTradeName { get; set; }
        /// <summary>
        /// Defaults to 999, and both quantity constructors assign the same value again.
        /// </summary>
        public int SortIndex { get; set; } = 999;
        /// <summary>
        /// When set, Amount and ExternalArticleQuantity export as empty text. Unknown keys then
        /// skip the Article lookup and are resolved from the Summary instead.
        /// </summary>
        public bool NoAmount { get; set; } = false;

        /// <summary>
        /// This is needed for the packlist working day column to write working days for the furthest time period
        /// </summary>
        public string WorkingDays { get; set; }

        /// <summary>
        /// Initializes only ChildrenArticles; Article, Summary and Position stay null until they
        /// are assigned.
        /// </summary>
        public PacklistArticle()
        {
            ChildrenArticles = new List<ArticleInstance>();
        }
        public PacklistArticle(ArticleInstance article, decimal quantity)
        {
            Article = article;
            Amount = quantity;
            SortIndex = 999;
            ChildrenArticles = new List<ArticleInstance>();
        }
        /// <summary>
        /// Stores the summary explicitly and leaves Article null. Article-only keys such as
        /// ArticleNumber then return null, and unknown keys are resolved from the summary.
        /// </summary>
        public PacklistArticle(ArticleSummary summary, decimal quantity)
        {
            Summary = summary;
            Amount = quantity;
            SortIndex = 999;
            ChildrenArticles = new List<ArticleInstance>();
        }
        /// <summary>
        /// Checks the key against the known names in order, and the first match returns. Any other
        /// key goes to Article.GetPropertyByPath when an article exists and NoAmount is off,
        /// otherwise to Summary.GetPropertyByPath, otherwise it returns empty text. Most results
        /// are strings, but DefaultStoragePlace returns the storage place value itself.
        /// </summary>
        public object GetProperty(string key)
        {
            if (key == "Amount")
            {
                if(NoAmount)
                {
                    return string.Empty;
                }
                // decimal.ToString() uses the current culture, so 1.5 may come out as "1,5".
                return Amount.ToString();
            }
            else if(key == "ExternalArticleQuantity")
            {
                if (NoAmount)
                {
                    return string.Empty;
                }
                return ExternalArticleQuantity.ToString();
            }
            else if (key == "ExternalArticleSupplier")
            {
                return ExternalArticleSupplier;
            }
            else if (key == "ArticleNumber")
            {
                if (string.IsNullOrEmpty(OverrideArticleNumber))
                {
                    return Article?.ArticleNumber;
                }
                else
                {
                    return OverrideArticleNumber;
                }
            }
            else if (key == "StoragePlace")
            {
                // Prefers the storage place of the concrete article, then the default of the
                // summary, and returns empty text when neither is set.
                if(Article?.WarehouseStoragePlace?.StoragePlace != null)
                {
                    return Article.WarehouseStoragePlace.StoragePlace;
                }
                else if(Summary?.DefaultWarehouseStoragePlace?.StoragePlace != null)
                {
                    return Summary.DefaultWarehouseStoragePlace.StoragePlace;
                }
                else
                {
                    return string.Empty;
                }
            }
            else if(key == "DefaultStoragePlace")
            {
                // Returns the storage place objects rather than their text, or empty text when
                // neither exists.
                if(Article?.DefaultWarehouseStoragePlace != null)
                {
                    return Article.DefaultWarehouseStoragePlace;
                }
                else if(Summary?.DefaultWarehouseStoragePlace != null)
                {
                    return Summary.DefaultWarehouseStoragePlace;
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (key == "WarehousePlusStoragePlace")
            {
                if (Article?.WarehousePlusStoragePlace != null)
                {
                    return Article.WarehousePlusStoragePlace;
                }
                else if (Summary?.DefaultWarehouseStoragePlace?.WarehouseStoragePlaceString != null)
                {
                    return Summary.DefaultWarehouseStoragePlace.WarehouseStoragePlaceString;
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (key == "WarehouseStoragePlace")
            {
                // A non-empty override wins. Otherwise the article's place is used, then the
                // summary default, and finally empty text.
                if (string.IsNullOrEmpty(OverrideWarehouseStoragePlace))
                {
                    if (Article?.WarehouseStoragePlace == null)
                    {
                        return Summary?.DefaultWarehouseStoragePlace?.ToString() ?? "";
                    }
                    return Article?.WarehouseStoragePlace.ToString();
                }
                else
                {
                    return OverrideWarehouseStoragePlace;
                }
            }
            else if (key == "Warehouse")
            {
                // Uses the article's place when it has one. That path can return null when the
                // place has no warehouse, whereas the summary path returns empty text.
                if (Article?.WarehouseStoragePlace == null)
                {
                    return Summary?.DefaultWarehouseStoragePlace?.Warehouse?.ToString() ?? "";
                }
                return Article?.WarehouseStoragePlace.Warehouse?.ToString();
            }
            else if (key == "WarehouseStoragePlaceBarcode")
            {
                if (Article?.WarehouseStoragePlace == null)
                {
                    return Summary?.DefaultWarehouseStoragePlace?.Barcode ?? "";
                }
                return Article?.WarehouseStoragePlace.Barcode;
            }
            else if (key == "DefaultWarehouseStoragePlaceBarcode")
            {
                if (Article?.DefaultWarehouseStoragePlace == null)
                {
                    return Summary?.DefaultWarehouseStoragePlace?.Barcode ?? "";
                }
                return Article?.DefaultWarehouseStoragePlace.Barcode;
            }
            else if (key == "Name")
            {
                // With no prefix, the key returns the formatted summary name; with a prefix, it
                // returns the prefixed variant.
                if(string.IsNullOrEmpty(OverrideArticleNamePrefix))
                {
                    return MainContentToExport;
                }
                else
                {
                    return OverwrittenArticleName;
                }
            }
            else if (key == "ArticleNameWithPositionComment")
            {
                if(string.IsNullOrEmpty(OverrideArticleNamePrefix))
                {
                    return MainContentToExportWithComment;
                }
                else
                {
                    return OverwrittenArticleNameWithComment;
                }
            }
            else if (key == "HasForwardFollowUpConnection")
            {
                // Boolean columns export as a check mark or a cross instead of True or False.
                if(HasForwardFollowUpConnection) { return "✓"; }
                return "✗";
            }
            else if (key == "HasBackwardFollowUpConnection")
            {
                if(HasBackwardFollowUpConnection) { return "✓"; }
                return "✗";
            }
            else if (key == "WorkingDays")
            {
                return WorkingDays;
            }
            else if (key == "IgnoreWeights")
            {
                if (IgnoreWeights) { return "✓"; }
                return "✗";
            }
            else if (key == "TotalNetWeight")
            {
                // N5 formats with group separators and five decimals in the current culture. Under
                // an English culture, 1234.5 becomes "1,234.50000".
                return TotalNetWeight.ToString("N5");
            }
            else if (key == "TotalGrossWeight")
            {
                return TotalGrossWeight.ToString("N5");
            }
            else if (key == "IgnoreVolumes")
            {
                if (IgnoreVolumes) { return "✓"; }
                return "✗";
            }
            else if (key == "TotalNetVolume")
            {
                return TotalNetVolume.ToString("N5");
            }
            else if (key == "TotalGrossVolume")
            {
                return TotalGrossVolume.ToString("N5");
            }
            else if(key == "PositionIndex")
            {
                // Turns null into empty text, unlike the plain pass-through keys such as Info,
                // which return null as is.
                if(!string.IsNullOrEmpty(PositionIndex))
                {
                    return PositionIndex;
                }
                return "";
            }
            else if (key == "SubGroupName")
            {
                return SubGroupName;
            }
            else if (key == "SubGroupTradeName")
            {
                return SubGroupTradeName;
            }
            else if (key == "PositionHashcode")
            {
                // Reads Position.Hashcode, not this row's own PositionHashcode property.
                return Position?.Hashcode;
            }
            else if (key == "ParentPositionHashcode")
            {
                return Position?.ParentPositionHashcode;
            }
            else if (key == "ReferenceParentPositionHashcode")
            {
                return Position?.ReferenceParentPositionHashcode;
            }
            else if (key == "Info")
            {
                return Info;
            }
            else if (key == "Info2")
            {
                return Info2;
            }
            else if (key == "Info3")
            {
                return Info3;
            }
            else if (key == "PositionName")
            {
                if (string.IsNullOrEmpty(OverrideArticleNamePrefix))
                {
                    return PositionName;
                }
                else
                {
                    return OverwrittenPositionName;
                }
            }
            else if (key == "PositionInfo")
            {
                return Position?.Info;
            }
            else if (key == "PositionInfo2")
            {
                return Position?.Info2;
            }
            else if (key == "PositionInfo3")
            {
                return Position?.Info3;
            }
            else if (key == "PositionSketchUpFileName")
            {
                return Position?.SketchUpFileName;
            }
            else if (key == "ArticlesScanCodesColumn")
            {
                return ArticlesScanCodesColumn;
            }
            else if(key == "Summary.Shortname" && Summary != null)
            {
                var result = Summary.Shortname;
                if(string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(Summary.Name))
                {
                    result = Summary.Name;
                }
                return result;
            }
            else if(key == "ZE")
            {
                return SetupTimeTotalColumn;
            }
            else if(key == "Articlecode")
            {
                return Articlecode;
            }
            // NoAmount also steers this fallback, so rows flagged with it are always resolved from
            // the summary.
            if (Article != null && !NoAmount)
            {
                return Article.GetPropertyByPath(key);
            }
            else if(Summary != null)
            {
                return Summary.GetPropertyByPath(key);
            }
            return string.Empty;
        }
        /// <summary>
        /// Ignores both arguments and always returns empty text.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<Export.IExportable> exportables)
        {
            return string.Empty;
        }
        public string ExportName
        {
            get
            {
                return Article?.ExportName;
            }
        }

        /// <summary>
        /// Collects the ScanCodesColumn text of each article in Position.Articles that has at least
        /// one scan code, one per line with a trailing newline. It returns empty text when there is
        /// no position or no article list.
        /// </summary>
        public string ArticlesScanCodesColumn
        {
            get
            {
                var articles = Position?.Articles?.Select((pa) => { return pa.Article; }).ToList();
                var resultBuilder = new StringBuilder();
                if (articles != null)
                {
                    foreach (var article in articles)
                    {
                        if (article.ScanCodes != null && article.ScanCodes.Count > 0)
                        {
                            resultBuilder.AppendLine(article.ScanCodesColumn);
                        }
                    }
                }
                return resultBuilder.ToString();
            }
        }

        public bool IsChildrenForCaseSplitExport { get; set; }
        /// <summary>
        /// Blank for rows flagged as case-split children; otherwise it returns Position.Comment2,
        /// which is null when there is no position.
        /// </summary>
        public string SetupTimeTotalColumn
        {
            get 
            {
                if(IsChildrenForCaseSplitExport)
                {
                    return "";
                }
                return Position?.Comment2;
            }
        }

        /// <summary>
        /// For the position article number A12, builds the barcode block start, a switch to font
        /// 9999 at size 40 half-points, the text *A12*, a switch back to font 0 at size 16 with a
        /// line break, the plain A12 and the block end. It returns empty text for case-split
        /// children or when the position has no article number.
        /// </summary>
        public string Articlecode
        {
            get
            {
                if (IsChildrenForCaseSplitExport)
                {
                    return "";
                }
                var result = new StringBuilder();
                if (Position != null && !string.IsNullOrEmpty(Position.ArticleNumber))
                {
                    result.Append(RtfController.RtfBarcodeBlockStart);
                    result.Append("\\f9999\\fs40 ");
                    result.Append("*");
                    result.Append(Position.ArticleNumber);
                    result.Append("*");
                    result.Append("\\f0\\fs16\\line ");
                    result.Append(Position.ArticleNumber);
                    result.Append(RtfController.RtfBlockEnd);
                }
                return result.ToString();
            }
        }
        /// <summary>
        /// Copies this row into an existing instance passed by reference. Article and Summary are
        /// shared rather than copied. ParentArticle, ChildrenArticles, PositionHashcode,
        /// RecursionDepth, MetaHeadlineName and IsChildrenForCaseSplitExport keep whatever values
        /// the target already has.
        /// </summary>
        public void Clone(ref PacklistArticle clone)
        {
            clone.Article = Article;
            // Reading Summary here may return Article.Summary, which the clone then stores as its
            // own explicit summary. As a result, the clone no longer follows later changes to its
            // article's summary.
            clone.Summary = Summary;
            Position clonedPosition = new Position();
            // Needs a non-null Position, because Clone is called on it directly. The result goes
            // into a new Position, so edits to the clone's position do not touch this row's
            // position.
            Position.Clone(ref clonedPosition, true, false, false, false, true, true);
            clone.Position = clonedPosition;
            clone.PositionIndex = PositionIndex;
            clone.OverrideArticleNamePrefix = OverrideArticleNamePrefix;
            clone.Amount = Amount;
            clone.ExternalArticleQuantity = ExternalArticleQuantity;
            clone.ExternalArticleSupplier = ExternalArticleSupplier;
            clone.OverrideArticleNumber = OverrideArticleNumber;
            clone.OverrideWarehouseStoragePlace = OverrideWarehouseStoragePlace;
            clone.IgnoreWeights = IgnoreWeights;
            clone.TotalNetWeight = TotalNetWeight;
            clone.TotalGrossWeight = TotalGrossWeight;
            clone.IgnoreVolumes = IgnoreVolumes;
            clone.TotalNetVolume = TotalNetVolume;
            clone.TotalGrossVolume = TotalGrossVolume;
            clone.HasForwardFollowUpConnection = HasForwardFollowUpConnection;
            clone.HasBackwardFollowUpConnection = HasBackwardFollowUpConnection;
            clone.SubGroupName = SubGroupName;
            clone.SortIndex = SortIndex;
            clone.NoAmount = NoAmount;
            clone.WorkingDays = WorkingDays;
            clone.SubGroupTradeName = SubGroupTradeName;
            clone.IsGroupingHeadline = IsGroupingHeadline;
            clone.IsPageBreak = IsPageBreak;
            clone.NameIsBold = NameIsBold;
            clone.Info = Info;
            clone.Info2 = Info2;
            clone.Info3 = Info3;
        }
        /// <summary>
        /// Always returns empty text.
        /// </summary>
        public string SortDummy
        {
            get 
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Page-break rows ignore the text and return the RTF page-break control. Otherwise bold
        /// wrapping comes first, and then each \r\n becomes \line. For example, "Box\r\nLid" with
        /// NameIsBold gives "\b Box\line Lid \b0 ". Null text with NameIsBold off stays null.
        /// </summary>
        public string GetFormattedText(string text)
        {
            var result = string.Empty;
            if (!IsPageBreak)
            {
                result = text;
                if (NameIsBold)
                {
                    result = string.Format("\\b {0} \\b0 ", result);
                }
                if (!string.IsNullOrEmpty(result))
                {
                    result = result.Replace("\r\n", "\\line ");
                }
            }
            else
            {
                result = RtfController.RtfPageBreak;
            }
            return result;
        }
    }
}
