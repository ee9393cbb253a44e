/*
 * Describes a stored article record: the class attribute maps it to the articlesummaries table,
 * and each property marked storable becomes a column or, for the list properties, a set of related
 * rows. Most properties keep a private backing field and write it through the inherited
 * SetPropertyField helper, while Name, the Info and Addition texts, the dimensions and a few
 * references are plain auto-properties. Translations are matched to ArticleSummaryText rows
 * through an OwnerHashcode column on both sides. TaxName and TaxValue are read from the stored
 * Tax, and ManagementType decides whether WarehouseStoragePlaces returns its stored list or a
 * generated one.
 */
namespace IxriNo.Core.Models.Transfer.Storable
{
    using System.Collections.Generic;
    using IxriNo.Core.Models.Enum;
    using IxriNo.Core.Storing.Attributes;
    using NJsonSchema.Annotations;
    using Newtonsoft.Json;

    /// <summary>
    /// The deleted, changed and created flags name IsDeleted, Changed and Created, the inherited
    /// property names, and this class redeclares none of them, whereas ArticleGroup and Assignment
    /// redeclare them with column overrides.
    /// </summary>
    [StorableClass(TableName = "articlesummaries", DeletedFlag = "IsDeleted", ChangedDateFlag = "Changed", CreatedDateFlag = "Created")]
    [JsonSchemaFlatten]
    public class ArticleSummary : TransferStorableBase
    {
        /// <summary>
        /// ArticleInstances and WarehouseStoragePlaces write their fields by plain assignment,
        /// while every other property with a field here passes it through SetPropertyField.
        /// </summary>
        private List<ArticleInstance> _articleInstances;
        private ArticleType _articleType;
        private ArticleVariation _articleVariation;
        private ArticleManagementType _managementType;
        private string _barcode;
        private List<ScanCode> _scanCodes;
        private CostCenter _costCenter;
        private Account _nationalIncomeAccount;
        private Account _economicUnionIncomeAccount;
        private Account _internationalIncomeAccount;
        private decimal _price1GeneralPrice;
        private bool _isGrossPrice;
        private Tax _tax;
        private bool _isArchived;
        private bool _isScanRequired;
        /// <summary>
        /// This list is replaced by another empty one when the constructor assigns
        /// WarehouseStoragePlaces through the setter.
        /// </summary>
        private List<WarehouseStoragePlaceArticle> _warehouseStoragePlaces = new List<WarehouseStoragePlaceArticle>();
        private List<Serial> _serials;
        private bool _useSerials;
        private bool _isOffsetContainer;
        private WarehouseStoragePlace _defaultWarehouseStoragePlace;

        public ArticleSummary()
        {
            // A new instance starts with empty, non-null lists, but the setters accept any value,
            // including null, so a list assigned later can still be null.
            this.ArticleInstances = new List<ArticleInstance>();
            this.WarehouseStoragePlaces = new List<WarehouseStoragePlaceArticle>();
            this.Serials = new List<Serial>();
            this.ScanCodes = new List<ScanCode>();
        }

        /// <summary>
        /// Gets or sets the translations.
        /// </summary>
        /// <value>
        /// The translations.
        /// </value>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ColumnOverrideName = "OwnerHashcode", ChildColumnOverrideName = "OwnerHashcode")]
        public List<ArticleSummaryText> Translations { get; set; } = new List<ArticleSummaryText>();

        /// <summary>
        /// Carries no StorableProperty attribute, so it is not among the mapped columns or child
        /// lists, and its setter assigns the field directly instead of calling SetPropertyField.
        /// </summary>
        public List<ArticleInstance> ArticleInstances
        {
            get
            {
                return this._articleInstances;
            }

            set
            {
                this._articleInstances = value;
            }
        }

        /// <summary>
        /// The enum is stored in a column explicitly named ArticleType, the same as the property
        /// name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ArticleType")]
        public ArticleType ArticleType
        {
            get
            {
                return this._articleType;
            }

            set
            {
                this.SetPropertyField(ref this._articleType, value, nameof(this.ArticleType));
            }
        }

        [StorableProperty(ColumnOverrideName = "ArticleVariation")]
        public ArticleVariation ArticleVariation
        {
            get
            {
                return this._articleVariation;
            }

            set
            {
                this.SetPropertyField(ref this._articleVariation, value, nameof(this.ArticleVariation));
            }
        }

        /// <summary>
        /// Gets or sets the management type.
        /// </summary>
        /// <value>
        /// The management type.
        /// </value>
        public ArticleManagementType ManagementType
        {
            // Not marked storable, yet it controls WarehouseStoragePlaces: the value NoManagement
            // makes that getter return a generated list instead of the stored one.
            get
            {
                return this._managementType;
            }

            set
            {
                this.SetPropertyField(ref this._managementType, value, nameof(this.ManagementType));
            }
        }

