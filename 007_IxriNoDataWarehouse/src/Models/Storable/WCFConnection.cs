/*
 * Defines a database command provider and several storable entity classes, each mapped to a table
 * through StorableClass and StorableProperty attributes. Every persisted property writes through
 * SetPropertyField on StorableBase. PositionArticle's Article setter checks that call's result and
 * keeps ArticleSummary in step with the article. The Clone methods copy selected fields onto an
 * existing target. DocumentReference.Clone returns a fresh instance and, on request, adds it to
 * the current DataCollection and hands it to StoringProcessor.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Delivers direct connection to IxrinoDatabase
    /// </summary>
    internal class IxrinoDatabaseCommandProvider : IIDbCommandProvider
    {
        /// <summary>
        /// Held as a delegate rather than a Database instance, so the target database is looked up
        /// again on each CreateCommand call.
        /// </summary>
        private readonly Func<Database> getTargetDb;

        public IxrinoDatabaseCommandProvider(Func<Database> getTargetDb)
        {
            this.getTargetDb = getTargetDb;
        }

        public IDbCommand CreateCommand()
        {
            // Creates the command with empty text, so the caller must set CommandText before
            // executing it. A null delegate passed to the constructor fails here with a
            // NullReferenceException, not at construction.
            return this.getTargetDb().CreateCommand(string.Empty);
        }
    }

    [StorableClass(TableName = "legalforms")]
    public class LegalForm : StorableBase, ICloneable<LegalForm>
    {
        private string _name;

        #region Properties
        [StorableProperty()]
        public string Name
        {
            get => this._name;
            set => SetPropertyField(ref this._name, value);
        }

        #endregion

        /// <summary>
        /// Delegates the copy to GenericCloneController and writes into the object the caller
        /// passes in. A null clonedObject is handed on unchanged.
        /// </summary>
        public void Clone(ref LegalForm clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    [StorableClass(TableName = "documentreferences")]
    public class DocumentReference : StorableBase
    {
        private string _ownerHashcode;
        public OwnerType _ownerType;
        private string _documentHashcode;

        #region Column properties

        [StorableProperty]
        public string OwnerHashcode
        {
            get => this._ownerHashcode;
            set => SetPropertyField(ref this._ownerHashcode, value);
        }

        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get => this._ownerType;
            set => SetPropertyField(ref this._ownerType, value);
        }

        [StorableProperty]
        public string DocumentHashcode
        {
            get => this._documentHashcode;
            set => SetPropertyField(ref this._documentHashcode, value);
        }

        #endregion

        /// <summary>
        /// Copies the three column values into a new instance marked IsLoaded. With store false the
        /// copy is only returned. With store true it is first added to
        /// DataCollection.CurrentInstance.DocumentReferences and then passed to
        /// StoringProcessor.HandleStorable, in that order.
        /// </summary>
        public DocumentReference Clone(bool store)
        {
            var result = new DocumentReference
            {
                IsLoaded = true,
                OwnerHashcode = this.OwnerHashcode,
                OwnerType = this.OwnerType,
                DocumentHashcode = this.DocumentHashcode
            };

            if (!store)
                return result;

            DataCollection.CurrentInstance.DocumentReferences.Add(result);
            StoringProcessor.HandleStorable(result);

            return result;
        }
    }

    [StorableClass(TableName = "articleselectiongroups")]
    public class ArticleSelectionGroup : StorableBase, IOrderable
    {
        private string _name;
        private int _order;
        private string _filterText;
        private ArticleType _articleType;
        private ArticleVariation _articleVariation;
        private ArticleGroup _articleGroup;
        private Trade _trade;
        private AvailabilityGroup _availabilityGroup;
        private List<ArticleSummary> _articleSummaries;

        #region Properties
        [StorableProperty()]
        public string Name
        {
            get => this._name;
            set => SetPropertyField(ref this._name, value);
        }

        [StorableProperty()]
        public int Order
        {
            get => this._order;
            set => SetPropertyField(ref this._order, value);
        }

        [StorableProperty()]
        public string FilterText
        {
            get => this._filterText;
            set => SetPropertyField(ref this._filterText, value);
        }

        [StorableProperty(ColumnOverrideName = "ArticleType")]
        public ArticleType ArticleType
        {
            get => this._articleType;
            set => SetPropertyField(ref this._articleType, value);
        }

        [StorableProperty(ColumnOverrideName = "ArticleVariation")]
        public ArticleVariation ArticleVariation
        {
            get => this._articleVariation;
            set => SetPropertyField(ref this._articleVariation, value);
        }

        [StorableProperty()]
        public ArticleGroup ArticleGroup
        {
            get => this._articleGroup;
            set => SetPropertyField(ref this._articleGroup, value);
        }

        [StorableProperty()]
        public Trade Trade
        {
            get => this._trade;
            set => SetPropertyField(ref this._trade, value);
        }

        [StorableProperty()]
        public AvailabilityGroup AvailabilityGroup
        {
            get => this._availabilityGroup;
            set => SetPropertyField(ref this._availabilityGroup, value);
        }

        /// <summary>
        /// The list is stored as a collection of hashcodes in the articleselectiongroupsummaries
        /// table. Each child is written to the ArticleSummaryHashcode column, and IsDeleted is
        /// named as the deleted flag.
        /// </summary>
        [StorableProperty(
            Type = StorableProperty.StorableType.Collection,
            CollectionType = StorableProperty.CollectionDataType.Hashcode,
            TableName = "articleselectiongroupsummaries",
            ChildColumnOverrideName = "ArticleSummaryHashcode",
            DeletedFlag = nameof(IsDeleted))]
        public List<ArticleSummary> ArticleSummaries
        {
            get => this._articleSummaries;
            set => SetPropertyField(ref this._articleSummaries, value);
        }
        #endregion

        /// <summary>
        /// False only when every filter criterion is empty: no filter text, and no group,
        /// variation, trade or availability group. An ArticleType of null or Undefined also counts
        /// as empty. For example, FilterText "" with only Trade set returns true.
        /// </summary>
        public bool HasFilterSettings
        {
            get
            {
                if (string.IsNullOrEmpty(FilterText)
                    && ArticleGroup == null
                    && (ArticleType == null || ArticleType == ArticleType.Undefined)
                    && ArticleVariation == null
                    && Trade == null
                    && AvailabilityGroup == null)
                    return false;
                return true;
            }
        }

        public ArticleSelectionGroup()
        {
            // Starts with an empty list, so Clone and callers can Clear or AddRange without a null
            // check.
            ArticleSummaries = new List<ArticleSummary>();
        }

        /// <summary>
        /// Copies Name and Order, then replaces the target's summaries with the same ArticleSummary
        /// references in the same order. Clearing first keeps the target from collecting
        /// duplicates. The filter properties (FilterText, ArticleType, ArticleVariation,
        /// ArticleGroup, Trade, AvailabilityGroup) are not copied.
        /// </summary>
        public void Clone(ref ArticleSelectionGroup clonedObject)
        {
            clonedObject.Name = Name;
            clonedObject.Order = Order;
            clonedObject.ArticleSummaries.Clear();
            clonedObject.ArticleSummaries.AddRange(ArticleSummaries);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    [StorableClass(TableName = "persondepartments")]
    public class Department : StorableBase
    {
        private string _name;

        #region Properties
        [StorableProperty()]
        public string Name
        {
            get => this._name;
            set => SetPropertyField(ref this._name, value);
        }

        #endregion

        /// <summary>
        /// Writes only Name onto the given department.
        /// </summary>
        public void Clone(ref Department refDepartment)
        {
            refDepartment.Name = Name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Holds a price for one WebShopVariation of the article summary whose hashcode it stores.
    /// </summary>
    [StorableClass(TableName="articlewebshopvariations")]
    public class ArticleWebShopVariation : StorableBase
    {
        private string _articleSummaryHashcode;
        private WebShopVariation _webShopVariation;
        private decimal _price;

        #region Properties
        [StorableProperty()]
        public string ArticleSummaryHashcode
        {
            get => this._articleSummaryHashcode; set => this.SetPropertyField(ref this._articleSummaryHashcode, value);
        }

        [StorableProperty(ColumnOverrideName = "WebShopVariation")]
        public WebShopVariation WebShopVariation
        {
            get => this._webShopVariation; set => this.SetPropertyField(ref this._webShopVariation, value);
        }

        [StorableProperty()]
        public decimal Price
        {
            get => this._price; set => this.SetPropertyField(ref this._price, value);
        }

        #endregion
    }

    /// <summary>
    /// The created, changed and deleted flags point to the DateCreated, DateChanged and Deleted
    /// columns. The matching properties below rebind the base members to those column names.
    /// </summary>
    [StorableClass(TableName = "positionarticles", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class PositionArticle : StorableBase
    {
        private string _positionHashcode;
        private Position _position;
        private ArticleSummary _articleSummary;
        private ArticleInstance _article;
        private decimal _quantity;
        private WarehouseStoragePlace _warehouseStoragePlace;
        private string _sparePartOfArticleInstanceHashcode;
        private ArticleCondition _articleCondition;
        private bool _isWarranty;
        private bool _isScanned;

        #region Ignored Columns
        /// <summary>
        /// Hides the base Created with new so the attribute can map it to DateCreated. Reads and
        /// writes still go to the base value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        // Wird gar nicht erst in Storable-Objekt geladen
        public string CreatedByHashcode { get; set; }

        /// <summary>
        /// Carries no StorableProperty attribute, so it is not among the mapped columns.
        /// </summary>
        public string LastModifiedByHashcode { get; set; }
        #endregion

        #region properties
        [StorableProperty()]
        public string PositionHashcode
        {
            get => this._positionHashcode; set => SetPropertyField(ref this._positionHashcode, value);
        }

        [StorableProperty()]
        public Position Position
        {
            get => this._position; set => SetPropertyField(ref this._position, value);
        }

        [StorableProperty()]
        public ArticleSummary ArticleSummary
        {
            get => this._articleSummary; set => SetPropertyField(ref this._articleSummary, value);
        }

        [StorableProperty()]
        public ArticleInstance Article
        {
            get => this._article;
            set
            {
                // ArticleSummary is only re-derived when SetPropertyField returns true. Setting
                // the article to null also clears ArticleSummary through the null-conditional.
                if (SetPropertyField(ref this._article, value))
                    this.ArticleSummary = this._article?.Summary;
            }
        }

        [StorableProperty()]
        public decimal Quantity
        {
            get => this._quantity; set => SetPropertyField(ref this._quantity, value);
        }

        [StorableProperty()]
        public WarehouseStoragePlace WarehouseStoragePlace
        {
            get => this._warehouseStoragePlace; set => SetPropertyField(ref this._warehouseStoragePlace, value);
        }

        [StorableProperty()]
        public string SparePartOfArticleInstanceHashcode
        {
            get => this._sparePartOfArticleInstanceHashcode; set => SetPropertyField(ref this._sparePartOfArticleInstanceHashcode, value);
        }

        [StorableProperty()]
        public ArticleCondition ArticleCondition
        {
            get => this._articleCondition; set => SetPropertyField(ref this._articleCondition, value);
        }

        [StorableProperty()]
        public bool IsWarranty
        {
            get => this._isWarranty; set => SetPropertyField(ref this._isWarranty, value);
        }

        [StorableProperty()]
        public bool IsScanned
        {
            get => this._isScanned; set => SetPropertyField(ref this._isScanned, value);
        }

        #endregion

        public PositionArticle()
        {

        }

        /// <summary>
        /// Sets Quantity to 1. Because the assignment goes through the Article setter,
        /// ArticleSummary is also filled from article.Summary.
        /// </summary>
        public PositionArticle(ArticleInstance article)
        {
            this.Article = article;
            this.Quantity = 1;
        }

        public PositionArticle(ArticleInstance article, bool isScanned)
        {
            this.Article = article;
            this.Quantity = 1;
            this.IsScanned = isScanned;
        }

        public bool HasForwardFollowUpConnection { get; set; }

        public bool HasBackwardFollowUpConnection { get; set; }

        /// <summary>
        /// Produces one PositionArticle per article, each with Quantity 1, in the input order. A
        /// null sequence makes Select throw ArgumentNullException.
        /// </summary>
        public static List<PositionArticle> GetList(IEnumerable<ArticleInstance> articles)
        {
            return articles.Select(a => new PositionArticle(a)).ToList();
        }

        /// <summary>
        /// Order matters: ArticleSummary is copied first, then Article. If the Article assignment
        /// changes the target's article, the setter overwrites ArticleSummary with Article.Summary.
        /// The source's summary only survives when the target already held the same article. The
        /// follow-up connection flags and the base date and deleted values are not copied.
        /// </summary>
        public void Clone(ref PositionArticle clonedPositionArticle)
        {
            clonedPositionArticle.ArticleSummary = this.ArticleSummary;
            clonedPositionArticle.Article = Article;
            clonedPositionArticle.ArticleCondition = this.ArticleCondition;
            clonedPositionArticle.IsWarranty = this.IsWarranty;
            clonedPositionArticle.IsScanned = this.IsScanned;
            clonedPositionArticle.PositionHashcode = this.PositionHashcode;
            clonedPositionArticle.Quantity = this.Quantity;
            clonedPositionArticle.SparePartOfArticleInstanceHashcode = this.SparePartOfArticleInstanceHashcode;
            clonedPositionArticle.WarehouseStoragePlace = this.WarehouseStoragePlace;
        }

        /// <summary>
        /// Recomputes IsWarranty from the article's service warranty date and returns it. A missing
        /// article or warranty date gives false. A null processDate also gives false, because a
        /// lifted comparison with null is false. A warranty date one day after processDate gives
        /// true.
        /// </summary>
        public bool ResetIsWarranty(DateTime? processDate)
        {
            IsWarranty = Article?.ServiceWarrantyUntilDate != null && Article.ServiceWarrantyUntilDate.Value >= processDate;
            return IsWarranty;
        }
    }

    [StorableClass(TableName = "priorities")]
    public class Priority : StorableBase
    {
        private string _name;
        private int _sortOrder;
        private string _description;

        #region Properties
        [StorableProperty()]
        public string Name
        {
            get => this._name;
            set => SetPropertyField(ref this._name, value);
        }

        [StorableProperty()]
        public int SortOrder
        {
            get => this._sortOrder;
            set => SetPropertyField(ref this._sortOrder, value);
        }

        [StorableProperty()]
        public string Description
        {
            get => this._description;
            set => SetPropertyField(ref this._description, value);
        }

        #endregion

        /// <summary>
        /// Copies only Name onto the given priority; SortOrder and Description on the target stay
        /// as they were.
        /// </summary>
        public void Clone(ref Priority refDepartment)
        {
            refDepartment.Name = Name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
