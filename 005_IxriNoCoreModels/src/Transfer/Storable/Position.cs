/*
 * Defines the stored model of a position, together with the account-copy and account-tax-copy
 * classes it links to. Most properties are backed by private fields and written through
 * SetPropertyField. A few getters compute their values instead of returning the field as stored:
 * the source hashcode and the planned runtime dates fall back to other values, and the
 * container-child, helper and configurable flags are derived from other properties. Storage
 * attributes map each property to a column or a related table. PositionAccountCopy keeps its tax
 * as a PositionAccountTaxCopy, which SetTax fills from a given Tax or clears.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    /// <summary>
    /// The created, changed and deleted flag names given here reappear as ColumnOverrideName on the
    /// redeclared Created, Changed and IsDeleted below, so renaming one side alone would make the
    /// two disagree.
    /// </summary>
    [StorableClass(TableName = "positions", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    [NJsonSchema.Annotations.JsonSchemaFlatten]
    public class Position : TransferStorableBase
    {
        private Process _process;
        private Models.Enum.PositionType _positionType;
        private string _name;
        private int _pos;
        private decimal _chargedAmount;
        private bool _dispositionNotRequired;
        private string _sourcePositionHashcode;
        private string _referenceParentPositionHashcode;
        private string _parentPlanningPositionHashcode;
        private string _parentPositionHashcode;

        private ArticleSummary articleSummary;
        private List<WorkingDay> _workingDays;
        private DateTime? _firstWorkingDay;
        private DateTime? _lastWorkingDay;
        private DateTime? _plannedRuntimeStart;
        private DateTime? _plannedRuntimeEnd;
        private decimal _totalPrecalculated;
        private decimal _totalNetPrecalculated;
        private decimal _calculatedMargeTotalPrecalculated;
        private decimal _connectedCostPrecalculated;
        private decimal _connectedOrderCostNormalized;
        private decimal _singlePrice;
        private decimal _currencyExchangeFactor;
        private bool _optionalPosition;
        private decimal _dynamicAmount;
        private bool _useProcessWorkingDays;
        private CostCenter _costCenter;
        private WarehouseStoragePlace _targetWarehouseStoragePlace;
        private bool _ignoreForDispo;
        private bool _ignoreForDelivery;
        private bool _isAmountLimitedContainerChild;
        private bool _addPriceToBasePosition;

        /// <summary>
        /// Child texts are joined on PositionText.OwnerHashcode for both the parent and the child
        /// column. The list starts empty, so callers can add to it without a null check unless
        /// something assigns null.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.JsonRelated, ChildColumnOverrideName = nameof(PositionText.OwnerHashcode), ColumnOverrideName = nameof(PositionText.OwnerHashcode))]
        public List<Models.Transfer.Storable.PositionText> Translations { get; set; } = new List<Models.Transfer.Storable.PositionText>();

        /// <summary>
        /// These three flags start as true for every new Position, while every other bool field
        /// starts as false.
        /// </summary>
        private bool _isCharged = true;
        private bool _showPrices = true;

        /// <summary>
        /// Serials are stored in their own table with their own Deleted flag, and the list starts
        /// empty.
        /// </summary>
        [StorableProperty(TableName = "positionserials", DeletedFlag = "Deleted")]
        public List<Models.Transfer.Storable.Serial> Serials { get; set; } = new List<Models.Transfer.Storable.Serial>();

        private bool _isLastRevision = true;

        public Position()
        {
            // Articles is set here rather than by an initializer, but either way a new Position
            // starts with Translations, Serials and Articles as empty lists.
            Articles = new List<PositionArticle>();
        }

        [StorableProperty]
        public Process Process
        {
            get => _process;
            set => SetPropertyField(ref _process, value);
        }

        [StorableProperty]
        public string ProcessHashcode { get; set; }

        [StorableProperty(ColumnOverrideName = "PositionType")]
        public Models.Enum.PositionType PositionType
        {
            get { return _positionType; }
            set { SetPropertyField(ref _positionType, value); }
        }

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }

        [StorableProperty]
        public string Info { get; set; }

        [StorableProperty]
        public string Info2 { get; set; }

        [StorableProperty]
        public string Info3 { get; set; }

        [StorableProperty]
        public int Pos
        {
            get { return _pos; }
            set { SetPropertyField(ref _pos, value); }
        }

        [StorableProperty]
        public decimal ChargedAmount
        {
            get { return _chargedAmount; }
            set { SetPropertyField(ref _chargedAmount, value); }
        }

        [StorableProperty]
        public bool DispositionNotRequired
        {
            get { return _dispositionNotRequired; }
            set { SetPropertyField(ref _dispositionNotRequired, value); }
        }

        [StorableProperty]
        public string SourcePositionHashcode
        {
            get
            {
                // Only null triggers the fallback; an empty string is returned as it is. For
                // example, a Position whose source was never set returns its own Hashcode, so it
                // counts as its own source.
                if (_sourcePositionHashcode == null)
                {
                    return Hashcode;
                }

                return _sourcePositionHashcode;
            }
            set { SetPropertyField(ref _sourcePositionHashcode, value); }
        }

        [StorableProperty]
        public string ReferenceParentPositionHashcode
        {
            get { return _referenceParentPositionHashcode; }
            set { SetPropertyField(ref _referenceParentPositionHashcode, value); }
        }

        [StorableProperty]
        public string ParentPlanningPositionHashcode
        {
            get { return _parentPlanningPositionHashcode; }
            set { SetPropertyField(ref _parentPlanningPositionHashcode, value); }
        }

        [StorableProperty]
        public string ParentPositionHashcode
        {
            get { return _parentPositionHashcode; }
            set { SetPropertyField(ref _parentPositionHashcode, value); }
        }

        /// <summary>
        /// Empty and null parent hashcodes both count as "no parent", so "" gives false and any
        /// other non-null value gives true.
        /// </summary>
        public bool IsContainerChild => !string.IsNullOrEmpty(ParentPositionHashcode);

        /// <summary>
        /// The property name differs from its column, so the column name is given explicitly.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "AnonymoussummaryArticleHashcode")]
        public ArticleSummary ArticleSummary
        {
            get { return articleSummary; }
            set { SetPropertyField(ref articleSummary, value); }
        }

        /// <summary>
        /// Uses the same table name as PositionArticle's StorableClass, with rows kept as
        /// JSON-related children.
        /// </summary>
        [StorableProperty(TableName = "positionarticles", CollectionType = StorableProperty.CollectionDataType.JsonRelated, DeletedFlag = "Deleted")]
        public List<PositionArticle> Articles { get; set; }

        /// <summary>
        ///     Arbeitstage
        /// </summary>
        public List<WorkingDay> WorkingDays
        {
            get { return _workingDays; }
            // The setter assigns the field directly rather than through SetPropertyField. Unlike
            // FirstWorkingDay and LastWorkingDay, the property carries no StorableProperty
            // attribute.
            set { _workingDays = value; }
        }

        /// <summary>
        ///     Erster Arbeitstag
        /// </summary>
        [StorableProperty]
        public DateTime? FirstWorkingDay
        {
            get { return _firstWorkingDay; }
            set { SetPropertyField(ref _firstWorkingDay, value); }
        }

        /// <summary>
        ///     Letzter Arbeitstag
        /// </summary>
        [StorableProperty]
        public DateTime? LastWorkingDay
        {
            get { return _lastWorkingDay; }
            set { SetPropertyField(ref _lastWorkingDay, value); }
        }

        /// <summary>
        ///     Startdatum für den Kalender in der Laufzeit-Ansicht
        /// </summary>
        [StorableProperty]
        public DateTime? PlannedRuntimeStart
        {
            // When no explicit start is set, FirstWorkingDay is returned instead. Assigning null
            // brings the fallback back, so a stored null never reads as null while FirstWorkingDay
            // has a value.
            get { return _plannedRuntimeStart ?? (FirstWorkingDay); }
            set { SetPropertyField(ref _plannedRuntimeStart, value); }
        }

        /// <summary>
        ///     Enddatum für den Kalender in der Laufzeit-Ansicht
        /// </summary>
        [StorableProperty]
        public DateTime? PlannedRuntimeEnd
        {
            // Works the same way as PlannedRuntimeStart, falling back to LastWorkingDay when no
            // explicit end is set.
            get { return _plannedRuntimeEnd ?? (LastWorkingDay); }
            set { SetPropertyField(ref _plannedRuntimeEnd, value); }
        }

        [StorableProperty]
        public decimal TotalPrecalculated
        {
            get { return _totalPrecalculated; }
            set { SetPropertyField(ref _totalPrecalculated, value); }
        }

        [StorableProperty]
        public decimal TotalNetPrecalculated
        {
            get { return _totalNetPrecalculated; }
            set { SetPropertyField(ref _totalNetPrecalculated, value); }
        }

        [StorableProperty]
        public decimal CalculatedMargeTotalPrecalculated
        {
            get { return _calculatedMargeTotalPrecalculated; }
            set { SetPropertyField(ref _calculatedMargeTotalPrecalculated, value); }
        }

        [StorableProperty]
        public decimal ConnectedCostPrecalculated
        {
            get { return _connectedCostPrecalculated; }
            set { SetPropertyField(ref _connectedCostPrecalculated, value); }
        }

        [StorableProperty]
        public decimal ConnectedOrderCostNormalized
        {
            get { return _connectedOrderCostNormalized; }
            set { SetPropertyField(ref _connectedOrderCostNormalized, value); }
        }

        [StorableProperty]
        public decimal SinglePrice
        {
            get { return _singlePrice; }
            set { SetPropertyField(ref _singlePrice, value); }
        }

        [StorableProperty]
        public decimal CurrencyExchangeFactor
        {
            get { return _currencyExchangeFactor; }
            set { SetPropertyField(ref _currencyExchangeFactor, value); }
        }

        [StorableProperty]
        public bool IsCharged
        {
            get { return _isCharged; }
            set { SetPropertyField(ref _isCharged, value); }
        }

        [StorableProperty]
        public bool OptionalPosition
        {
            get { return _optionalPosition; }
            set { SetPropertyField(ref _optionalPosition, value); }
        }

        [StorableProperty]
        public decimal DynamicAmount
        {
            get { return _dynamicAmount; }
            set { SetPropertyField(ref _dynamicAmount, value); }
        }

        [StorableProperty]
        public bool ShowPrices
        {
            get { return _showPrices; }
            set { SetPropertyField(ref _showPrices, value); }
        }

        [StorableProperty]
        public bool UseProcessWorkingDays
        {
            get { return _useProcessWorkingDays; }
            set { SetPropertyField(ref _useProcessWorkingDays, value); }
        }

        /// <summary>
        /// Total maps onto the TotalPrecalculated column and field, so both properties read and
        /// write the same value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = nameof(Position.TotalPrecalculated))]
        public decimal Total
        {
            get { return _totalPrecalculated; }
            set { SetPropertyField(ref _totalPrecalculated, value); }
        }

        [StorableProperty]
        public CostCenter CostCenter
        {
            get { return _costCenter; }
            set { SetPropertyField(ref _costCenter, value); }
        }

        /// <summary>
        /// The tax and account copies are stored as related rows, referenced through the named
        /// hashcode columns.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TaxCopyHashcode")]
        public PositionTaxCopy TaxCopy { get; set; }

        [StorableProperty(ColumnOverrideName = "AccountCopyHashcode")]
        public PositionAccountCopy AccountCopy { get; set; }

        [StorableProperty(ColumnOverrideName = nameof(Currency))]
        public Models.Enum.Currency Currency { get; set; }

        [StorableProperty]
        public WarehouseStoragePlace TargetWarehouseStoragePlace
        {
            get { return _targetWarehouseStoragePlace; }
            set { SetPropertyField(ref _targetWarehouseStoragePlace, value); }
        }

        [StorableProperty]
        public bool IgnoreForDispo
        {
            get { return _ignoreForDispo; }
            set { SetPropertyField(ref _ignoreForDispo, value); }
        }

        [StorableProperty]
        public bool IgnoreForDelivery
        {
            get { return _ignoreForDelivery; }
            set { SetPropertyField(ref _ignoreForDelivery, value); }
        }

        /// <summary>
        /// A position is configurable only when it is not a helper, has a PositionType, passes In
        /// for its type value against the five names listed, and either has no ArticleSummary or is
        /// ignored for dispo without being an amount-limited container child. For example, type
        /// "ARTICLE" with an ArticleSummary, IgnoreForDispo true and IsAmountLimitedContainerChild
        /// false gives true; the same position with IgnoreForDispo false gives false.
        /// </summary>
        public bool IsConfigurable =>
            !IsHelperPosition && PositionType != null && PositionType.Value.In(
                "ARTICLE",
                "SUPPLY_ARTICLE",
                "PROJECTFEE",
                "INSURANCE",
                "DOWN_PAYMENT")
            && (ArticleSummary == null || (IgnoreForDispo && !IsAmountLimitedContainerChild));

        /// <summary>
        /// Uses four exact, case-sensitive string comparisons on PositionType.Value, and a null
        /// PositionType gives false.
        /// </summary>
        public bool IsHelperPosition =>
            PositionType != null && (PositionType.Value == "SUBTOTAL" ||
                                     PositionType.Value == "TEXT" ||
                                     PositionType.Value == "WRAP" ||
                                     PositionType.Value == "LINE");



        [StorableProperty]
        public bool IsAmountLimitedContainerChild
        {
            get { return _isAmountLimitedContainerChild; }
            set { SetPropertyField(ref _isAmountLimitedContainerChild, value); }
        }

        [StorableProperty]
        public bool AddPriceToBasePosition
        {
            get { return _addPriceToBasePosition; }
            set { SetPropertyField(ref _addPriceToBasePosition, value); }
        }

        // Prefixindex on root tables need to be suppressed explicitly
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            // These redeclarations forward to the base members and add only the attribute, so the
            // value is the same whether it is read through a Position reference or a base-typed
            // one.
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
        /// <summary>
        /// New positions start as the last revision because the field defaults to true.
        /// </summary>
        [StorableProperty]
        public bool IsLastRevision
        {
            get { return _isLastRevision; }
            set { SetPropertyField(ref _isLastRevision, value); }
        }
    }


    /// <summary>
    /// Because the class is marked OnlyStorable, each inherited Account member that needs
    /// persisting is redeclared here with a StorableProperty attribute that forwards to the base.
    /// </summary>
    [StorableClass(TableName = "position_accountcopies", PropertyMode = StorableClass.GetPropertyMode.OnlyStorable)]
    public class PositionAccountCopy : Account
    {
        [StorableProperty]
        public new string SourceHashcode
        {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
        }

        [StorableProperty]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [StorableProperty]
        public new string Number
        {
            get { return base.Number; }
            set { base.Number = value; }
        }

        /// <summary>
        /// Stored as a related row through TaxCopyHashcode, while the value itself lives in the
        /// inherited Tax property.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TaxCopyHashcode", Type = StorableProperty.StorableType.Related)]
        public new PositionAccountTaxCopy TaxCopy
        {
            // The as cast returns null whenever Tax holds a Tax that is not a
            // PositionAccountTaxCopy, even though Tax itself is not null.
            get { return Tax as PositionAccountTaxCopy; }
            set { Tax = value; }
        }

        /// <summary>
        /// A non-null tax is written into the existing copy, or into a new one if none exists yet,
        /// by passing it to tax.Copy with false. A null tax removes the copy.
        /// </summary>
        public void SetTax(Tax tax)
        {
            if (tax != null)
            {
                // When a copy already exists, the same object is reused, so repeated calls
                // overwrite one copy instead of creating new ones.
                if (TaxCopy == null) TaxCopy = new PositionAccountTaxCopy();

                Tax taxCopy = TaxCopy;
                tax.Copy(ref taxCopy, false);

                // The check is made on the incoming tax, not on the copy. When it passes, the copy
                // records the hashcode of the tax it was filled from.
                if (tax is IHasSourceHashcode)
                {
                    TaxCopy.SourceHashcode = tax.Hashcode;
                }

            }
            else
            {
                TaxCopy = null;
            }
        }

        // RE: Forced overriding of an attribute doesnt work in derived classes https://stackoverflow.com/questions/6842576/forced-overriding-of-an-attribute-doesnt-work-in-derived-classes
        [StorableProperty]
        public override string Hashcode { get => base.Hashcode; set => base.Hashcode = value; }
        /// <summary>
        /// These carry plain StorableProperty attributes with no column overrides, unlike the ones
        /// on Position.
        /// </summary>
        [StorableProperty]
        public new DateTime Created { get => base.Created; set => base.Created = value; }
        [StorableProperty]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }
        [StorableProperty]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    }

    /// <summary>
    /// Uses the same forwarding pattern as PositionTaxCopy but redeclares no Translations, so only
    /// the listed scalar members and the base bookkeeping members are marked for storage.
    /// </summary>
    [StorableClass(TableName = "positionaccount_taxcopies", PropertyMode = StorableClass.GetPropertyMode.OnlyStorable)]
    public class PositionAccountTaxCopy : Tax
    {
        [StorableProperty]
        public new string SourceHashcode
        {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
        }

        [StorableProperty]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [StorableProperty]
        public new string TaxKey
        {
            get { return base.TaxKey; }
            set { base.TaxKey = value; }
        }

        [StorableProperty]
        public new decimal Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        [StorableProperty]
        public new decimal? InternalValue
        {
            get { return base.InternalValue; }
            set { base.InternalValue = value; }
        }

        // RE: Forced overriding of an attribute doesnt work in derived classes https://stackoverflow.com/questions/6842576/forced-overriding-of-an-attribute-doesnt-work-in-derived-classes
        [StorableProperty]
        public override string Hashcode { get => base.Hashcode; set => base.Hashcode = value; }
        [StorableProperty]
        public new DateTime Created { get => base.Created; set => base.Created = value; }
        [StorableProperty]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }
        [StorableProperty]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    }
}