        [StorableProperty]
        public string Barcode
        {
            get
            {
                return this._barcode;
            }

            set
            {
                this.SetPropertyField(ref this._barcode, value, nameof(this.Barcode));
            }
        }

        /// <summary>
        /// Scan codes are held as child rows in the scancodes table, joined on OwnerHashcode; this
        /// is the only list in the class that sets both DeleteRemovedChildren and DeleteChildren,
        /// while Serials sets DeleteChildren alone.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, TableName = "scancodes", ColumnOverrideName = "OwnerHashcode", ChildColumnOverrideName = "OwnerHashcode", Type = StorableProperty.StorableType.Child, DeleteRemovedChildren = true, DeleteChildren = true)]
        public List<ScanCode> ScanCodes
        {
            get
            {
                return this._scanCodes;
            }

            set
            {
                this.SetPropertyField(ref this._scanCodes, value, nameof(this.ScanCodes));
            }
        }

        [StorableProperty]
        public string Name { get; set; }

        [StorableProperty]
        public string Info { get; set; }

        [StorableProperty]
        public string Info2 { get; set; }

        [StorableProperty]
        public string Info3 { get; set; }

        [StorableProperty]
        public decimal Height { get; set; }

        [StorableProperty]
        public decimal Width { get; set; }

        [StorableProperty]
        public decimal Weight { get; set; }

        /// <summary>
        /// The JSON name is fixed to uNNumber, so Newtonsoft reads and writes this property under
        /// that key rather than under the property name.
        /// </summary>
        [StorableProperty]
        [JsonProperty(PropertyName = "uNNumber")]
        public UNNUmber UNNUmber { get; set; }

        /// <summary>
        /// The referenced Trade is stored through a column named TradeHashcode, and ArticleGroup
        /// below through ArticleGroupHashcode.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TradeHashcode")]
        public Trade Trade { get; set; }

        [StorableProperty(ColumnOverrideName = "ArticleGroupHashcode")]
        public ArticleGroup ArticleGroup { get; set; }

        [StorableProperty]
        public string Addition { get; set; }

        [StorableProperty]
        public string Addition2 { get; set; }

        [StorableProperty]
        public string Addition3 { get; set; }

        /// <summary>
        /// Gets or sets the cost center.
        /// </summary>
        /// <value>
        /// The cost center.
        /// </value>
        [StorableProperty]
        public CostCenter CostCenter
        {
            get
            {
                return this._costCenter;
            }

            set
            {
                this.SetPropertyField(ref this._costCenter, value, nameof(this.CostCenter));
            }
        }

        /// <summary>
        /// Gets or sets the national income account.
        /// </summary>
        /// <value>
        /// The national income account.
        /// </value>
        [StorableProperty]
        public Account NationalIncomeAccount
        {
            get
            {
                return this._nationalIncomeAccount;
            }

            set
            {
                this.SetPropertyField(ref this._nationalIncomeAccount, value, nameof(this.NationalIncomeAccount));
            }
        }

        /// <summary>
        /// Gets or sets the economic union income account.
        /// </summary>
        /// <value>
        /// The economic union income account.
        /// </value>
        [StorableProperty]
        public Account EconomicUnionIncomeAccount
        {
            get
            {
                return this._economicUnionIncomeAccount;
            }

            set
            {
                this.SetPropertyField(ref this._economicUnionIncomeAccount, value, nameof(this.EconomicUnionIncomeAccount));
            }
        }

        /// <summary>
        /// Gets or sets the international income account.
        /// </summary>
        /// <value>
        /// The international income account.
        /// </value>
        [StorableProperty]
        public Account InternationalIncomeAccount
        {
            get
            {
                return this._internationalIncomeAccount;
            }

            set
            {
                this.SetPropertyField(ref this._internationalIncomeAccount, value, nameof(this.InternationalIncomeAccount));
            }
        }

