/*
 * Holds one entry of a process's position tree, stored in the "positions" table through
 * StorableClass and StorableProperty attributes, with its pricing, logistics, dates and display
 * state. Most stored values sit in private fields that are written through the inherited
 * SetPropertyField. The Process, LinkedProcess and Image setters also copy the related object's
 * Hashcode into the matching hashcode property. Source and root hashcodes fall back to the
 * position's own Hashcode. Text properties go through TranslationController in the default UI
 * language. Cumulative amounts add up matching positions across the financial processes connected
 * to the position's process, adding delivery notes and invoices and subtracting receipt notes and
 * credit notes.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using IxriNo.Core.Models;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using Newtonsoft.Json;

#endregion

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    ///     In der stored_positions gespeicherte Positionen.<br />
    ///     Kinder und Eltern Positionen, die zusammen den Baum eines Prozesses darstellen.
    /// </summary>
    [DebuggerDisplay("{PosColumn}: {Name} | {Process} | {Hashcode} | {SubGroupHashcode}")]
    [StorableClass(TableName = "positions", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public partial class Position : StorableBase, IExportable, IOrderable, ISimpleHighlightable
    {
        #region Properties

        #region Fields

        private Enum.PositionType _positionType;
        /// <summary>
        /// Null here means SourcePositionHashcode returns this position's own Hashcode, so a
        /// position that was not copied counts as its own source.
        /// </summary>
        private string _sourcePositionHashcode;
        /// <summary>
        /// Null here means RootPositionHashcode returns this position's own Hashcode, so the
        /// position is treated as the root of its tree.
        /// </summary>
        private string _rootPositionHashcode;
        /// <summary>
        /// Plain public field rather than a property, so assigning it skips SetPropertyField and
        /// carries no StorableProperty attribute.
        /// </summary>
        public bool SuggestedInstallationDateNew;
        public bool SuggestedInstallationDateAccepted;
        private string _parentPositionHashcode;
        private string _referenceParentPositionHashcode;
        private bool _isOptionalReferenceChild;
        private string _processHashcode;
        /// <summary>
        /// Written only by the Process setter, which also rewrites ProcessHashcode; assigning
        /// ProcessHashcode directly leaves this object reference unchanged.
        /// </summary>
        private Process _process;
        private string _linkedProcessHashcode;
        /// <summary>
        /// Written only by the LinkedProcess setter, which keeps LinkedProcessHashcode in step with
        /// it.
        /// </summary>
        private Process _linkedProcess;
        /// <summary>
        /// Auto-property, so assigning it does not go through SetPropertyField, and it has no
        /// StorableProperty attribute.
        /// </summary>
        public List<Expenditure> Expenditures { get; set; }
        private string _alternativeParentPositionHashcode;
        private string _subGroupHashcode;
        /// <summary>
        /// Shares the SubGroupHashcode column with _subGroupHashcode through ColumnOverrideName;
        /// setting PositionSubGroup does not change SubGroupHashcode.
        /// </summary>
        private PositionSubGroup _positionSubGroup;
        private string _positionCaseHashcode;
        /// <summary>
        /// Shares the PositionCaseHashcode column with _positionCaseHashcode; setting PostionCase
        /// leaves PositionCaseHashcode as it was.
        /// </summary>
        private PositionCase _positionCase;
        private decimal _overrideWeight;
        private int _revision;
        private bool _isLastRevision;
        private bool _isCriticalPosition;
        private string _ArticleNumber;
        private string _performancePeriod;
        private string _manufacturer;
        private string _manufacturerName;
        private bool _isRoom;
        private bool _isCase;
        private string _activity;
        private string _taric;
        private Enum.Country _countryOfOrigin;
        private Enum.Unit _unit;
        private Enum.Unit _secondaryUnit;
        private decimal _secondaryUnitExchangeFactor;
        private bool _useSecondaryUnit;

        #region ImageProperties

        private string _imageHashcode;
        /// <summary>
        /// Set through the Image setter, which copies the image's Hashcode into ImageHashcode, or
        /// clears it when the value is null.
        /// </summary>
        private Image _image;
        private bool _showImage;

        #endregion

        private string _projectNumber;
        private bool _isCharged;
        private bool _showPrices;
        private bool _showOnPacklist;
        private decimal _chargedAmount;
        private decimal _markedForInvoiceAmount;
        private decimal _droppedAmount;
        private decimal _disposedQuantity;
        private Enum.StatusColor _dispositionStatus;
        private decimal _brokenQuantity;

        #region FileSystemOffer

        private string _fileSystemOfferPath;
        private string _fileSystemOfferComment;
        private bool _hasConnectedOffer;
        private bool _resetsSubtotal;
        private bool _isDisposed;
        private Position _sourcePosition;
        private Process _sourceProcess;
        private ArticleSummary articleSummary;
        private string _articleSummaryHascode;
        private ArticleReference _articleReference;
        private ContainerArticleChild _containerArticleChild;
        private string _serialsPrecalculated;

        #endregion

        #region Order dates

        private DateTime? _lastConnectedOrderDate;
        private List<DateTime?> _allConnectedOrderDates;
        private DateTime? _lastCheckup;
        private DateTime? _deliveryDate;
        private DateTime? _deliveryDateUpdated;
        private string _deliveryDateUpdatedBy;
        private bool _isRequestable;
        private bool _isRequestableDatabaseValue;

        #endregion

        #region WorkingDays

        private Enum.WorkingDaysUsageVariation _workingDaysUsageVariation;
        private List<WorkingDay> _workingDays;
        private DateTime? _firstWorkingDay;
        private DateTime? _lastWorkingDay;
        private DateTime? _plannedRuntimeStart;
        private DateTime? _plannedRuntimeEnd;
        private decimal _dayFactor;
        private bool _showDayFactorOnSubTotal;
        private decimal _dayFactorOverrideValue;

        #endregion

        private Enum.PricePresentation _pricePresentation;
        #region Cost

        private Enum.CalculationBase _calculationBase;
        private decimal _dynamicAmount;
        private Enum.Unit _dynamicUnit;
        private Enum.Currency _currency;
        private decimal _currencyExchangeFactor;
        private bool _freezeExchangeFactor;
        private decimal _singlePrice;
        private bool _showSinglePriceOnSubTotal;
        private decimal _dailyFlatRate;
        private decimal? _effectiveSinglePrice;
        private decimal? _sourceSinglePrice;
        private decimal _discount;
        private bool _showDiscountOnSubTotal;
        private decimal _discountTotal;
        private bool _showDiscountTotalOnSubTotal;
        private bool _skonto;
        private PositionTaxCopy _tax;
        private decimal _packlistNetValue;
        private decimal _purchasingPriceNormalized;
        private decimal _connectedOrderCostNormalized;
        private decimal _purchasingPriceDayFactor;
        private decimal _purchasingAmount;
        private bool _purchaseQuantityEqualsSalesQuantity;
        private bool _useTargetMargin;
        private decimal _targetMargin;
        private decimal _totalNetIncomeValue;
        private decimal _totalPrecalculated;

        #endregion

        #region Calculated SuggestedInstall
        private DateTime? _plannedInstallationDate;
        private DateTime? _suggestedPlannedInstallationDate;
        private string _plannedInstallationDateSuggestedByHashcode;
        #endregion

        #region Supply

        private string _supplyHashcode;
        private Supply _supply;

        #endregion Supply

        #region document

        private string _documentIdentifier;
        private DateTime? _documentDate;
        private string _documentHashcode;
        private Document _document;
        private string _directoryDocumentPath;
        private DateTime? _invoiceDate;
        private string _invoiceNumber;
        private string _invoicePosition;
        private bool _useTransportInsurance;
        private bool _isDirectDelivery;
        private bool _isSecondHand;
        private bool _isHighlighted;
        private string _highlightInfo;

        #endregion

        #region Weight

        private bool _ignoreForDispo;
        private bool _ignoreForDelivery;
        private bool _ignoreWeights;
        private decimal _netWeight;
        private decimal _grossWeight;
        private bool _ignoreVolumes;
        private decimal _netVolume;
        private decimal _grossVolume;

        #endregion

        #region FollowUp

        private bool _hasForwardFollowUpConnection;
        private bool _hasBackwardFollowUpConnection;

        #endregion

        #region flags

        private bool _optionalPosition;
        private bool _scanRequired;
        private bool _addPriceToBasePosition;
        private bool _multiplyPriceByBasePositionAmount;
        private bool _onSitePurchasing;
        private string _targetWarehouseStoragePlaceHashcode;
        private Warehouse _targetWarehouse;
        private string _internalNote;
        private bool _offerRequested;
        
        private Enum.ReleaseStatus _isCheckedFinancially;
        private Enum.ReleaseStatus _isCheckedTechnically;
        private bool _isPlannedOrder;
        private bool _isFullyOrdered;

        #endregion

        private DateTime? _validUntil;

        #region SiteAmounts

        #region Case

        private decimal _AmountInTargetStorage;

        /// <summary>
        /// The explicit false equals the default value of bool, so a new position starts as not
        /// sufficient.
        /// </summary>
        private bool _AmountInTargetStorageIsSufficient = false;

        private decimal _AmountSentToSiteSourceWarehouse;

        private decimal _AmountInSiteSourceWarehouse;

        private bool _AmountInSiteSourceWarehouseIsSufficient = false;

        private decimal _AmountInstalled;

        private bool _AmountInstalledIsSufficient = false;

        private decimal _AmountRequiredToInstall;

        private decimal _AmountOrderedForSite;

        private bool _AmountOrderedForSiteIsSufficient = false;

        private decimal _AmountSumRequiredForProcess;

        #endregion

        private bool _transportToSiteSourceWarehouseCompletelyPlanned;

        private bool _orderCompletelyReceived = false;

        private bool _orderDeliveryDateExceeded;

        #endregion

        #region IncoTerms

        private Enum.IncoTerms _incoTerms;
        private string _incoTermsLocation;
        private int _AdditionalHandlingDays;

        #endregion

        #region Additional order information

        private string _centralizedOrderPositionHashcode;
        private Position _centralizedOrderPosition;
        private bool _isCentralizedOrderPosition;
        private bool _useCentralizedOrderPosition;
        private int _expectedDeliveryDays;
        private DateTime? _plannedRequestableDate;

        #endregion

        #region Project

        private PositionAccountCopy _account;
        private bool _isAccountFromArticle;
        private CostCenter _costCenter;
        private CostCenter _counterCostCenter;

        #endregion

        #region PositionCacluation

        private bool _isPlanningPosition;
        private bool _planningPositionIsFinished;
        private string _planningPositionCommentary;
        private string _parentPlanningPositionHashcode;
        private bool _dispositionNotRequired;

        #endregion

        private bool _isAutoGenerated;

        #region Comments

        private string _comment;
        private string _comment2;

        #endregion

        private decimal _feePercentageValue;

        #region BillingType

        private bool _hasWorkingdays;

        private Enum.BillingType _billingType;
        private bool _markedAsCalculated;
        private string _sketchUpFileName;
        private string _additionalBookingText;

        #endregion

        private bool? _booked;
        /// <summary>
        /// Public field read and written directly, with no change notification.
        /// </summary>
        public Enum.ReleaseStatus initialStatusCheckedTechnically;
        private bool _isAmountLimitedContainerChild;
        private decimal _subtotalDiscountedNotCumulated;
        private decimal _discountParentAddPriceToBasePosition;
        private decimal _subtotalDiscountedNotCumulated2;
        private decimal _totalNetPrecalculated;
        private decimal _totalNetEvaluationPrecalculated;
        private decimal _calculatedMargeTotal;
        private Enum.ReleaseStatus _isCheckedTechnicallyDatabaseValue;
        private bool _isGeneralKickbackable;
        private bool _isKickbackable;
        private decimal _kickbackMarge;
        private bool _kickbackBaseIsTurnover;
        private decimal _kickbackValue;
        private bool _isKickbackable2;
        private decimal _kickback2Marge;
        private bool _kickback2BaseIsTurnover;
        private decimal _kickback2Value;
        /// <summary>
        /// Database adapter held by each instance, separate from
        /// DataCollection.CurrentInstance.Client, which GetCumulativeValue uses.
        /// </summary>
        private DatabaseApi.Adapter.Database _client;
        private RentalScale _rentalScale;
        /// <summary>
        /// Static, so one tooltip text is shared by every Position instance instead of being kept
        /// per position.
        /// </summary>
        private static string _toolTipPlanningPositionChild;
        private static string _toolTipPlanningPosition;
        private bool _manufacturerVisibility;
        private bool _manufacturerNameVisibility;
        private bool _articleNumberVisibility;
        private bool _infoVisibility;
        private bool _info2Visibility;
        private bool _info3Visibility;
        private bool _commentVisibility;
        private bool _comment2Visibility;
        private bool _performancePeriodVisibility;
        private bool _dayFactorVisibility;
        private bool _workingDaysVisibility;
        private bool _differentWorkingDaysVisibility;
        private bool _serialsVisibility;
        private bool _discountVisibility;
        private bool _dayFactorDiscountVisibility;
        private bool _projectNumberVisibility;
        private bool _dynamicUnitVisibility;
        private bool _containerChildrenVisibility;
        private int _displayIndex;
        private Enum.Currency _targetCurrency;
        private decimal _discount2;
        private Enum.PositionSubtotalType _positionSubtotalType;
        private decimal _dayFactorDiscount;
        private decimal _subTotalSubTotalPosition;
        private decimal _totalSubTotalPosition;
        private bool _statusOK;
        private bool _statusChecked;
        private Enum.PositionValidationError _validationErrorStatus;
        private string _statusToolTip;
        private string _isDifferentFromArticleToolTip;
        private bool _isOrdered;
        /// <summary>
        /// Static counter shared by all Position instances, so it is not reset per position or per
        /// process.
        /// </summary>
        private static int _calculatePositionDisplayIndexLoopCounter;
        private decimal _countedAmount;
        private string _statusSourceWarehouseToolTip;
        private IPositionExportSettings _positionExportSettings;

        #endregion

        #region Stroage

        /// <summary>
        /// Text shown in the cumulative columns for Line positions instead of a number.
        /// </summary>
        private const string LINE_COLUMN_CONTENT = "-----";
        /// <summary>
        ///     Art der Position
        /// </summary>
        [StorableProperty(ColumnOverrideName = "PositionType")]
        public Enum.PositionType PositionType
        {
            get => _positionType;
            // Writes go through the inherited SetPropertyField, which receives the backing field
            // by reference together with the new value.
            set => SetPropertyField(ref _positionType, value);
        }

        /// <summary>
        ///     Hascode der Position, von der diese kopiert wurde
        /// </summary>
        [StorableProperty]
        public string SourcePositionHashcode
        {
            // Returns the own Hashcode when no source was set, so a comparison against a root
            // hashcode in GetCumulativeValue also matches the original position itself.
            get => _sourcePositionHashcode ?? Hashcode;
            set => SetPropertyField(ref _sourcePositionHashcode, value);
        }

        /// <summary>
        ///     Hashcode der Root Position
        /// </summary>
        [StorableProperty]
        public string RootPositionHashcode
        {
            // Same fallback as SourcePositionHashcode: without a stored root, the position reports
            // itself as root.
            get => _rootPositionHashcode ?? Hashcode;
            set => SetPropertyField(ref _rootPositionHashcode, value);
        }

        /// <summary>
        ///     Hashcode der übergeordneten Position
        /// </summary>
        [StorableProperty]
        public string ParentPositionHashcode
        {
            // No fallback: unlike the source and root hashcodes, a missing parent is returned as
            // null.
            get => _parentPositionHashcode;
            set => SetPropertyField(ref _parentPositionHashcode, value);
        }

        /// <summary>
        ///     Eine Referenz auf eine Haupt-Position von der diese Position extra-generiert wurde.
        /// </summary>
        [StorableProperty]
        public string ReferenceParentPositionHashcode
        {
            get => _referenceParentPositionHashcode;
            set => SetPropertyField(ref _referenceParentPositionHashcode, value);
        }

        /// <summary>
        /// Eine Referenz auf eine Haupt-Position von der diese Position extra-generiert (optional) wurde.
        /// Optionale Positionen können nur gedruckt werden wenn die Haupt-Position auch gedruckt wird.
        /// Die optionalen Kind Positionen werden nicht in Preiskalkulationen einbezogen!
        /// </summary>
        [StorableProperty]
        public bool IsOptionalReferenceChild
        {
            get => _isOptionalReferenceChild;
            set => SetPropertyField(ref _isOptionalReferenceChild, value);
        }

        /// <summary>
        ///     Der Hashcode des Prozessses zu welchem die Position gehört
        /// </summary>
        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }
        
        [StorableProperty]
        public Process Process
        {
            get => _process;
            set
            {
                // The object is stored before ProcessHashcode is assigned, so when the hashcode
                // change goes through SetPropertyField, Process already returns the new object.
                _process = value;

                // A null process or one whose Hashcode is null or empty clears ProcessHashcode; a
                // process with an empty Hashcode therefore leaves the position with no process
                // hashcode, even though Process is still set.
                if (_process != null && !string.IsNullOrEmpty(_process.Hashcode))
                {
                    // Goes through the ProcessHashcode property rather than the field, so the
                    // change passes through SetPropertyField.
                    ProcessHashcode = _process.Hashcode;
                }
                else
                {
                    ProcessHashcode = null;
                }
            }
        }

        /// <summary>
        ///     Der Hashcode des Prozessses von welchem die Position abstammt.
        ///     Verfolbt man eine Position entlang ihren Vorgängerprozessen stösst man irgendwann auf diesen Prozess.
        ///     Es ist somit der erste Prozess dieser Position.
        /// </summary>
        [StorableProperty]
        public string LinkedProcessHashcode
        {
            get => _linkedProcessHashcode;
            set => SetPropertyField(ref _linkedProcessHashcode, value);
        }

        [StorableProperty]
        public Process LinkedProcess
        {
            get => _linkedProcess;
            set
            {
                // Stored first, then LinkedProcessHashcode is derived from it, in the same order
                // as the Process setter.
                _linkedProcess = value;

                // The same rule as for Process: a null process or one without a Hashcode sets
                // LinkedProcessHashcode to null.
                if (_linkedProcess != null && !string.IsNullOrEmpty(_linkedProcess.Hashcode))
                {
                    LinkedProcessHashcode = _linkedProcess.Hashcode;
                }
                else
                {
                    LinkedProcessHashcode = null;
                }
            }
        }

        /// <summary>
        ///     Positions-Spalte
        /// </summary>
        [StorableProperty]
        public int Pos
        {
            get => _pos;
            set => SetPropertyField(ref _pos, value);
        }
        
        /// <summary>
        ///     Ersatz-eltern Position (oder: Alternative Eltern Position)
        /// </summary>
        [StorableProperty]
        public string AlternativeParentPositionHashcode
        {
            get => _alternativeParentPositionHashcode;
            set => SetPropertyField(ref _alternativeParentPositionHashcode, value);
        }

        /// <summary>
        ///     Untergruppen-Hashcode
        /// </summary>
        [StorableProperty]
        public string SubGroupHashcode
        {
            get => _subGroupHashcode;
            set => SetPropertyField(ref _subGroupHashcode, value);
        }

        /// <summary>
        /// Maps to the same SubGroupHashcode column as the string property through
        /// ColumnOverrideName, giving two views of one stored value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "SubGroupHashcode")]
        public PositionSubGroup PositionSubGroup
        {
            get => _positionSubGroup;
            set => SetPropertyField(ref _positionSubGroup, value);
        }

        /// <summary>
        ///     Blatt-Hashcode
        /// </summary>
        [StorableProperty]
        public string PositionCaseHashcode
        {
            get => _positionCaseHashcode;
            set => SetPropertyField(ref _positionCaseHashcode, value);
        }

        /// <summary>
        /// Mapped onto the PositionCaseHashcode column, like PositionSubGroup is onto
        /// SubGroupHashcode.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "PositionCaseHashcode")]
        public PositionCase PostionCase
        {
            get => _positionCase;
            set => SetPropertyField(ref _positionCase, value);
        }

        /// <summary>
        ///     Die Versionsnummer der Position.
        /// </summary>
        [StorableProperty]
        public int Revision
        {
            get => _revision;
            set => SetPropertyField(ref _revision, value);
        }

        /// <summary>
        ///     Flag, ob in der Versionsreihe die aktuelle Version beschrieben wird.
        ///     Hat ein Eintrag dieses Flag= 0, ist er veraltet.
        /// </summary>
        [StorableProperty]
        public bool IsLastRevision
        {
            get => _isLastRevision;
            set => SetPropertyField(ref _isLastRevision, value);
        }

        public string Name
        {
            // Reads the translation for the default UI language; when no translation exists, the
            // null-conditional operator makes Name null.
            get => TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Name;
            // GetOrAddTranslation creates the default-language translation when needed, so setting
            // Name never needs an existing translation.
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Name = value;
        }
        public string ShortName
        {
            get
            {
                // Starts from the translated Name, so the result is null when neither a name nor
                // an article short name exists.
                string shortName = Name;

                // The article summary's short name wins only when it is non-empty; for example,
                // Name "Steel beam" with Shortname "" gives "Steel beam", while Shortname "SB"
                // gives "SB".
                if (ArticleSummary != null && !string.IsNullOrEmpty(ArticleSummary.Shortname))
                {
                    shortName = ArticleSummary.Shortname;
                }

                return shortName;
            }
        }
        /// <summary>
        ///     Flag, ob dieser Position ein kritischer Artikel zugrunde liegt.
        /// </summary>
        [StorableProperty]
        public bool IsCriticalPosition
        {
            get => _isCriticalPosition;
            set => SetPropertyField(ref _isCriticalPosition, value);
        }

        [StorableProperty]
        public string ArticleNumber
        {
            get => _ArticleNumber;
            set => SetPropertyField(ref _ArticleNumber, value);
        }

        [StorableProperty]
        public string PerformancePeriod
        {
            get => _performancePeriod;
            set => SetPropertyField(ref _performancePeriod, value);
        }

        public string FormattedName
        {
            get
            {
                if (PositionType != null)
                {
                    // Only Text and SubTotal positions can show their formatted text instead of
                    // the formatted name.
                    if (PositionType == Enum.PositionType.Text ||
                        PositionType == Enum.PositionType.SubTotal)
                    {
                        // The check reads FormattedText in the default UI language, but the value
                        // returned is FormattedTextTranslated.
                        if (FormattedText != null)
                        {
                            return FormattedTextTranslated;
                        }
                    }
                }

                // Every other type, and Text or SubTotal positions without FormattedText, fall
                // back to the FormattedName of the default-language translation, which is null
                // when no translation exists.
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.FormattedName;
            }
            // The setter always writes FormattedName, so for a Text position with FormattedText
            // the value written is not what the getter returns.
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).FormattedName = value;
        }

        /// <summary>
        ///     Code/Bezeichnung des Herstellers
        /// </summary>
        [StorableProperty]
        public string Manufacturer
        {
            get => _manufacturer;
            set => SetPropertyField(ref _manufacturer, value);
        }

        /// <summary>
        ///     Name des Herstellers
        /// </summary>
        [StorableProperty]
        public string ManufacturerName
        {
            get => _manufacturerName;
            set => SetPropertyField(ref _manufacturerName, value);
        }

        /// <summary>
        ///     Flag, ob es sich bei der Position um einen Raum handelt
        /// </summary>
        [StorableProperty]
        public bool IsRoom
        {
            get => _isRoom;
            set => SetPropertyField(ref _isRoom, value);
        }

        /// <summary>
        ///     Flag, ob es sich bei der Position um einen Fall handelt
        /// </summary>
        [StorableProperty]
        public bool IsCase
        {
            get => _isCase;
            set => SetPropertyField(ref _isCase, value);
        }

        public string WorkingDayDateColumn
        {
            get
            {
                // If either the first or the last working day is missing, the column shows "-".
                if (!FirstWorkingDay.HasValue || !LastWorkingDay.HasValue)
                {
                    return "-";
                }

                // Only the date parts are compared, so two times on the same day show a single
                // short date without a range.
                if (FirstWorkingDay.Value.Date == LastWorkingDay.Value.Date)
                {
                    return FirstWorkingDay.Value.ToShortDateString();
                }

                // Different days give "first - last", each in the current culture's short date
                // format.
                return FirstWorkingDay.Value.ToShortDateString() + " - " + LastWorkingDay.Value.ToShortDateString();
            }
        }

        public string WorkingDayTimesColumn
        {
            get
            {
                // Same guard as the date column: "-" unless both working days are set.
                if (!FirstWorkingDay.HasValue || !LastWorkingDay.HasValue)
                {
                    return "-";
                }

                // Shows only the times of day, for example "08:00 - 17:00", even when the first
                // and last working days fall on different dates.
                return FirstWorkingDay.Value.ToShortTimeString() + " - " + LastWorkingDay.Value.ToShortTimeString();
            }
        }

        [StorableProperty]
        public string Activity
        {
            get => _activity;
            set => SetPropertyField(ref _activity, value);
        }

        [StorableProperty]
        public string Taric
        {
            get => _taric;
            set => SetPropertyField(ref _taric, value);
        }

        [StorableProperty(ColumnOverrideName = "CountryOfOrigin")]
        public Enum.Country CountryOfOrigin
        {
            get => _countryOfOrigin;
            set => SetPropertyField(ref _countryOfOrigin, value);
        }

        [StorableProperty(ColumnOverrideName = "Unit")]
        public Enum.Unit Unit
        {
            get => _unit;
            set => SetPropertyField(ref _unit, value);
        }

        [StorableProperty(ColumnOverrideName = "SecondaryUnit")]
        public Enum.Unit SecondaryUnit
        {
            get => _secondaryUnit;
            set => SetPropertyField(ref _secondaryUnit, value);
        }

        [StorableProperty]
        public decimal SecondaryUnitExchangeFactor
        {
            get => _secondaryUnitExchangeFactor;
            set => SetPropertyField(ref _secondaryUnitExchangeFactor, value);
        }

        [StorableProperty]
        public bool UseSecondaryUnit
        {
            get => _useSecondaryUnit;
            set => SetPropertyField(ref _useSecondaryUnit, value);
        }

        /// <summary>
        /// Computed on every read and never stored; for example, ChargedAmount 10 with factor 0.5
        /// gives 5. UseSecondaryUnit is not checked here.
        /// </summary>
        public decimal SecondaryUnitAmount => ChargedAmount * SecondaryUnitExchangeFactor;

        public string FormattedText
        {
            // Like Name, this reads and writes the default-language translation and returns null
            // when none exists.
            get => TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.FormattedText;
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).FormattedText = value;
        }

        #region ImageStorage

        /// <summary>
        ///     Hashcode des Images
        /// </summary>
        [StorableProperty]
        public string ImageHashcode
        {
            get => _imageHashcode;
            set => SetPropertyField(ref _imageHashcode, value);
        }

        [StorableProperty]
        public Image Image
        {
            get => _image;
            set
            {
                _image = value;

                // Unlike Process, only null is checked here: a non-null image always passes its
                // Hashcode through, even if that Hashcode is empty.
                if (_image != null)
                {
                    ImageHashcode = _image.Hashcode;
                }
                else
                {
                    ImageHashcode = null;
                }
            }
        }

        [StorableProperty]
        public bool ShowImage
        {
            get => _showImage;
            set => SetPropertyField(ref _showImage, value);
        }

        #endregion

        public string Info
        {
            // Getter and setter follow the same translation pattern as Name: null when absent,
            // created when set.
            get => TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Info;
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Info = value;
        }

        public string FormattedInfo
        {
            get => TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.FormattedInfo;
            set => TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).FormattedInfo = value;
        }

        public decimal ChargedAmountCumulative
        {
            get
            {
                if (Process != null)
                {
                    // The connected financial processes come from the process, and the key is
                    // SourcePositionHashcode, so copies of one source position in delivery notes,
                    // invoices and returns are summed together.
                    List<Process> sourceProcesses = Process.RootConnectedFinancialProcesses;
                    string rootPositionHashcode = SourcePositionHashcode;
                    // The cutoff is this position's own Process.Created, so processes created
                    // later do not count in the total shown for an earlier process.
                    return GetCumulativeValue(sourceProcesses, rootPositionHashcode, "ChargedAmount", Process.Created);
                }
                // A position without a process has no connected processes, so its cumulative
                // amount is zero.
                return decimal.Zero;
            }
        }

        public string ChargedAmountCumulativeColumn
        {
            get
            {
                // SubTotal, Text and Wrap positions carry no quantity, so the column stays blank.
                if (PositionType == Enum.PositionType.SubTotal ||
                    PositionType == Enum.PositionType.Text ||
                    PositionType == Enum.PositionType.Wrap)
                {
                    return string.Empty;
                }
                // Line positions show the dash constant instead of a number.
                if (this.PositionType == Enum.PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {
                    // N2 formats with the current culture and two decimals; for example, 1234.5
                    // becomes "1,234.50" under en-US.
                    return ChargedAmountCumulative.ToString("N2");
                }
            }
        }

        public decimal TotalCumulative
        {
            get
            {
                if (Process != null)
                {
                    List<Process> sourceProcesses = Process.RootConnectedFinancialProcesses;
                    string rootPositionHashcode = SourcePositionHashcode;
                    // Same path as ChargedAmountCumulative, but it sums each matching position's
                    // Total.
                    return GetCumulativeValue(sourceProcesses, rootPositionHashcode, "Total", Process.Created);
                }
                return decimal.Zero;
            }
        }

        public decimal TotalNetCumulative
        {
            get
            {
                if (Process != null)
                {
                    List<Process> sourceProcesses = Process.RootConnectedFinancialProcesses;
                    string rootPositionHashcode = SourcePositionHashcode;
                    // Same path as ChargedAmountCumulative, but it sums each matching position's
                    // TotalNet.
                    return GetCumulativeValue(sourceProcesses, rootPositionHashcode, "TotalNet", Process.Created);
                }
                return decimal.Zero;
            }
        }

        #region PricePresentation

        public string TotalNetCumulativeColumn
        {
            get
            {
                // Blank for the same three non-quantity types as the other cumulative columns.
                if (PositionType == Enum.PositionType.SubTotal ||
                    PositionType == Enum.PositionType.Text ||
                    PositionType == Enum.PositionType.Wrap)
                {
                    return string.Empty;
                }

                if (this.PositionType == Enum.PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {
                    // Computing TotalNetCumulative loads the positions of the connected processes,
                    // so each read of this column starts a new load.
                    return TotalNetCumulative.ToString("N2");
                }
            }
        }

        public string TotalCumulativeColumn
        {
            get
            {
                if (PositionType == Enum.PositionType.SubTotal ||
                    PositionType == Enum.PositionType.Text ||
                    PositionType == Enum.PositionType.Wrap)
                {
                    return string.Empty;
                }

                if (this.PositionType == Enum.PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {
                    // Each read recomputes TotalCumulative, including the position load in
                    // GetCumulativeValue.
                    return TotalCumulative.ToString("N2");
                }
            }
        }

        #endregion

        #endregion

        #endregion


        /// <summary>
        /// Sums one decimal property over all positions derived from the same source position in
        /// the given processes: values from delivery notes and invoices are added and values from
        /// receipt notes and credit notes are subtracted. Only processes created up to cutoffDate
        /// that are not cancelled count. propertyName is read through GetPropertyByPath, and the
        /// result is cast to decimal.
        /// </summary>
        public decimal GetCumulativeValue(List<Process> sourceProcesses, string rootPositionHashcode, string propertyName, DateTime cutoffDate)
        {
            // A null list gives zero; an empty list also ends at zero, because both sums are then
            // empty.
            if (sourceProcesses == null)
            {
                return decimal.Zero;
            }

            // A deferred query: the date and cancellation filter runs again for the load call and
            // for each of the two sums below. A process created exactly at cutoffDate is included,
            // so the position's own process counts when it is in the list.
            IEnumerable<Process> filteredProcesses = sourceProcesses.Where(p => p.Created <= cutoffDate && !p.IsCancelled);
            // Positions are loaded into the filtered processes before their Positions lists are
            // read below, using the current instance's configuration and client; the three
            // trailing flags are passed as false, false, true.
            LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, filteredProcesses, false, false, true);
            // Outgoing documents: positions in delivery notes and invoices whose source hashcode
            // matches add to the total.
            decimal connectedProcessesValues = filteredProcesses.
                Where(pr => pr.ProcessVariation.In(new[] { Enum.ProcessVariation.DeliveryNote, Enum.ProcessVariation.Invoice })).
                SelectMany(pr => pr.Positions).
                Where(p => p.SourcePositionHashcode == rootPositionHashcode).
                Sum(p => (decimal)p.GetPropertyByPath(propertyName));
            // Returning documents: matching positions in receipt notes and credit notes are summed
            // separately so they can be subtracted.
            decimal connectedReturnValues = filteredProcesses.
                Where(pr => pr.ProcessVariation.In(new[] { Enum.ProcessVariation.ReceiptNote, Enum.ProcessVariation.CreditNote })).
                SelectMany(pr => pr.Positions).
                Where(p => p.SourcePositionHashcode == rootPositionHashcode).
                Sum(p => (decimal)p.GetPropertyByPath(propertyName));
            // For example, an invoice position charging 10 and a credit note position for 3 of the
            // same source give 7; returns larger than the deliveries give a negative result.
            return connectedProcessesValues - connectedReturnValues;
        }
    }
}
