/*
 * A change-notifying editing model for one child article inside a container, created from an
 * ArticleSummary with defaults. Assigning a ContainerArticleChild copies its settings into this
 * model's own fields. Every setter goes through SetPropertyField, which stores the value and
 * raises PropertyChanged only when the value differs. QuantityDecimals and RentalScaleItemsSource
 * are computed on each read from the summary and DataCollection.CurrentInstance and raise no
 * change events, so ArticleSummary must be set before they are read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.ViewModels
{
    public class ContainerChildrenViewModel:System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with display order 999 and with own dimensions, own weights and charging switched
        /// on. Every other flag is false, the prices are null and no child is attached.
        /// </summary>
        public ContainerChildrenViewModel(ArticleSummary summary)
        {
            ArticleInstancesSelectionHelper=new List<SelectionHelper<ArticleInstance, ContainerArticleChild>>();
            ArticleSummary = summary;
            DisplayOrder = 999;
            UseOwnDimensions = true;
            UseOwnWeights = true;
            IsCharged = true;

        }
        private ArticleSummary _summary;
        public ArticleSummary ArticleSummary
        {
            get => _summary;
            set => SetPropertyField(ref _summary, value);
        }
        private ContainerArticleChild _containerArticleChild;
        public ContainerArticleChild ContainerArticleChild
        {
            get => _containerArticleChild;
            set
            {
                // Values are copied only when a different reference is assigned, so setting the
                // same child again does not overwrite edits made here. Assigning null keeps the
                // values copied earlier. Each copy raises its own PropertyChanged when it changes
                // a value; IsDeleted and ArticleSummary are not taken from the child.
                if (SetPropertyField(ref _containerArticleChild, value))
                {
                    if (_containerArticleChild != null)
                    {
                        Quantity = _containerArticleChild.Quantity;
                        SinglePriceOverwritten = _containerArticleChild.SinglePriceOverwritten;
                        PurchasePriceOverwritten = _containerArticleChild.PurchasePriceOverwritten;
                        DisplayOrder = _containerArticleChild.DisplayOrder;
                        UseOwnDimensions = _containerArticleChild.UseOwnDimensions;
                        UseOwnWeights = _containerArticleChild.UseOwnWeights;
                        IsCharged = _containerArticleChild.IsCharged;
                        HidePrices = _containerArticleChild.HidePrices;
                        HideOnPacklist = _containerArticleChild.HideOnPacklist;
                        IgnoreForDispo = _containerArticleChild.IgnoreForDispo;
                        IgnoreForDelivery = _containerArticleChild.IgnoreForDelivery;
                        IsOptional = _containerArticleChild.IsOptional;
                        ScanRequired = _containerArticleChild.ScanRequired;
                        AddPriceToBasePosition = _containerArticleChild.AddPriceToBasePosition;
                        MultiplyPriceByBasePositionAmount = _containerArticleChild.MultiplyPriceByBasePositionAmount;
                        AddChildWithoutParent = _containerArticleChild.AddChildWithoutParent;
                        UseOffset = _containerArticleChild.UseOffset;
                        RentalScale = _containerArticleChild.RentalScale;
                        Info = _containerArticleChild.Info;
                        AmountFormula=_containerArticleChild.AmountFormula;
                        SetupTime1 = _containerArticleChild.SetupTime1;
                        SetupTime2 = _containerArticleChild.SetupTime2;
                        SetupTimePrice = _containerArticleChild.SetupTimePrice;
                    }
                }
            }
        }
        /// <summary>
        /// A plain auto-property: replacing the list raises no PropertyChanged.
        /// </summary>
        public List<SelectionHelper<ArticleInstance, ContainerArticleChild>> ArticleInstancesSelectionHelper { get; set; } 
        private decimal _quantity;
        public decimal Quantity
        {
            get => _quantity;
            set => SetPropertyField(ref _quantity, value);
        }
        private decimal? _singlePriceOverwritten;
        public decimal? SinglePriceOverwritten
        {
            get => _singlePriceOverwritten;
            set => SetPropertyField(ref _singlePriceOverwritten, value);
        }
        private decimal? _purchasePriceOverwritten;
        public decimal? PurchasePriceOverwritten
        {
            get => _purchasePriceOverwritten;
            set => SetPropertyField(ref _purchasePriceOverwritten, value);
        }
        private int _displayOrder;
        public int DisplayOrder
        {
            get => _displayOrder;
            set => SetPropertyField(ref _displayOrder, value);
        }
        private bool _useOwnDimensions;
        public bool UseOwnDimensions
        {
            get => _useOwnDimensions;
            set => SetPropertyField(ref _useOwnDimensions, value);
        }
        private bool _useOwnWeights;
        public bool UseOwnWeights
        {
            get => _useOwnWeights;
            set => SetPropertyField(ref _useOwnWeights, value);
        }
        private bool _isCharged;
        public bool IsCharged
        {
            get => _isCharged;
            set => SetPropertyField(ref _isCharged, value);
        }
        private bool _hidePrices;
        public bool HidePrices
        {
            get => _hidePrices;
            set => SetPropertyField(ref _hidePrices, value);
        }
        private bool _hideOnPackList;
        public bool HideOnPacklist
        {
            get => _hideOnPackList;
            set => SetPropertyField(ref _hideOnPackList, value);
        }
        private bool _ignoreForDispo;
        public bool IgnoreForDispo
        {
            get => _ignoreForDispo;
            set => SetPropertyField(ref _ignoreForDispo, value);
        }
        private bool _ignoreForDelivery;
        public bool IgnoreForDelivery
        {
            get => _ignoreForDelivery;
            set => SetPropertyField(ref _ignoreForDelivery, value);
        }
        private bool _isOptional;
        public bool IsOptional
        {
            get => _isOptional;
            set => SetPropertyField(ref _isOptional, value);
        }
        private bool _scanRequired;
        public bool ScanRequired
        {
            get => _scanRequired;
            set => SetPropertyField(ref _scanRequired, value);
        }
        private bool _addPricesToBasePosition;
        public bool AddPriceToBasePosition
        {
            get => _addPricesToBasePosition;
            set => SetPropertyField(ref _addPricesToBasePosition, value);
        }
        private bool _multiplyPriceByBasePositionAmount;
        public bool MultiplyPriceByBasePositionAmount
        {
            get => _multiplyPriceByBasePositionAmount;
            set => SetPropertyField(ref _multiplyPriceByBasePositionAmount, value);
        }
        private bool _useOffset;
        public bool UseOffset
        {
            get => _useOffset;
            set => SetPropertyField(ref _useOffset, value);
        }
        private bool _addChildWithoutParent;
        public bool AddChildWithoutParent
        {
            get => _addChildWithoutParent;
            set => SetPropertyField(ref _addChildWithoutParent, value);
        }
        private RentalScale _rentalScale;
        public RentalScale RentalScale
        {
            get => _rentalScale;
            set => SetPropertyField(ref _rentalScale, value);
        }
        /// <summary>
        /// Computed on each read without change notification. Example: if the summary allows
        /// decimal quantities and DefaultDecimals is 2, the result is 2; otherwise it is 0.
        /// </summary>
        public int QuantityDecimals
        {
            get
            {
                if (ArticleSummary.CanUseDecimalQuantities())
                    return DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;
                return 0;
            }
        }
        /// <summary>
        /// Returns all rental scales ordered by name when the article is managed as Instance or
        /// MassArticle, or as NoManagement with working days. Any other case gets an empty list. A
        /// new list is built on every read, so bindings see a fresh instance each time.
        /// </summary>
        public List<RentalScale> RentalScaleItemsSource
        {
            get
            {
                bool showFirstRow = false;

                if (ArticleSummary.ManagementType.In(ArticleManagementType.Instance, ArticleManagementType.MassArticle))
                {
                    showFirstRow = true;
                }
                else if (ArticleSummary.ManagementType == ArticleManagementType.NoManagement && ArticleSummary.HasWorkingdays)
                {
                    showFirstRow = true;
                }
                if (showFirstRow)
                    return DataCollection.CurrentInstance.RentalScales.OrderBy(r => r.Name).ToList();
                return new List<RentalScale>();
            }
        }

        private string _info;
        public string Info
        {
            get => _info;
            set => SetPropertyField(ref _info, value);
        }

        private string _amountFormula;
        public string AmountFormula
        {
            get => _amountFormula;
            set => SetPropertyField(ref _amountFormula, value);
        }
        

        private decimal _setupTime1;
        public decimal SetupTime1
        {
            get => _setupTime1;
            set => SetPropertyField(ref _setupTime1, value);
        }

        private decimal _setupTime2;
        public decimal SetupTime2
        {
            get => _setupTime2;
            set => SetPropertyField(ref _setupTime2, value);
        }

        private decimal _setupTimePrice;
        public decimal SetupTimePrice
        {
            get => _setupTimePrice;
            set => SetPropertyField(ref _setupTimePrice, value);
        }

        private bool _isDeleted;
        public bool IsDeleted
        {
            get => _isDeleted;
            set => SetPropertyField(ref _isDeleted, value);
        }


        /// <summary>
        /// The event that is fired when any child property changes its value
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default, so a reference type such as RentalScale
        /// counts as changed only when its Equals says so. Decimals compare by value: 5.0m against
        /// 5m is no change and raises no event. propertyName is filled by the compiler with the
        /// calling setter's name, such as Quantity. The method returns true only when it stored the
        /// new value.
        /// </summary>
        protected bool SetPropertyField<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            bool hasChanged = false;
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                // The event fires after the field holds the new value, so handlers that read the
                // property see the new value.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                          
              hasChanged=true;
            }

            return hasChanged;
        }
    }
}
