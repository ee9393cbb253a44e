/*
 * Database-backed fields of the Position partial class. Most properties wrap a private backing
 * field through SetPropertyField, and its boolean result decides whether follow-up notifications
 * run. Several getters build their value from related data (Process, Serials, Articles,
 * WorkingDays, Translations) and only fall back to the stored field when that data gives nothing.
 * The pricing-relevant setters (IsCharged, ChargedAmount, DayFactor) notify dependent computed
 * properties. They also clear MarkedAsCalculated unless the generic storable controller reports
 * this object as loading, so filling values from storage does not invalidate an existing
 * calculation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using StorableBase = IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IStorable, IStorableBase, IExportable, IOrderable, ISimpleHighlightable
    {

        #region Database Fields

        [StorableProperty]
        public string ProjectNumber
        {
            get
            {
                return _projectNumber;
            }
            set
            {
                SetPropertyField(ref _projectNumber, value);
            }
        }
        /// <summary>
        /// Reads the translation entry for the default UI language and returns null when no such
        /// entry exists. The setter goes through GetOrAddTranslation, so assigning writes into that
        /// language's entry. The property has no StorableProperty attribute, so the value lives in
        /// Translations rather than as a field of this class.
        /// </summary>
        public string Info2
        {
            get
            {
                return Translations.AsEnumerable().GetTranslation(TranslationController.DefaultUILanguage)?.Info2;
            }
            set
            {
                Translations.GetOrAddTranslation(TranslationController.DefaultUILanguage).Info2 = value;
            }
        }
        /// <summary>
        /// Same default-UI-language translation pattern as Info2, applied to the formatted variant
        /// of the text.
        /// </summary>
        public string FormattedInfo2
        {
            get
            {
                return Translations.AsEnumerable().GetTranslation(TranslationController.DefaultUILanguage)?.FormattedInfo2;
            }
            set
            {
                Translations.GetOrAddTranslation(TranslationController.DefaultUILanguage).FormattedInfo2 = value;
            }
        }
        /// <summary>
        /// Same default-UI-language translation pattern as Info2, reading and writing the Info3
        /// text of that translation entry.
        /// </summary>
        public string Info3
        {
            get
            {
                return Translations.AsEnumerable().GetTranslation(TranslationController.DefaultUILanguage)?.Info3;
            }
            set
            {
                Translations.GetOrAddTranslation(TranslationController.DefaultUILanguage).Info3 = value;
            }
        }
        /// <summary>
        /// Same default-UI-language translation pattern as Info2, for the formatted Info3 text.
        /// </summary>
        public string FormattedInfo3
        {
            get
            {
                return Translations.AsEnumerable().GetTranslation(TranslationController.DefaultUILanguage)?.FormattedInfo3;
            }
            set
            {
                Translations.GetOrAddTranslation(TranslationController.DefaultUILanguage).FormattedInfo3 = value;
            }
        }
        [StorableProperty]
        public bool Booked
        {
            get
            {
                // Start from false. Every path that does not set the flag explicitly, including a
                // missing Process with a null stored value, returns not booked.
                bool booked = false;
                if (Process != null)
                {
                    // With a Process attached, only the process decides and the stored _booked is
                    // ignored. Booked requires one of the five listed process types together with
                    // one of the four variation values. Example: an InventoryProcess with
                    // variation DELIVERYNOTE gives true, while the same process with any other
                    // variation value gives false.
                    if ((Process.ProcessType == ProcessType.RentalProcess || Process.ProcessType == ProcessType.InstallationProcess || Process.ProcessType == ProcessType.ManufacturingProcess || Process.ProcessType == ProcessType.AbsenceProcess || Process.ProcessType == ProcessType.InventoryProcess) &&
                        (Process.ProcessVariation.Value == "CONFIRMATION" || Process.ProcessVariation.Value == "DELIVERYNOTE" || Process.ProcessVariation.Value == "INVOICE" || Process.ProcessVariation.Value == "RELI"))
                    {
                        booked = true;
                    }
                    else if ((Process.ProcessType == ProcessType.RentalProcess ||
                             Process.ProcessType == ProcessType.InstallationProcess ||
                             Process.ProcessType == ProcessType.ManufacturingProcess ||
                             Process.ProcessType == ProcessType.AbsenceProcess ||
                             Process.ProcessType == ProcessType.InventoryProcess) && (
                                                                                                  Process.ProcessVariation.Value != "CONFIRMATION" &&
                                                                                                  Process.ProcessVariation.Value != "DELIVERYNOTE" &&
                                                                                                  Process.ProcessVariation.Value != "INVOICE" && Process.ProcessVariation.Value != "RELI"))
                    {
                        booked = false;
                    }
                }
                else if (_booked != null)
                {
                    // Reached only when no Process is attached. The nullable stored flag is used
                    // as it is, and a null leaves the result false.
                    booked = (bool) _booked;
                }
                
                return booked;
            }
            set
            {
                // The setter always stores the value, but the getter only shows it while Process
                // is null.
                SetPropertyField(ref _booked, value);
            }
        }

        [StorableProperty]
        public bool IsCharged
        {
            get { return _isCharged; }
            set
            {
                // Follow-up work runs only when the value actually changed, so re-assigning the
                // same value raises nothing.
                if (SetPropertyField(ref _isCharged, value))
                {
                    // During loading the calculated state is kept. Otherwise, changing whether the
                    // position is charged invalidates the price calculation.
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                    // These computed price, tax and total properties depend on IsCharged, so bound
                    // views must re-read them after a change.
                    OnPropertyChanged("SinglePriceDiscounted");
                    OnPropertyChanged("ExchangePrice");
                    OnPropertyChanged("ExchangePriceColumn");
                    OnPropertyChanged("TaxValue");
                    OnPropertyChanged("TotalNet");
                    OnPropertyChanged("Total");
                    OnPropertyChanged("SinglePriceDiscountedColumn");
                    OnPropertyChanged("DailyFlatRateColumn");
                    OnPropertyChanged("DailyFlatRateDiscount");
                    OnPropertyChanged("ExchangeDailyFlatRate");
                    OnPropertyChanged("ExchangeDailyFlatRateColumn");
                    OnPropertyChanged("SubtotalNetFirstDayNotDiscounted");
                }

            }
        }

        public bool IsChargedEffective
        {
            get
            {
                // A container child also counts as charged when its price is added to the base
                // position and it actually has a parent hashcode. For example, a child with
                // IsCharged false, AddPriceToBasePosition true and a non-empty
                // ParentPositionHashcode is effectively charged.
                if (IsContainerChild)
                {
                    return IsCharged || (AddPriceToBasePosition && !String.IsNullOrEmpty(ParentPositionHashcode));
                }
                return IsCharged;
            }
        }

        [StorableProperty]
        public bool ShowPrices
        {
            get { return _showPrices; }
            set
            {
                SetPropertyField(ref _showPrices, value);
            }
        }

        [StorableProperty]
        public bool ShowOnPacklist
        {
            get { return _showOnPacklist; }
            set
            {
                SetPropertyField(ref _showOnPacklist, value);
            }
        }
        
        [StorableProperty]
        public decimal ChargedAmount
        {
            get { return _chargedAmount; }
            set
            {
                // The notifications, the recalculation flag and the purchasing mirror only run
                // when the amount changed.
                if (SetPropertyField(ref _chargedAmount, value))
                {

                    OnPropertyChanged("ChargedAmountColumn");
                    OnPropertyChanged("DailyFlatRateDiscount");
                    OnPropertyChanged("ExchangeDailyFlatRate");
                    OnPropertyChanged("ExchangeDailyFlatRateColumn");
                    OnPropertyChanged("TaxValue");
                    OnPropertyChanged("TaxValueColumn");
                    OnPropertyChanged("TotalNet");
                    OnPropertyChanged("TotalNetColumn");
                    OnPropertyChanged("Total");
                    OnPropertyChanged("TotalColumn");
                    OnPropertyChanged("SubtotalNetFirstDayNotDiscounted");
                    // Values set while the controller is loading this object keep the existing
                    // calculated state.
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }

                    // This check sits outside the loading check, so PurchasingAmount follows the
                    // charged amount even while loading, as long as the purchase and sales
                    // quantities are meant to be equal.
                    if (PurchaseQuantityEqualsSalesQuantity)
                    {
                        PurchasingAmount = value;
                    }
                }
            }
        }
        [StorableProperty]
        public decimal MarkedForInvoiceAmount
        {
            get { return _markedForInvoiceAmount; }
            set
            {
                SetPropertyField(ref _markedForInvoiceAmount, value);
               
            }
        }
        #region ChargedAmount Column Visibility

        /// <summary>
        /// Make the ChargedAmount Column in the PdfTable visibility.
        /// </summary>
        [StorableProperty]
        public bool ChargedAmountArticleVisibility
        {
            get
            {
                return _chargedAmountArticleVisibility;
            }
            set
            {
                SetPropertyField(ref _chargedAmountArticleVisibility, value);
            }
        }
        public string ChargedAmountExportColumn
        {
            get
            {
                // Formats with the standard "N2" pattern in the current culture: two decimals with
                // group separators, so 1234.5 becomes "1,234.50" under an English culture. When
                // the column is hidden the export cell is an empty string.
                if (ChargedAmountArticleVisibility)
                {
                    return ChargedAmount.ToString("N2");
                }
                return "";

            }
        }

        #endregion

        [StorableProperty]
        public decimal DroppedAmount {
            get{ return _droppedAmount; }
            set{
                SetPropertyField(ref _droppedAmount, value);
            }
        }

        /// <summary>
        /// A plain auto-property with no backing field, no change notification and no
        /// StorableProperty attribute.
        /// </summary>
        public decimal DummyAmount { get; set; }

        [StorableProperty]
        public decimal DisposedQuantity {
            get{ return _disposedQuantity; }
            set{
                SetPropertyField(ref _disposedQuantity, value);
            }
        }

        /// <summary>
        /// Stored under the column name DispositionStatusHashcode.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DispositionStatusHashcode")]
        public StatusColor DispositionStatus {
            get
            {
                // Helper positions always report Undefined whatever status was stored, although
                // the setter still stores the value.
                if (IsHelperPosition)
                {
                    return StatusColor.Undefined;
                }
                return _dispositionStatus;
            }
            set{
                SetPropertyField(ref _dispositionStatus, value);
            }
        }

        /// <summary>
        /// Computed on every read and never stored. The checks run in order: ignored for dispo
        /// gives Gray, a helper position gives Undefined, and without an ArticleSummary the result
        /// is Gray.
        /// </summary>
        public StatusColor ReservationStatus {
            get{
                if (IgnoreForDispo) {
                    return StatusColor.Gray;
                }
                if (IsHelperPosition)
                {
                    return StatusColor.Undefined;
                }
                if (!IgnoreForDispo && !IsHelperPosition && ArticleSummary != null)
                {
                    // Equality with the charged amount is tested first. Example: charged 10 with 4
                    // disposed and 6 ordered is Green; 4 and 0 is Yellow; 0 and 0 is Red. If
                    // ChargedAmount is itself 0, 0 and 0 matches the first test and gives Green.
                    if (DisposedQuantity + OrderedQuantity == ChargedAmount)
                    {
                        return StatusColor.Green;
                    }
                    if (DisposedQuantity + OrderedQuantity == 0)
                    {
                        return StatusColor.Red;
                    }
                    return StatusColor.Yellow;
                }
                return StatusColor.Gray;
            }
        }

        [StorableProperty]
        public decimal BrokenQuantity {
            get
            {
                // With serials present, the broken count is the number of serials flagged
                // IsBroken, written straight into the backing field without a change notification.
                if (Serials.Count > 0)
                {
                    _brokenQuantity = Serials.Count(s => s.IsBroken);
                }
                // Runs after the serial count and overwrites it, so when both lists are non-empty
                // the article count wins. Links without an Article are not counted. With both
                // lists empty, the stored value is returned.
                if (Articles.Count > 0)
                {
                    _brokenQuantity = Articles.Count(a => a.Article != null && a.Article.IsBroken);
                }
                return _brokenQuantity;
            }
            set{
                SetPropertyField(ref _brokenQuantity, value);
            }
        }

        public bool HasBrokenContainerParts
        {
            get
            {
                bool isBroken = false;
                // Only container article summaries are inspected. A null ArticleSummary or any
                // other variation gives false. For containers, one linked article reporting broken
                // container parts is enough.
                if (ArticleSummary?.ArticleVariation == ArticleVariation.Container)
                {
                    isBroken = Articles.Any(a => a.Article.HasBrokenContainerParts);
                }
                return isBroken;
            }
            
        }

        [StorableProperty]
        public string FileSystemOfferPath {
            get
            {
                string path = "";
                // A non-empty stored path takes priority. Otherwise the path of the process's
                // offer is used, and with no Process or no Offer the result is an empty string.
                if (string.IsNullOrEmpty(_fileSystemOfferPath))
                {
                    if (Process != null && Process.Offer != null)
                    {
                        path = Process.Offer.FilePath;
                    }
                }
                else
                {
                    path =  _fileSystemOfferPath;
                }
                return path;
            }
            set{
                SetPropertyField(ref _fileSystemOfferPath, value);
            }
        }

        /// <summary>
        /// Unlike its neighbours, this property and HasConnectedOffer below carry no
        /// StorableProperty attribute.
        /// </summary>
        public string FileSystemOfferComment {
            get{ return _fileSystemOfferComment; }
            set{
                SetPropertyField(ref _fileSystemOfferComment, value);
            }
        }

        public bool HasConnectedOffer {
            get{ return _hasConnectedOffer; }
            set{
                SetPropertyField(ref _hasConnectedOffer, value);
            }
        }

        [StorableProperty]
        public bool ResetsSubtotal
        {
            get { return _resetsSubtotal; }
            set
            {
                SetPropertyField(ref _resetsSubtotal, value);
            }
        }

        [StorableProperty]
        public bool IsDisposed
        {
            get { return _isDisposed; }
            set
            {
                SetPropertyField(ref _isDisposed, value);
            }
        }
        #region AnonymousSummaryArticle

        /// <summary>
        /// Anonymous summaryarticle name for PDF-Export
        /// </summary>
        public string AnonymousSummaryArticleNameColumn
        {
            get
            {
                // Returns an empty string rather than null when no summary article is set, so the
                // PDF export always gets text.
                string name = string.Empty;
                if (ArticleSummary != null)
                {
                    name = ArticleSummary.Name;
                }
                return name;
            }
        }
        #endregion

        /// <summary>
        /// The object reference and the hashcode property below are mapped to the same column name.
        /// Setting one here does not update the other.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "AnonymoussummaryArticleHashcode")]
        public ArticleSummary ArticleSummary
        {
            get { return articleSummary; }
            set
            {
                SetPropertyField(ref articleSummary, value);
            }
        }

        [StorableProperty(ColumnOverrideName = "AnonymoussummaryArticleHashcode")]
        public string ArticleSummaryHashcode
        {
            get { return _articleSummaryHascode; }
            set
            {
                
                SetPropertyField(ref _articleSummaryHascode, value);
            }
        }


        [StorableProperty]
        public ArticleReference ArticleReference
        {
            get { return _articleReference; }
            set
            {
                SetPropertyField(ref _articleReference, value);
                    
            }
        }
        [StorableProperty]
        public ContainerArticleChild ContainerArticleChild
        {
            get { return _containerArticleChild; }
            set
            {
                SetPropertyField(ref _containerArticleChild, value);
            }
        }
        /// <summary>
        /// Persisted in the positionarticles table as a list of hashcodes, with the Deleted flag
        /// marking removed rows. The auto-property raises no change notification and may be null,
        /// which the readers below check.
        /// </summary>
        [StorableProperty(TableName = "positionarticles", CollectionType = StorableProperty.CollectionDataType.HashcodeList, DeletedFlag = "Deleted")]
        public List<PositionArticle> Articles { get; set; }

        public string DisposedCrewTransportConcatted
        {
            get
            {
                // Stays empty when Articles is null or has no entries.
                string articleString = string.Empty;
                if (Articles != null && Articles.Count > 0)
                {
                    // A composite format template. The first argument is later replaced by the
                    // joined names.
                    articleString = "{0}";
                    List<PositionArticle> localPosArticles = Articles;
                    // At most six articles are shown. With more, only the first six are kept and
                    // the template gets a trailing " ...". Example: eight crew articles give six
                    // names joined by ", " followed by " ...".
                    if (localPosArticles.Count > 6)
                    {
                        localPosArticles = Articles.Take(6).ToList();
                        articleString = "{0} ...";
                    }

                    string articleStrings = string.Empty;
                    // Crew positions show CrewName and transport positions show TransportName.
                    // Articles with no linked Article are skipped. For a position that is neither,
                    // the joined text stays empty and only the template remains, which is "" or "
                    // ..." when there are more than six articles.
                    if (IsCrewPosition)
                    {
                        articleStrings = string.Join(", ", localPosArticles.Where(a => a.Article != null).Select(a => a.Article.CrewName));
                    }
                    else if (IsTransportPosition)
                    {

                        articleStrings = string.Join(", ", localPosArticles.Where(a => a.Article != null).Select(a => a.Article.TransportName));
                    }

                    articleString = string.Format(articleString, articleStrings);
                }
                return articleString;
            }
        }

        /// <summary>
        /// Persisted in the positionserials table, with the Deleted flag marking removed rows.
        /// </summary>
        [StorableProperty(TableName = "positionserials",DeletedFlag = "Deleted")]
        public List<Serial> Serials { get; set; }

        [StorableProperty]
        /// <summary>
        /// when positionserials loaded contains all serials
        /// </summary>
        public string SerialsPrecalculated
        {
            get {
                // Live data wins over the stored text. Loaded serials are used when the summary
                // article uses serials, and otherwise, for Instance-managed summaries, the serial
                // numbers of the linked articles are used.
                string serials = string.Empty;
                if (ArticleSummary != null && ArticleSummary.UseSerials && Serials != null)
                {
                     serials = Serial.GetSerialsString(Serials);
                }
                else if(ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.Instance && Articles != null)
                {
                    // Null links, missing articles and empty serial numbers are skipped so the
                    // joined text has no blank entries.
                    serials = String.Join(", ", Articles.Where(a => a != null && !string.IsNullOrEmpty(a?.Article?.SerialNumber)).Select(a => a.Article.SerialNumber));
                }
                // Falls back to the stored precalculated text only when the live data produced
                // nothing, for example when neither serials nor articles are loaded.
                if(string.IsNullOrEmpty(serials) && !string.IsNullOrEmpty(_serialsPrecalculated))
                {
                    serials = _serialsPrecalculated;
                }
                return serials;
            }
            set { SetPropertyField(ref _serialsPrecalculated, value); }
        }

        public DateTime? LastConnectedOrderDate
        {
            get{return _lastConnectedOrderDate ;}
            set{
                SetPropertyField(ref _lastConnectedOrderDate, value);
            }
        }

        public List<DateTime?> AllConnectedOrderDates
        {
            get { return _allConnectedOrderDates; }
            set
            {
                SetPropertyField(ref _allConnectedOrderDates, value);
            }
        }

        public DateTime ? LastCheckup {
            get{ return _lastCheckup; }
            set{
                SetPropertyField(ref _lastCheckup, value);
            }
        }

        [StorableProperty]
        public DateTime? DeliveryDate
        {
            get { return _deliveryDate; }
            set
            {
                SetPropertyField(ref _deliveryDate, value);
            }
        }

        [StorableProperty]
        public DateTime? DeliveryDateUpdated
        {
            get { return _deliveryDateUpdated; }
            set
            {
                SetPropertyField(ref _deliveryDateUpdated, value);
            }
        }

        [StorableProperty]
        public string DeliveryDateUpdatedBy
        {
            get { return _deliveryDateUpdatedBy; }
            set
            {
                SetPropertyField(ref _deliveryDateUpdatedBy, value);
            }
        }

        /// <summary>
        /// stored value
        /// </summary>
        [StorableProperty]
        public bool IsRequestable
        {
            get { return _isRequestable; }
            set
            {
                // Runs only on an actual change. Re-setting the same value leaves
                // PlannedRequestableDate untouched.
                if (_isRequestable != value)
                {
                    if (value)
                    {
                        // When switching to requestable, a missing or future planned date is
                        // pulled back to now, while a past date is kept. Example: a planned date
                        // of tomorrow becomes now, and yesterday stays. Switching back to false
                        // leaves the date as it is.
                        if (PlannedRequestableDate == null || PlannedRequestableDate > DateTime.Now)
                        {
                            PlannedRequestableDate = DateTime.Now;
                        }
                    }
                    // The date is adjusted before the flag is stored, so handlers reacting to the
                    // flag change already see the updated date.
                    SetPropertyField(ref _isRequestable, value);
                }
            }
        }

        /// <summary>
        /// Local database value, checked in RevertRollback to prevent browser resetting position.
        /// </summary>
        public bool IsRequestableDatabaseValue
        {
            get { return _isRequestableDatabaseValue; }
            set
            {
                SetPropertyField(ref _isRequestableDatabaseValue, value);
            }
        }

        /// <summary>
        /// Stored under the column name UseProcessWorkingDays.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "UseProcessWorkingDays")]
        public WorkingDaysUsageVariation WorkingDaysUsageVariation
        {
            get
            {
                // A null backing field is read as UseOwnWorkingDays, so callers never receive
                // null.
                return _workingDaysUsageVariation ?? WorkingDaysUsageVariation.UseOwnWorkingDays;
            }
            set
            {
                // Null assignments are normalised to the same default before storing, which keeps
                // the getter and the stored value consistent.
                if (value == null)
                {
                    value = WorkingDaysUsageVariation.UseOwnWorkingDays;
                }
                SetPropertyField(ref _workingDaysUsageVariation, value);
            }
        }
        public bool CanHaveWorkingDays
        {
            get
            {
                // Only Article and SupplyArticle positions qualify. Without a summary article they
                // always qualify. With one, Crew, Rental and Transport types qualify, while
                // Stockless articles qualify only when HasWorkingdays is set, because the && binds
                // before the surrounding ||.
                return PositionType.In(PositionType.Article, PositionType.SupplyArticle) && (ArticleSummary == null || (ArticleSummary != null && (ArticleSummary.ArticleType.In(ArticleType.Crew, ArticleType.Rental, ArticleType.Transport) || ArticleSummary.ArticleType.In(ArticleType.Stockless) && HasWorkingdays)));
            }
        }

        public List<WorkingDay> WorkingDays
        {
            get
            {
                // When working days are not allowed, a new empty list is returned on each read, so
                // items added to it are lost. When allowed, the backing list is returned as it is
                // and may be null.
                if (CanHaveWorkingDays)
                {
                    return _workingDays;
                }
                return new List<WorkingDay>();
            }
            set
            {
                // Stores the list directly, with no change notification and no CanHaveWorkingDays
                // check. A list set on a position that cannot have working days is kept but hidden
                // by the getter.
                _workingDays = value;
            }
        }
        [StorableProperty]
        public DateTime? FirstWorkingDay
        {
            get
            {
                DateTime? first = null;
                // Reads through WorkingDays, so positions that cannot have working days fall back
                // to the stored value.
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    
                    // Uses the earliest Date. Example: working days dated the 5th and the 2nd give
                    // the 2nd.
                    first = WorkingDays.OrderBy(w => w.Date).ToList().First().Date;
                }
                else
                {
                    first = _firstWorkingDay;
                }
                return first;
            }
            set { SetPropertyField(ref _firstWorkingDay, value); }
        }

        public DateTime? FirstChargedWorkingDay
        {
            get
            {
                // Only days of type Charged count. The earliest such Date is returned, or null
                // when there is none, with no fallback to a stored value.
                if (WorkingDays != null && WorkingDays.Count > 0 && WorkingDays.Any(w => w.WorkingDayType == WorkingDayType.Charged))
                {

                    return WorkingDays.Where(w => w.WorkingDayType == WorkingDayType.Charged).Min(w => w.Date);
                }
                return null;
            }
        }

        [StorableProperty]
        public DateTime? LastWorkingDay
        {
            get
            {
                
                DateTime? last = null;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    // The end bound uses EndDate, not Date, and takes the latest one across all
                    // working days. The stored value is used only when the list is empty or
                    // unavailable.
                    last = WorkingDays.OrderByDescending(w => w.EndDate).ToList().First().EndDate;
                }
                else
                {
                    last = _lastWorkingDay;
                }
                return last;
            }
            set { SetPropertyField(ref _lastWorkingDay, value); }
        }

        public DateTime? LastChargedWorkingDay
        {
            get
            {
                // Mirrors FirstChargedWorkingDay, taking the latest EndDate among Charged days and
                // returning null when there is none.
                if (WorkingDays != null && WorkingDays.Count > 0 && WorkingDays.Any(w => w.WorkingDayType == WorkingDayType.Charged))
                {

                    return WorkingDays.Where(w => w.WorkingDayType == WorkingDayType.Charged).Max(w => w.EndDate);
                }
                return null;
            }
        }

        [StorableProperty]
        public DateTime? PlannedRuntimeStart
        {
            get
            {
                // An explicitly stored planned start wins. Otherwise the planned start follows the
                // first working day.
                if (_plannedRuntimeStart != null)
                {
                    return _plannedRuntimeStart;
                }
                return FirstWorkingDay;
            }
            set
            {
                SetPropertyField(ref _plannedRuntimeStart, value);
            }
        }

        [StorableProperty]
        public DateTime? PlannedRuntimeEnd
        {
            get
            {
                // An explicitly stored planned end wins. Otherwise the planned end follows the
                // last working day.
                if (_plannedRuntimeEnd != null)
                {
                    return _plannedRuntimeEnd;
                }
                return LastWorkingDay;
            }
            set
            {
                SetPropertyField(ref _plannedRuntimeEnd, value);
            }
        }

        public bool PlannedRuntimeIsDifferent
        {
            get
            {
                // True only when an explicit planned bound differs from the working-day bound.
                // With no explicit values, both sides fall back to the same source, so the result
                // is false. Two null values compare as equal.
                if (PlannedRuntimeStart != FirstWorkingDay || PlannedRuntimeEnd != LastWorkingDay)
                {
                    return true;
                }
                return false;
            }
        }
        [StorableProperty]
        public decimal DayFactor
        {
            get
            {
                // The returned factor comes from OverwriteDayFactor, using the stored value, the
                // working days, the factor type, the override value and the position type. It may
                // therefore differ from what was last assigned.
                return OverwriteDayFactor(_dayFactor,WorkingDays,DayFactorType, DayFactorOverrideValue,PositionType);
            }
            set
            {
                // Compares against the stored factor, not the overridden value the getter returns.
                if (SetPropertyField(ref _dayFactor, value))
                {

                    OnPropertyChanged("DayFactorColumn");
                    // As with IsCharged and ChargedAmount, a change outside loading invalidates
                    // the price calculation.
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }

                }
            }
        }
        #region DayFactor Column Visibility

        // Make the DayFactor Column in the PdfTable visibility.
        [StorableProperty]
        public bool DayFactorArticleVisibility
        {
            get
            {
                return _dayFactorArticleVisibility;
            }
            set
            {
                SetPropertyField(ref _dayFactorArticleVisibility, value);
            }
        }
        [StorableProperty]
        public bool ShowDayFactorOnSubTotal
        {
            get
            {
                return _showDayFactorOnSubTotal;
            }
            set
            {
                SetPropertyField(ref _showDayFactorOnSubTotal, value);
            }
        }
        public string DayFactorExportColumn
        {
            get
            {
                // Visibility on the article shows the factor on every position type except
                // subtotals. ShowDayFactorOnSubTotal shows it regardless of type. Example: a
                // subtotal with article visibility set but the subtotal flag cleared exports "".
                if ((DayFactorArticleVisibility && PositionType != PositionType.SubTotal) || ShowDayFactorOnSubTotal)
                {
                    return DayFactor.ToString("N2");
                }
                return "";
            }
        }
        #endregion

        #endregion
    }
}