        /// <summary>
        /// Gets or sets the price1 general price.
        /// </summary>
        /// <value>
        /// The price1 general price.
        /// </value>
        [StorableProperty]
        public decimal Price1GeneralPrice
        {
            get
            {
                return this._price1GeneralPrice;
            }

            set
            {
                this.SetPropertyField(ref this._price1GeneralPrice, value, nameof(this.Price1GeneralPrice));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is gross price.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is gross price; otherwise, <c>false</c>.
        /// </value>
        [StorableProperty]
        public bool IsGrossPrice
        {
            get
            {
                return this._isGrossPrice;
            }

            set
            {
                this.SetPropertyField(ref this._isGrossPrice, value, nameof(this.IsGrossPrice));
            }
        }

        /// <summary>
        /// Gets the tax name.
        /// </summary>
        /// <value>
        /// The tax name.
        /// </value>
        public string TaxName
        {
            // Derived from the tax reference and never stored: a null Tax gives an empty string
            // rather than null, so the result can be used without a null check.
            get
            {
                if (this._tax != null)
                {
                    return this._tax.Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the tax value.
        /// </summary>
        /// <value>
        /// The tax value.
        /// </value>
        public decimal TaxValue
        {
            // Like TaxName, this falls back when no tax is set: a null Tax yields 0, otherwise the
            // tax's Value as it is, so a Tax with Value 19 gives 19.
            get
            {
                if (this._tax != null)
                {
                    return this._tax.Value;
                }

                return decimal.Zero;
            }
        }

        /// <summary>
        /// Gets or sets the tax.
        /// </summary>
        /// <value>
        /// The tax.
        /// </value>
        [StorableProperty]
        public Tax Tax
        {
            // The field read here also feeds TaxName and TaxValue, so setting Tax changes what
            // both of them return.
            get
            {
                return this._tax;
            }

            set
            {
                this.SetPropertyField(ref this._tax, value, nameof(this.Tax));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is archived.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is archived; otherwise, <c>false</c>.
        /// </value>
        [StorableProperty]
        public bool IsArchived
        {
            get
            {
                return this._isArchived;
            }

            set
            {
                this.SetPropertyField(ref this._isArchived, value, nameof(this.IsArchived));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a scan is required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if a scan is required; otherwise, <c>false</c>.
        /// </value>
        public bool IsScanRequired
        {
            // Not marked storable, unlike the neighbouring flags IsArchived, UseSerials and
            // IsOffsetContainer.
            get
            {
                return this._isScanRequired;
            }

            set
            {
                this.SetPropertyField(ref this._isScanRequired, value, nameof(this.IsScanRequired));
            }
        }

        /// <summary>
        /// Gets or sets the warehouse storage places.
        /// </summary>
        /// <value>
        /// The warehouse storage places.
        /// </value>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ColumnOverrideName = "ArticleHashcode", ChildColumnOverrideName = "ArticleHashcode", TableName = "warehousestorageplacearticles")]
        public List<WarehouseStoragePlaceArticle> WarehouseStoragePlaces
        {
            // The stored list, mapped to warehousestorageplacearticles and joined on
            // ArticleHashcode, is returned only when ManagementType is not NoManagement.
            get
            {
                // For an article without management, each read builds a new one-entry list: the
                // entry has no Hashcode, points back to this summary, holds an Amount of
                // int.MaxValue and refers to a new, empty storage place. Items added to that list
                // are lost on the next read, two reads never return the same list, and the stored
                // field is left unchanged.
                if (this.ManagementType == ArticleManagementType.NoManagement)
                {
                    return new List<WarehouseStoragePlaceArticle>()
                    {
                        new WarehouseStoragePlaceArticle(){
                            Hashcode = null,
                            ArticleSummary = this,
                            Amount = int.MaxValue,
                            WarehouseStoragePlace = new WarehouseStoragePlace()
                        }
                    };
                }

                return this._warehouseStoragePlaces;
            }

            set
            {
                // The setter always writes the field, even while ManagementType is NoManagement;
                // the value then becomes visible only after ManagementType changes.
                this._warehouseStoragePlaces = value;
            }
        }

        /// <summary>
        /// Serials are joined on ArticleHashcode like the warehouse list, and set DeleteChildren
        /// but neither the Child type nor DeleteRemovedChildren that ScanCodes uses.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ColumnOverrideName = "ArticleHashcode", ChildColumnOverrideName = "ArticleHashcode", DeleteChildren = true)]
        public List<Serial> Serials
        {
            get
            {
                return this._serials;
            }

            set
            {
                this.SetPropertyField(ref this._serials, value, nameof(this.Serials));
            }
        }

        /// <summary>
        /// A separate stored flag; nothing in this class ties it to whether Serials holds entries.
        /// </summary>
        [StorableProperty]
        public bool UseSerials
        {
            get
            {
                return this._useSerials;
            }

            set
            {
                this.SetPropertyField(ref this._useSerials, value, nameof(this.UseSerials));
            }
        }

        [StorableProperty]
        public bool IsOffsetContainer
        {
            get
            {
                return this._isOffsetContainer;
            }

            set
            {
                this.SetPropertyField(ref this._isOffsetContainer, value, nameof(this.IsOffsetContainer));
            }
        }

        /// <summary>
        /// Gets or sets the default warehouse storage place.
        /// </summary>
        /// <value>
        /// The default warehouse storage place.
        /// </value>
        [StorableProperty]
        public WarehouseStoragePlace DefaultWarehouseStoragePlace
        {
            // Stored as a single reference, separate from the WarehouseStoragePlaces list; the
            // getter does not look at ManagementType, so it keeps its value for NoManagement
            // articles too.
            get
            {
                return this._defaultWarehouseStoragePlace;
            }

            set
            {
                this.SetPropertyField(ref this._defaultWarehouseStoragePlace, value, nameof(this.DefaultWarehouseStoragePlace));
            }
        }
    }
}
