/*
 * Describes one child entry of a container article as a storable record. It links a parent article
 * summary and instance to a child article summary and instance, and adds a quantity, a set of
 * behaviour flags, optional price overrides, a rental scale, setup-time values and free-text
 * fields. Every property setter passes the property's name to the base class SetPropertyField. The
 * StorableClass and StorableProperty attributes tie the class and its properties to table and
 * column names. The constructor seeds non-zero defaults, and Clone writes this object's values
 * onto an instance the caller supplies instead of creating a new one.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// The three flag names here match the ColumnOverrideName values on the re-declared Created,
    /// Changed and IsDeleted properties further down. The created, changed and deleted markers
    /// therefore map to the DateCreated, DateChanged and Deleted columns of the
    /// articlecontainerchildren table.
    /// </summary>
    [StorableClass(TableName = "articlecontainerchildren", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class ContainerArticleChild : StorableBase, ICloneable<ContainerArticleChild>
    {
        #region fields
        private ArticleSummary _parentSummary;
        /// <summary>
        /// Backs the ParentArticle property despite its name; ParentArticle and ChildArticle use
        /// separate fields of the same ArticleInstance type.
        /// </summary>
        private ArticleInstance _articleInstance;
        private ArticleSummary _childSummary;
        private ArticleInstance _childArticle;
        private decimal _quantity;
        private bool _useOwnDimensions;
        private bool _useOwnWeights;
        private bool _isCharged;
        private bool _hidePrices;
        private bool _hideOnPacklist;
        private bool _ignoreForDispo;
        private bool _ignoreForDelivery;
        private bool _isOptional;
        private bool _scanRequired;
        private bool _addPriceToBasePosition;
        private bool _multiplyPriceByBasePositionAmount;
        private bool _useOffset;
        private bool _addChildWithoutParent;
        private int _displayOrder;
        private decimal? _singlePriceOverwritten;
        private decimal? _purchasePriceOverwritten;
        private RentalScale _rentalScale;
        private string _info;
        private string _amountFormula;
        private decimal _setupTime1;
        private decimal _setupTime2;
        private decimal _setupTimePrice;
        #endregion

        #region props
        /// <summary>
        /// The four link properties carry a ColumnOverrideName, so each is stored under that column
        /// name instead of its property name; for example, ParentSummary maps to
        /// ArticleParentSummaryHashcode.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ArticleParentSummaryHashcode")]
        public ArticleSummary ParentSummary
        {
            get { return _parentSummary; }
            set { SetPropertyField(ref _parentSummary, value, nameof(ParentSummary)); }
        }

        [StorableProperty(ColumnOverrideName = "ArticleParentHashcode")]
        public ArticleInstance ParentArticle
        {
            get { return _articleInstance; }
            set { SetPropertyField(ref _articleInstance, value, nameof(ParentArticle)); }
        }

        [StorableProperty(ColumnOverrideName = "ArticleChildSummaryHashcode")]
        public ArticleSummary ChildSummary
        {
            get { return _childSummary; }
            set { SetPropertyField(ref _childSummary, value, nameof(ChildSummary)); }
        }

        [StorableProperty(ColumnOverrideName = "ArticleChildHashcode")]
        public ArticleInstance ChildArticle
        {
            get { return _childArticle; }
            set { SetPropertyField(ref _childArticle, value, nameof(ChildArticle)); }
        }

        /// <summary>
        /// No range check is made here, so zero, negative and fractional quantities are accepted as
        /// given.
        /// </summary>
        [StorableProperty()]
        public decimal Quantity
        {
            get { return _quantity; }
            set { SetPropertyField(ref _quantity, value, nameof(Quantity)); }
        }


        /// <summary>
        /// Starts as true from the constructor, as do UseOwnWeights and IsCharged, so a new
        /// instance reports true until a caller clears it.
        /// </summary>
        [StorableProperty()]
        public bool UseOwnDimensions
        {
            get
            {
                return _useOwnDimensions;
            }
            set
            {
                SetPropertyField(ref _useOwnDimensions, value, nameof(UseOwnDimensions));
            }
        }

        [StorableProperty()]
        public bool UseOwnWeights
        {
            get
            {
                return _useOwnWeights;
            }
            set
            {
                SetPropertyField(ref _useOwnWeights, value, nameof(UseOwnWeights));
            }
        }

        [StorableProperty()]
        public bool IsCharged
        {
            get { return _isCharged; }
            set { SetPropertyField(ref _isCharged, value, nameof(IsCharged)); }
        }

        [StorableProperty()]
        public bool HidePrices
        {
            get { return _hidePrices; }
            set { SetPropertyField(ref _hidePrices, value, nameof(HidePrices)); }
        }

        [StorableProperty()]
        public bool HideOnPacklist
        {
            get { return _hideOnPacklist; }
            set { SetPropertyField(ref _hideOnPacklist, value, nameof(HideOnPacklist)); }
        }


        [StorableProperty()]
        public bool IgnoreForDispo
        {
            get { return _ignoreForDispo; }
            set { SetPropertyField(ref _ignoreForDispo, value, nameof(IgnoreForDispo)); }
        }

        [StorableProperty()]
        public bool IgnoreForDelivery
        {
            get { return _ignoreForDelivery; }
            set { SetPropertyField(ref _ignoreForDelivery, value, nameof(IgnoreForDelivery)); }
        }


        [StorableProperty()]
        public bool IsOptional
        {
            get { return _isOptional; }
            set { SetPropertyField(ref _isOptional, value, nameof(IsOptional)); }
        }

        [StorableProperty()]
        public bool ScanRequired
        {
            get { return _scanRequired; }
            set { SetPropertyField(ref _scanRequired, value, nameof(ScanRequired)); }
        }

        [StorableProperty()]
        public bool AddPriceToBasePosition
        {
            get { return _addPriceToBasePosition; }
            set { SetPropertyField(ref _addPriceToBasePosition, value, nameof(AddPriceToBasePosition)); }
        }

        [StorableProperty()]
        public bool MultiplyPriceByBasePositionAmount
        {
            get { return _multiplyPriceByBasePositionAmount; }
            set { SetPropertyField(ref _multiplyPriceByBasePositionAmount, value, nameof(MultiplyPriceByBasePositionAmount)); }
        }

        [StorableProperty()]
        public bool UseOffset
        {
            get { return _useOffset; }
            set { SetPropertyField(ref _useOffset, value, nameof(UseOffset)); }
        }


        /// <summary>
        /// The constructor leaves this flag unset, so like most flags here it starts as false.
        /// </summary>
        [StorableProperty()]
        public bool AddChildWithoutParent
        {
            get { return _addChildWithoutParent; }
            set { SetPropertyField(ref _addChildWithoutParent, value, nameof(AddChildWithoutParent)); }
        }

        [StorableProperty()]
        public int DisplayOrder
        {
            get { return _displayOrder; }
            set { SetPropertyField(ref _displayOrder, value, nameof(DisplayOrder)); }
        }

        /// <summary>
        /// Nullable, so null means no override and stays distinct from an explicit price of 0;
        /// PurchasePriceOverwritten follows the same rule.
        /// </summary>
        [StorableProperty()]
        public decimal? SinglePriceOverwritten
        {
            get { return _singlePriceOverwritten; }
            set { SetPropertyField(ref _singlePriceOverwritten, value, nameof(SinglePriceOverwritten)); }
        }

        [StorableProperty()]
        public decimal? PurchasePriceOverwritten
        {
            get { return _purchasePriceOverwritten; }
            set { SetPropertyField(ref _purchasePriceOverwritten, value, nameof(PurchasePriceOverwritten)); }
        }


        /// <summary>
        /// The getter and setter do no lookup or conversion of the RentalScale object, and Clone
        /// passes the same value on.
        /// </summary>
        [StorableProperty()]
        public RentalScale RentalScale
        {
            get
            {
                return _rentalScale;
            }
            set
            {
                SetPropertyField(ref _rentalScale, value, nameof(RentalScale));
            }
        }

        [StorableProperty()]
        public string Info
        {
            get { return _info; }
            set { SetPropertyField(ref _info, value, nameof(Info)); }
        }



        /// <summary>
        /// Stored as plain text; nothing in this class parses or evaluates the formula, and null or
        /// empty values pass through unchanged.
        /// </summary>
        [StorableProperty()]
        public string AmountFormula
        {
            get { return _amountFormula; }
            set { SetPropertyField(ref _amountFormula, value, nameof(AmountFormula)); }
        }




        /// <summary>
        /// SetupTime1, SetupTime2 and SetupTimePrice are plain decimals that start at 0, and their
        /// setters here do no checks.
        /// </summary>
        [StorableProperty()]
        public decimal SetupTime1
        {
            get { return _setupTime1; }
            set { SetPropertyField(ref _setupTime1, value, nameof(SetupTime1)); }
        }

        [StorableProperty()]
        public decimal SetupTime2
        {
            get { return _setupTime2; }
            set { SetPropertyField(ref _setupTime2, value, nameof(SetupTime2)); }
        }

        [StorableProperty()]
        public decimal SetupTimePrice
        {
            get { return _setupTimePrice; }
            set { SetPropertyField(ref _setupTimePrice, value, nameof(SetupTimePrice)); }
        }



        /// <summary>
        /// Declared with new rather than override so that the StorableProperty attribute and its
        /// column name can be attached here. Getter and setter both delegate to the base member, so
        /// reads through a StorableBase reference and through this type see the same value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get
            {
                return base.Created;
            }
            set
            {
                base.Created = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get
            {
                return base.Changed;
            }
            set
            {
                base.Changed = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get
            {
                return base.IsDeleted;
            }
            set
            {
                base.IsDeleted = value;
            }
        }
        #endregion

        #region construct
        /// <summary>
        /// The defaults go through the public setters, so SetPropertyField runs for each of them
        /// during construction. DisplayOrder starts at 999 instead of the int default of 0, and the
        /// three flags start true instead of false.
        /// </summary>
        public ContainerArticleChild()
        {
            DisplayOrder = 999;
            UseOwnDimensions = true;
            UseOwnWeights = true;
            IsCharged = true;
        }
        #endregion

        #region methods
        /// <summary>
        /// Copies values onto an existing object passed by ref. The ref is never reassigned, so the
        /// caller's variable keeps pointing at the same instance, and a null argument throws
        /// NullReferenceException on the first assignment. Each value goes through the target's
        /// setters. Linked objects such as the summaries, articles and RentalScale are assigned as
        /// the getters return them and are not cloned.
        /// </summary>
        public void Clone(ref ContainerArticleChild clonedObject)
        {
            clonedObject.ParentArticle = ParentArticle;
            clonedObject.ParentSummary = ParentSummary;

            clonedObject.ChildSummary = ChildSummary;
            clonedObject.ChildArticle = ChildArticle;
            clonedObject.Quantity = Quantity;

            clonedObject.UseOwnDimensions = UseOwnDimensions;
            clonedObject.UseOwnWeights = UseOwnWeights;
            clonedObject.IsCharged = IsCharged;
            clonedObject.HidePrices = HidePrices;
            clonedObject.HideOnPacklist = HideOnPacklist;
            clonedObject.IgnoreForDispo = IgnoreForDispo;
            clonedObject.IgnoreForDelivery = IgnoreForDelivery;
            clonedObject.IsOptional = IsOptional;
            clonedObject.ScanRequired = ScanRequired;
            clonedObject.AddPriceToBasePosition = AddPriceToBasePosition;
            clonedObject.MultiplyPriceByBasePositionAmount = MultiplyPriceByBasePositionAmount;
            clonedObject.UseOffset = UseOffset;
            clonedObject.DisplayOrder = DisplayOrder;
            clonedObject.SinglePriceOverwritten = SinglePriceOverwritten;
            clonedObject.RentalScale = RentalScale;
            clonedObject.Info = Info;
            clonedObject.AmountFormula = AmountFormula;
            clonedObject.SetupTime1 = SetupTime1;
            clonedObject.SetupTime2 = SetupTime2;
            clonedObject.SetupTimePrice = SetupTimePrice;
        }
        #endregion
    }
}
