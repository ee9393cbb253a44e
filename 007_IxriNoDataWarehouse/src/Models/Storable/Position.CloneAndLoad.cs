/*
 * Copies one position's values onto another instance, and builds and loads positions. Clone copies
 * onto a Position the caller supplies. It deep-copies articles, working days and blob documents,
 * and moves scanned temporary articles off the source. The constructor sets defaults and reads
 * configuration, client and settings from DataCollection.CurrentInstance, which must be set up
 * before any Position is created. Load reads the tax and account copies and then the position row,
 * and after that its working days. The static helpers fill a position from a reduced reader row,
 * reset change tracking for a process, and register a process before loading its positions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using DatabaseApi.Adapter;
using Newtonsoft.Json;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public partial class Position : Generator.StorableBase, IStorable, IStorableBase, IExportable, IOrderable, ISimpleHighlightable
	{
		/// <summary>
		/// Clont die aktuelle Position und setzt die Werte der übergebenen Referenz.
		/// </summary>
		/// <param name="clonedPosition">Referenz auf die zu clonende Position</param>
		public void Clone(ref Position clonedPosition, bool keepProcess = true, bool updateSourcePosition = true, bool cloneHashcode = false, bool cloneCrewTransportDispositions = false, bool suppressTranslationCopy = false, bool cloneDisposedQuantity = false)
		{
			// Mutter
			if (cloneHashcode && !IsStored)
				clonedPosition.Hashcode = Hashcode;
			// Clone writes onto an existing instance instead of returning a new one, so the caller
			// normally passes a freshly constructed Position whose constructor has already
			// generated its own Hashcode. Fields the method does not touch keep the target's
			// current values.
			clonedPosition.PositionType				= PositionType;
			clonedPosition.PositionSubtotalType		= PositionSubtotalType;
			clonedPosition.Name						= Name;
			clonedPosition.FormattedName			= FormattedName;
			clonedPosition.FormattedText			= FormattedText;
			clonedPosition.Manufacturer				= Manufacturer;
			clonedPosition.ManufacturerName			= ManufacturerName;
			clonedPosition.Unit						= Unit;
			clonedPosition.SecondaryUnit			= SecondaryUnit;
			clonedPosition.SecondaryUnitExchangeFactor = SecondaryUnitExchangeFactor;
			clonedPosition.UseSecondaryUnit			= UseSecondaryUnit;
			clonedPosition.SetTax(Tax, suppressTranslationCopy);
			clonedPosition.IsCharged				= IsCharged;
			clonedPosition.ShowPrices				= ShowPrices;
			clonedPosition.ShowOnPacklist			= ShowOnPacklist;
			clonedPosition.IsDisposed				= IsDisposed;
			// Total is stored directly in the clone's backing field _totalPrecalculated, so the
			// clone holds the precalculated total from the source without going through a property
			// setter.
			clonedPosition._totalPrecalculated		= Total;
			clonedPosition.PacklistNetValue			= PacklistNetValue;
			clonedPosition.PurchasingPriceNormalized = PurchasingPriceNormalized;
			clonedPosition.PurchaseQuantityEqualsSalesQuantity = PurchaseQuantityEqualsSalesQuantity;
			clonedPosition.UseTargetMargin = UseTargetMargin;
			clonedPosition.TargetMargin = TargetMargin;
			clonedPosition.TotalNetIncomeValue = TotalNetIncomeValue;
			clonedPosition.PlannedInstallationDate = PlannedInstallationDate;
			clonedPosition.SuggestedPlannedInstallationDate = SuggestedPlannedInstallationDate;
			clonedPosition.PlannedInstallationDateSuggestedByHashcode = PlannedInstallationDateSuggestedByHashcode;
			clonedPosition.SourcePositionHashcode	= SourcePositionHashcode;

			// With updateSourcePosition true (the default), the clone points back to this
			// position. This overwrites the SourcePositionHashcode copied above: if A has source S
			// and is cloned to B, B's source becomes A. With false, B keeps S as its source.
			if (updateSourcePosition)
			{
				clonedPosition.SourcePositionHashcode = Hashcode;
				clonedPosition.SourcePosition = this;
			}
			clonedPosition.RootPositionHashcode		= RootPositionHashcode;
			clonedPosition.ParentPositionHashcode	= ParentPositionHashcode;
			clonedPosition.ReferenceParentPositionHashcode = ReferenceParentPositionHashcode;
			clonedPosition.ArticleSummary			= ArticleSummary;
			
			clonedPosition.ArticleSummaryHashcode = ArticleSummaryHashcode;

			clonedPosition.IsCase = IsCase;
			
			clonedPosition.FormattedText = FormattedText;
			
			clonedPosition.ChargedAmount = ChargedAmount;
			clonedPosition.ChargedAmountBefore = ChargedAmountBefore;

			// Without cloneDisposedQuantity the clone keeps whatever DisposedQuantity it already
			// had, which is the constructor default for a fresh instance.
			if (cloneDisposedQuantity) 
				clonedPosition.DisposedQuantity = DisposedQuantity;

			clonedPosition.BrokenQuantity			= BrokenQuantity;

			clonedPosition.FileSystemOfferPath = FileSystemOfferPath;
			
			// Articles
			foreach (var article in Articles)
			{
				// Each article copy is attached to the clone's Hashcode, so that Hashcode must
				// already be final at this point. Changing clonedPosition.Hashcode after this loop
				// would leave the articles pointing at the old value.
				var articleCopy						= new PositionArticle();
				article.Clone(ref articleCopy);
				articleCopy.PositionHashcode		= clonedPosition.Hashcode;
				clonedPosition.Articles.Add(articleCopy);
			}


			// By default, positions whose ArticleSummary is of type Crew or Transport get an empty
			// article list, which drops the copies made just above. When ArticleSummary is null
			// this check is skipped and the copied articles stay.
			if (cloneCrewTransportDispositions == false)
			{
				//per Default nicht clonen, da Dispos andere Personen beinhalten
				if (ArticleSummary != null && ArticleSummary.ArticleType.In(ArticleType.Crew, ArticleType.Transport))
				{
					clonedPosition.Articles = new List<PositionArticle>();
				}
			}

			// WorkingDays
			clonedPosition.DisplayIndex = DisplayIndex; ;
			clonedPosition.Pos = Pos;
			clonedPosition.ResetsSubtotal = ResetsSubtotal;

			// The working day copies are marked as loaded but not stored and unchanged, so they
			// are held as new records that belong to the clone rather than to the source.
			List<WorkingDay> workingDaysList = new List<WorkingDay>();
			for (int i = 0; i < WorkingDays.Count; i++)
			{
				WorkingDay workingDayCopy = new WorkingDay();
				WorkingDays[i].Clone(ref workingDayCopy);
				workingDayCopy.IsLoaded = true;
				workingDayCopy.IsStored = false;
				workingDayCopy.HasChanged = false;
				workingDaysList.Add(workingDayCopy);
			}
			clonedPosition.WorkingDays = workingDaysList;

			clonedPosition.PlannedRuntimeStart = PlannedRuntimeStart;
			clonedPosition.PlannedRuntimeEnd = PlannedRuntimeEnd;
			clonedPosition.RentalScale = RentalScale;
			clonedPosition.DayFactor = DayFactor;
			clonedPosition.DayFactorType = DayFactorType;
			clonedPosition.DayFactorOverrideValue = DayFactorOverrideValue;
			clonedPosition.DayFactorDiscount = DayFactorDiscount;
			clonedPosition.PurchasingPriceDayFactor = PurchasingPriceDayFactor;
			clonedPosition.PurchasingAmount = PurchasingAmount;
			clonedPosition.BillingType = BillingType;
			clonedPosition.DailyFlatRate = DailyFlatRate;

			// Price
			clonedPosition.PriceGroup = PriceGroup;
			clonedPosition.PricePresentation = PricePresentation;
			clonedPosition.DynamicAmount = DynamicAmount;
			clonedPosition.DynamicUnit = DynamicUnit;
			clonedPosition.CalculationBase = CalculationBase;
			clonedPosition.Currency = Currency;
			clonedPosition.CurrencyExchangeFactor = CurrencyExchangeFactor;
			clonedPosition.FreezeExchangeFactor = FreezeExchangeFactor;
			clonedPosition.SinglePrice = SinglePrice;
			clonedPosition.SourceSinglePrice = SourceSinglePrice;
			clonedPosition.EffectiveSinglePrice = EffectiveSinglePrice;
			clonedPosition.Discount = Discount;
			clonedPosition.DiscountTotal = DiscountTotal;
			clonedPosition.CostCenter = CostCenter;
			clonedPosition.CounterCostCenter = CounterCostCenter;
			// The account goes through SetAccount instead of a plain assignment, and
			// IsAccountFromArticle is copied alongside it.
			clonedPosition.SetAccount(Account);
			clonedPosition.IsAccountFromArticle = IsAccountFromArticle;
			clonedPosition.Skonto = Skonto;
			clonedPosition.SetTax(Tax);

			// Image
			if (Image != null)
			{
				// ShowImage is forced to true only when an image exists. If the source has an
				// image but ShowImage is off, the clone still shows it. If the source has no
				// image, the clone's Image and ShowImage stay unchanged.
				clonedPosition.Image = Image;
				clonedPosition.ShowImage = true;
			}

			// Far
			clonedPosition.ProjectNumber = ProjectNumber;
			clonedPosition.Info = Info;
			clonedPosition.Info2 = Info2;
			clonedPosition.Info3 = Info3;
			clonedPosition.FormattedInfo = FormattedInfo;
			clonedPosition.FormattedInfo2 = FormattedInfo2;
			clonedPosition.FormattedInfo3 = FormattedInfo3;
			clonedPosition.InfoVisibility = InfoVisibility;
			clonedPosition.Info2Visibility = Info2Visibility;
			clonedPosition.Info3Visibility = Info3Visibility;
			clonedPosition.ManufacturerVisibility = ManufacturerVisibility;
			clonedPosition.ManufacturerNameVisibility = ManufacturerNameVisibility;
			clonedPosition.ArticleNumberVisibility = ArticleNumberVisibility;
			clonedPosition.DayFactorVisibility = DayFactorVisibility;
			clonedPosition.WorkingDaysVisibility = WorkingDaysVisibility;
			clonedPosition.DifferentWorkingDaysVisibility = DifferentWorkingDaysVisibility;
			clonedPosition.PerformancePeriodVisibility = PerformancePeriodVisibility;
			clonedPosition.SerialsVisibility = SerialsVisibility;
			clonedPosition.DiscountVisibility = DiscountVisibility;
			clonedPosition.DayFactorDiscountVisibility = DayFactorDiscountVisibility;
			clonedPosition.ProjectNumberVisibility = ProjectNumberVisibility;
			clonedPosition.DynamicUnitVisibility = DynamicUnitVisibility;
			clonedPosition.PerformancePeriod = PerformancePeriod;
			clonedPosition.Booked = Booked;

			// Process
			if (keepProcess)
				clonedPosition.Process = Process;

			// Serials
			clonedPosition.Serials = Serials.ToList();

			// Translations
			TranslationController.CopyTranslations(this, clonedPosition);

			// Sonstiges
			clonedPosition.Supply = Supply;
			clonedPosition.ArticleNumber = ArticleNumber;
			clonedPosition.Comment = Comment;
			clonedPosition.Comment2 = Comment2;
			clonedPosition.CommentVisibility = CommentVisibility;
			clonedPosition.Comment2Visibility = Comment2Visibility;
			clonedPosition.DocumentIdentifier = DocumentIdentifier;
			clonedPosition.DocumentDate = DocumentDate;
			clonedPosition.Document = Document;
			clonedPosition.InvoiceDate = InvoiceDate;
			clonedPosition.InvoiceNumber = InvoiceNumber;
			clonedPosition.InvoicePosition = InvoicePosition;
			clonedPosition.LinkedProcess = LinkedProcess;
			clonedPosition.UseTransportInsurance = UseTransportInsurance;
			clonedPosition.IsDirectDelivery = IsDirectDelivery;
			clonedPosition.IsSecondHand = IsSecondHand;
			clonedPosition.IgnoreForDispo = IgnoreForDispo;
			clonedPosition.IgnoreForDelivery = IgnoreForDelivery;
			clonedPosition.IgnoreWeights = IgnoreWeights;
			clonedPosition.NetWeight = NetWeight;
			clonedPosition.GrossWeight = GrossWeight;
			clonedPosition.IgnoreVolumes = IgnoreVolumes;
			clonedPosition.NetVolume = NetVolume;
			clonedPosition.GrossVolume = GrossVolume;
			clonedPosition.OptionalPosition = OptionalPosition;
			clonedPosition.ScanRequired = ScanRequired;
			clonedPosition.AddPriceToBasePosition = AddPriceToBasePosition;
			clonedPosition.MultiplyPriceByBasePositionAmount = MultiplyPriceByBasePositionAmount;
			clonedPosition.TargetWarehouseStoragePlaceHashcode = TargetWarehouseStoragePlaceHashcode;
			clonedPosition.TargetWarehouse = TargetWarehouse;
			clonedPosition.InternalNote = InternalNote;
			clonedPosition.OnSitePurchasing = OnSitePurchasing;
			clonedPosition.SubGroupHashcode = SubGroupHashcode;
			clonedPosition.AlternativeParentPositionHashcode = AlternativeParentPositionHashcode;
			clonedPosition.DirectoryDocumentPath = DirectoryDocumentPath;
			clonedPosition.FileSystemOfferPath = FileSystemOfferPath;
			clonedPosition.IsCheckedTechnically = IsCheckedTechnically;
			clonedPosition.IsCheckedFinancially = IsCheckedFinancially;
			clonedPosition.DeliveryDate = DeliveryDate;
			clonedPosition.DeliveryDateUpdated = DeliveryDateUpdated;
			clonedPosition.DeliveryDateUpdatedBy = DeliveryDateUpdatedBy;
			clonedPosition.ValidUntil = ValidUntil;
			clonedPosition.DeliveryDate = DeliveryDate;
			clonedPosition.IsRequestable = IsRequestable;
			clonedPosition.IsRequestableDatabaseValue = IsRequestableDatabaseValue;
			clonedPosition.IncoTerms = IncoTerms;
			clonedPosition.IncoTermsLocation = IncoTermsLocation;
			clonedPosition.AdditionalHandlingDays = AdditionalHandlingDays;
			clonedPosition.CentralizedOrderPositionHashcode = CentralizedOrderPositionHashcode;
			clonedPosition.IsCentralizedOrderPosition = IsCentralizedOrderPosition;
			clonedPosition.UseCentralizedOrderPosition = UseCentralizedOrderPosition;
			clonedPosition.ExpectedDeliveryDays = ExpectedDeliveryDays;
			clonedPosition.PlannedRequestableDate = PlannedRequestableDate;
			clonedPosition.Taric = Taric;
			clonedPosition.CountryOfOrigin = CountryOfOrigin;
			clonedPosition.IsPlanningPosition = IsPlanningPosition;
			clonedPosition.PlanningPositionIsFinished = PlanningPositionIsFinished;
			clonedPosition.PlanningPositionCommentary = PlanningPositionCommentary;
			clonedPosition.ParentPlanningPositionHashcode = ParentPlanningPositionHashcode;
			clonedPosition.IsAmountLimitedContainerChild = IsAmountLimitedContainerChild;

			clonedPosition.IsGeneralKickbackable = IsGeneralKickbackable;
			clonedPosition.IsKickbackable = IsKickbackable;
			clonedPosition.IsKickbackable2 = IsKickbackable2;
			clonedPosition.KickbackBaseIsTurnover = KickbackBaseIsTurnover;
			clonedPosition.KickbackMarge = KickbackMarge;
			clonedPosition.KickbackValue = KickbackValue;
			clonedPosition.Kickback2BaseIsTurnover = Kickback2BaseIsTurnover;
			clonedPosition.Kickback2Marge = Kickback2Marge;
			clonedPosition.Kickback2Value = Kickback2Value;
			clonedPosition.FeePercentageValue = FeePercentageValue;

			clonedPosition.HasWorkingdays = HasWorkingdays;

			clonedPosition.ChargedAmountArticleVisibility = ChargedAmountArticleVisibility;
			clonedPosition.DayFactorArticleVisibility = DayFactorArticleVisibility;
			clonedPosition.DiscountArticleVisibility = DiscountArticleVisibility;
			clonedPosition.SinglePriceArticleVisibility = SinglePriceArticleVisibility;
			clonedPosition.TotalNetArticleVisibility = TotalNetArticleVisibility;

			clonedPosition.IsHighlighted = IsHighlighted;
			clonedPosition.HighlightInfo = HighlightInfo;
			clonedPosition.IsRoom = IsRoom;

			// The Documents list is replaced only when the source has documents, and then only
			// Blob documents are copied. Example: a source with two non-blob documents gives the
			// clone an empty list. A source with no documents leaves the clone's own list
			// untouched.
			if (Documents.Count > 0)
			{
				List<Document> documentsList = new List<Document>();

				for (int i = 0; i < Documents.Count; i++)
				{
					if (Documents[i].DocumentType == DocumentType.Blob)
					{
						// The file is loaded on the source before cloning when it is still null,
						// so the copy is made from a document whose file has been requested.
						if (Documents[i].File == null)
							Documents[i].LoadFile();

						Document documentCopy = new Document();
						Documents[i].Clone(ref documentCopy, false);
						documentCopy.IsLoaded = true;
						documentCopy.IsStored = false;
						documentCopy.HasChanged = false;
						documentsList.Add(documentCopy);
					}
				}

				clonedPosition.Documents = documentsList;
			}

			// Temporäre Artikel (aus dem Ein- und Ausgang) wenn CountedAmount (gescannt) > 0 weitergeben
			if (TemporaryArticles != null && TemporaryArticles.Count > 0 && CountedAmount > 0)
			{
				// This changes the source: CountedAmount is capped at the number of temporary
				// articles. Example: CountedAmount 5 with 3 articles becomes 3, and all three are
				// moved.
				if (CountedAmount > TemporaryArticles.Count)
					CountedAmount = TemporaryArticles.Count;

				// The first CountedAmount articles are moved to the clone, walking from the
				// highest index down so that removing an item does not shift the indices still to
				// be visited. Example: CountedAmount 2 with 4 articles moves index 1 and then
				// index 0, and the source keeps the other two.
				for (int i = Convert.ToInt32(CountedAmount) - 1; i > -1; i--)
				{
					clonedPosition.TemporaryArticles.Add(TemporaryArticles[i]);
					TemporaryArticles.Remove(TemporaryArticles[i]);
				}

				// Both the moved articles and the ones left on the source are flagged HasChanged,
				// so that both sides are recorded as modified.
				for (int i = 0; i < clonedPosition.TemporaryArticles.Count; i++)
					clonedPosition.TemporaryArticles[i].HasChanged = true;

				for (int i = 0; i < TemporaryArticles.Count; i++)
					TemporaryArticles[i].HasChanged = true;
			}
		}

		/// <summary>
		/// Translations are stored as a relationship list keyed by the OwnerHashcode column. The
		/// attribute sets DeleteChildren and DeleteRemovedChildren.
		/// </summary>
		[StorableProperty(CollectionType = StorableProperty.CollectionDataType.RelationshipList, DeleteChildren = true,
			DeleteRemovedChildren = true, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode")]
		public List<PositionText> Translations { get; set; } = new List<PositionText>();

		/// <summary>
		/// The default display position 999 is also assigned to Pos in the constructor and matches
		/// ReferenceArticleDisplayOrder.
		/// </summary>
		private int _pos = 999;

		private bool _chargedAmountArticleVisibility = true;

        public List<string> RemovedSerialHashcodes { get; set; } = new List<string>();

		public List<WorkingDay>		RemovedWorkingDays {get;set;} = new List<WorkingDay>();
		private bool				_dayFactorArticleVisibility = true;
		private PositionDayFactorType _dayFactorType							= PositionDayFactorType.Default;

		private PriceGroup					_priceGroup							= PriceGroup.PriceGroup1;
		private bool						_singlePriceArticleVisibility		= true;
		private bool						_discountArticleVisibility			= true;

        public int ReferenceArticleDisplayOrder { get; set; } = 999;

        public List<Position> OrderPositions { get; set; } = new List<Position>();

		private bool						_totalNetArticleVisibility			= true;

		private Dictionary<string, bool>	_printHelpers						= new Dictionary<string, bool>();
		private bool						_considerInTotalCalculation			= true;
		private bool						_statusSourceWarehouseNotCalculated	= true;
		bool								_purchasingPriceSyncToOrder			= true;

		public bool CreateExternalArticles { get; set; } = true;

        /// <summary>
        /// Field defaults are set here in sequence. Configuration is assigned before
        /// PricePresentation and CalculationBase because both are looked up from it by code ("NET",
        /// "GENERAL"), so moving those lines above it would change what they receive.
        /// </summary>
        public Position()
		{
			// Each new instance gets a GUID formatted with "N", which gives 32 hex digits without
			// hyphens. Clone relies on this when it attaches copied articles to a fresh target.
			this.Hashcode = Guid.NewGuid().ToString("N");
			TrackPropertyChanged				= true;
			DynamicAmount						= 1;
			SecondaryUnitExchangeFactor			= 1;
			CurrencyExchangeFactor = 1;
			ShowOnPacklist						= true;
			ShowPrices							= true;
			IsCharged							= true;
			DispositionStatus					= StatusColor.Gray;
			Configuration						= DataCollection.CurrentInstance.Configuration;
			_client								= DataCollection.CurrentInstance.Client;
			Pos									= 999;
            PositionSubtotalType                = PositionSubtotalType.Full;
			PriceGroup							= PriceGroup.PriceGroup1;
			PricePresentation					= PricePresentation.GetPricePresentation(Configuration, "NET");
			CalculationBase						= CalculationBase.GetCalculationBase(Configuration, "GENERAL");
			CurrencyExchangeFactor				= 1;
			PurchasingPriceDayFactor			= 1;
			ChargedAmount						= 1;
			ChargedAmountBefore					= 0;
			IsLastRevision						= true;
			Articles							= new List<PositionArticle>();
			Serials								= new List<Serial>();
			WorkingDays							= new List<WorkingDay>();
			WorkingDaysUsageVariation			= WorkingDaysUsageVariation.UseProcessWorkingDays;
			Tax									= new PositionTaxCopy { };
			TemporaryArticles					= new List<ArticleInstance>();
			RemovedTemporaryArticles			= new List<ArticleInstance>();
			Expenditures						= new List<Expenditure>();
			Documents							= new List<Document>();
			RemovedDocuments					= new List<Document>();
			ValidationErrors					= new List<ValidationError>();
			BillingType							= BillingType.Normal;

			// The settings value overrides the sync-to-order default only when IxriNoSettings is
			// present. Otherwise the field initializer value true stays.
			if (DataCollection.CurrentInstance.IxriNoSettings != null)
			{
				PurchasingPriceSyncToOrder = DataCollection.CurrentInstance.IxriNoSettings.PurchasingPriceSyncToOrderDefaultValue;
			}

		}

		public string Identification
		{
			// Returns the constant "Position" for every instance.
			get { return "Position"; }
		}

		/// <summary>
		/// The definition is loaded before the working days, because LoadWorkingDaysForPosition is
		/// given this position after its own row has been read. Any exception is logged with this
		/// position and rethrown with throw, which keeps the original stack trace.
		/// </summary>
		public void Load()
		{
			try
			{
				LoadDefinition();
				WorkingDays = WorkingDay.LoadWorkingDaysForPosition(this);
			}
			catch (Exception e)
			{
				e.Log(this); throw;
			}
		}

		private void LoadDefinition()
		{
			try
			{
				// Single quotes in Hashcode are doubled before it is placed inside the SQL string
				// literals below. For a null Hashcode the escaped value is null and is inserted as
				// an empty string.
				var escapedHashcode = Hashcode?.Replace("'", "''");
				// The three LoadAll calls use subqueries on the positions row to select, in turn,
				// the position's tax copy, the tax copy of its account copy, and the account copy
				// itself. Only after these does Load(this) read the position.
				DataCollection.CurrentInstance.GenericStorableController.LoadAll<PositionTaxCopy>(LoadingOptions.Default, null, $"Hashcode = (SELECT TaxCopyHashcode FROM positions WHERE Hashcode='{escapedHashcode}')", true);
				DataCollection.CurrentInstance.GenericStorableController.LoadAll<PositionAccountTaxCopy>(LoadingOptions.Default, null, $"Hashcode = (SELECT pac.TaxCopyHashcode FROM position_accountcopies pac INNER JOIN positions p ON p.AccountCopyHashcode = pac.Hashcode WHERE p.Hashcode='{escapedHashcode}')", true);
				DataCollection.CurrentInstance.GenericStorableController.LoadAll<PositionAccountCopy>(LoadingOptions.Default, null, $"Hashcode = (SELECT AccountCopyHashcode FROM positions WHERE Hashcode='{escapedHashcode}')", true);
				DataCollection.CurrentInstance.GenericStorableController.Load(this);
			}
			catch (Exception e)
			{
				e.Log(this); throw;
			}
		}

		/// <summary>
		/// Fills only identity, name, price, amount and creation date from a reader row, and sets
		/// PositionType to Article whatever the row holds. All other fields keep their constructor
		/// defaults.
		/// </summary>
		public static void DefinitionReadMiniDataReader(Configuration configuration, Database client, Position position, IDataReader reader)
		{
			position.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
			position.ProcessHashcode = ReaderConversion.ToString(reader, "ProcessHashcode");
			position.PositionType = PositionType.Article;
			position.Name = ReaderConversion.ToString(reader, "Name");
			position.FormattedName = ReaderConversion.ToString(reader, "FormattedName");
			position.SinglePrice = ReaderConversion.ToDecimal(reader, "SinglePrice");
			position.ChargedAmount = ReaderConversion.ToDecimal(reader, "ChargedAmount");
			position.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
		}

		/// <summary>
		/// Aktualisiert lediglich die Preisrelevanten Stammdaten der bereits geladenen Positionen.
		/// </summary>
		public static void ReloadPositionDefinitionsForProcess(Configuration configuration, Database client, Process process)
		{
            // Despite the summary, this only calls ResetChanges on each position already in
            // process.Positions. Nothing is read from the database here.
            foreach (var p in process.Positions)
                p.ResetChanges();
		}

		/// <summary>
		/// Lädt die Positionen des übergebenen Vorgangs.
		/// </summary>
		/// <param name="process">Der Vorgang, dessen Positionen geladen werden sollen.</param>
		public static void LoadPositionsForProcess(Configuration configuration, Database client, Process process, bool loadDocuments = true, bool forceReload = false, bool loadWorkingDays = true)
		{
			// The process is added to DataCollection.CurrentInstance.Processes only when its
			// Hashcode is not yet a key, so repeated calls do not add duplicates. Loading is then
			// delegated to LoadPositionsForProcesses with a one-element array.
			if (!DataCollection.CurrentInstance.Processes.ContainsKey(process.Hashcode))
				DataCollection.CurrentInstance.Processes.Add(process);

			LoadPositionsForProcesses(configuration, client, new Process[] { process }, loadDocuments, forceReload, loadWorkingDays);
		}
	}
}
