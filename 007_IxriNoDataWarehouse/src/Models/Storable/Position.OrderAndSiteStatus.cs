using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public partial class Position : Generator.StorableBase, IOrderable, ISimpleHighlightable
	{
		#region Auftraggeber
		/// <summary>DB Hashcode. Use this property for storing. Set the DataWarehouse and WarehouseStoragePlace property in the UI.</summary>
		[StorableProperty]
		public string TargetWarehouseStoragePlaceHashcode
		{
			get => _targetWarehouseStoragePlaceHashcode;
			set => SetPropertyField(ref _targetWarehouseStoragePlaceHashcode, value);
		}

		/// <summary>Use this property in the UI</summary>
		/// <remarks>This property does not notify</remarks>
		public WarehouseStoragePlace TargetWarehouseStoragePlace => DataCollection.CurrentInstance.WarehouseStoragePlaces[TargetWarehouseStoragePlaceHashcode];

		/// <summary>
		/// set the warehouse where material will be stored at the construction site
		/// </summary>
		[StorableProperty]
		public Warehouse TargetWarehouse
		{
			get => _targetWarehouse;
			set => SetPropertyField(ref _targetWarehouse, value);
		}

		#region Bestell-Status in Zielwarehouse
		/// <summary>
		/// internal note for employees
		/// </summary>
		[StorableProperty]
		public string InternalNote
		{
			get => _internalNote;
			set => SetPropertyField(ref _internalNote, value);
		}

		/// <summary>
		/// returns if an offer has been requested for this article
		/// </summary>
		[StorableProperty]
		public bool OfferRequested
		{
			get => _offerRequested;
			set => SetPropertyField(ref _offerRequested, value);
		}
		#endregion
		#endregion

		#region check global

		[StorableProperty(ColumnOverrideName = "IsCheckedFinancially")]
		public ReleaseStatus IsCheckedFinancially
		{
			get => _isCheckedFinancially;
			set
			{
				// The dependent notifications are raised only when the stored value actually
				// changed, so bound UI state is refreshed without redundant events. The financial
				// and technical checks together decide which release actions are offered.
				if (SetPropertyField(ref _isCheckedFinancially, value))
				{
					OnPropertyChanged(nameof(IsCheckedFinanciallyBool));
					OnPropertyChanged(nameof(CanSetCheckedFinancially));
					OnPropertyChanged(nameof(CanSetCheckedTechnically));
					OnPropertyChanged(nameof(CanSetPlannedOrder));
				}
			}
		}

		[StorableProperty(ColumnOverrideName = "IsCheckedTechnically")]
		public ReleaseStatus IsCheckedTechnically
		{
			get => _isCheckedTechnically;
			set
			{
				// This mirrors IsCheckedFinancially: either check can change whether the other
				// check or a planned order may be set.
				if (SetPropertyField(ref _isCheckedTechnically, value))
				{
					OnPropertyChanged(nameof(IsCheckedTechnicallyBool));
					OnPropertyChanged(nameof(CanSetCheckedFinancially));
					OnPropertyChanged(nameof(CanSetCheckedTechnically));
					OnPropertyChanged(nameof(CanSetPlannedOrder));
				}
			}
		}

		[StorableProperty]
		public bool IsPlannedOrder
		{
			get => _isPlannedOrder;
			set
			{
				// CanSetPlannedOrder and IsEnabledAmount depend on this flag, so both are notified
				// and bindings to them refresh on this change.
				if (SetPropertyField(ref _isPlannedOrder, value))
				{
					OnPropertyChanged(nameof(CanSetPlannedOrder));
					OnPropertyChanged(nameof(IsEnabledAmount));
				}
			}
		}

		public bool IsEnabledAmount
		{
			// The amount is editable only while the position is not a planned order. The empty
			// setter lets two-way bindings assign without effect.
			get => !IsPlannedOrder;
			set { }
		}

		[StorableProperty]
		public bool IsFullyOrdered
		{
			get => _isFullyOrdered;
			set => SetPropertyField(ref _isFullyOrdered, value);
		}

		[StorableProperty]
		public bool IsOrdered
		{
			get => _isOrdered;
			set => SetPropertyField(ref _isOrdered, value);
		}
		#endregion
		#region gültig bis
		/// <summary>
		/// date/time until the offer from the manufacturer is valid
		/// </summary>
		[StorableProperty]
		public DateTime? ValidUntil
		{
			get => _validUntil;
			set => SetPropertyField(ref _validUntil, value);
		}
		#endregion
		#region Bestell-Status in Zielwarehouse
		/// <summary>
		/// stock in the target warehouse
		/// </summary>
		[StorableProperty]
		public decimal AmountInTargetStorage
		{
			get => _AmountInTargetStorage;
			set => SetPropertyField(ref _AmountInTargetStorage, value);
		}

		/// <summary>
		/// is available stock in the target warehouse sufficent
		/// </summary>
		[StorableProperty]
		public bool AmountInTargetStorageIsSufficient
		{
			get => _AmountInTargetStorageIsSufficient;
			set => SetPropertyField(ref _AmountInTargetStorageIsSufficient, value);
		}

		/// <summary>
		/// sent articles for site source warehouse
		/// </summary>
		[StorableProperty]
		public decimal AmountSentToSiteSourceWarehouse
		{
			get => _AmountSentToSiteSourceWarehouse;
			set => SetPropertyField(ref _AmountSentToSiteSourceWarehouse, value);
		}
		#endregion
		#region Bestell-Status in Quell-Warehouse
		/// <summary>
		/// stock in the source warehouse
		/// </summary>
		[StorableProperty]
		public decimal AmountInSiteSourceWarehouse
		{
			get => _AmountInSiteSourceWarehouse;
			set => SetPropertyField(ref _AmountInSiteSourceWarehouse, value);
		}

		/// <summary>
		/// is available stock in the source warehouse sufficent
		/// </summary>
		[StorableProperty]
		public bool AmountInSiteSourceWarehouseIsSufficient
		{
			get => _AmountInSiteSourceWarehouseIsSufficient;
			set => SetPropertyField(ref _AmountInSiteSourceWarehouseIsSufficient, value);
		}
		#endregion
		#region Zur Bestellung
		/// <summary>
		/// amount in site installed
		/// </summary>
		[StorableProperty]
		public decimal AmountInstalled
		{
			get => _AmountInstalled;
			set => SetPropertyField(ref _AmountInstalled, value);
		}

		/// <summary>
		/// the amount installed is sufficient
		/// </summary>
		[StorableProperty]
		public bool AmountInstalledIsSufficient
		{
			get => _AmountInstalledIsSufficient;
			set => SetPropertyField(ref _AmountInstalledIsSufficient, value);
		}

		/// <summary>
		/// amount still required on site
		/// </summary>
		[StorableProperty]
		public decimal AmountRequiredToInstall
		{
			get => _AmountRequiredToInstall;
			set => SetPropertyField(ref _AmountRequiredToInstall, value);
		}

		/// <summary>
		/// amounts that have been ordered for the site
		/// </summary>
		[StorableProperty]
		public decimal AmountOrderedForSite
		{
			get => _AmountOrderedForSite;
			set => SetPropertyField(ref _AmountOrderedForSite, value);
		}

		/// <summary>
		/// Is the amount ordered for the site sufficient
		/// </summary>
		[StorableProperty]
		public bool AmountOrderedForSiteIsSufficient
		{
			get => _AmountOrderedForSiteIsSufficient;
			set => SetPropertyField(ref _AmountOrderedForSiteIsSufficient, value);
		}

		/// <summary>
		/// Sum of all articles required for this process
		/// </summary>
		[StorableProperty]
		public decimal AmountSumRequiredForProcess
		{
			get => _AmountSumRequiredForProcess;
			set => SetPropertyField(ref _AmountSumRequiredForProcess, value);
		}
		#endregion
		#region Action
		/// <summary>
		/// true if the required amount for installation could be fully transported from the site source warehouse
		/// </summary>
		[StorableProperty]
		public bool TransportToSiteSourceWarehouseCompletelyPlanned
		{
			get => _transportToSiteSourceWarehouseCompletelyPlanned;
			set => SetPropertyField(ref _transportToSiteSourceWarehouseCompletelyPlanned, value);
		}

		/// <summary>
		/// true when the article has been received
		/// </summary>
		[StorableProperty]
		public bool OrderCompletelyReceived
		{
			get => _orderCompletelyReceived;
			set => SetPropertyField(ref _orderCompletelyReceived, value);
		}

		/// <summary>
		/// date/time from the offer from the manufacturer could not be followed or is no longer valid
		/// </summary>
		[StorableProperty]
		public bool OrderDeliveryDateExceeded
		{
			get => _orderDeliveryDateExceeded;
			set => SetPropertyField(ref _orderDeliveryDateExceeded, value);
		}
		#endregion

		/// <summary>
		/// get or set the iconterms
		/// </summary>
		[StorableProperty(ColumnOverrideName = "IncoTerms")]
		public IncoTerms IncoTerms
		{
			get => _incoTerms;
			set => SetPropertyField(ref _incoTerms, value);
		}

		/// <summary>
		/// get or set the incoterm location
		/// </summary>
		[StorableProperty]
		public string IncoTermsLocation
		{
			get => _incoTermsLocation;
			set => SetPropertyField(ref _incoTermsLocation, value);
		}

		/// <summary>
		/// keeps additional days for handling
		/// </summary>
		[StorableProperty]
		public int AdditionalHandlingDays
		{
			get => _AdditionalHandlingDays;
			set => SetPropertyField(ref _AdditionalHandlingDays, value);
		}

		/// <summary>
		/// Hashcode to position that have been used to order d. materials for this Position
		/// </summary>
		[StorableProperty]
		public string CentralizedOrderPositionHashcode { get => _centralizedOrderPositionHashcode; set => SetPropertyField(ref _centralizedOrderPositionHashcode, value); }

		/// <summary>
		/// use this  position instead of the parent position for material procurement operations (if IsCentralizedOrderPosition is false)
		/// </summary>
		public Position CentralizedOrderPosition
		{
			get => _centralizedOrderPosition;
			set
			{
				// The hashcode is what gets stored, so it is re-synced on every set, and clearing
				// the object also clears the hashcode. It is written even if the object reference
				// did not change.
				SetPropertyField(ref _centralizedOrderPosition, value);
				CentralizedOrderPositionHashcode = _centralizedOrderPosition?.Hashcode;
			}
		}

		[StorableProperty]
		public bool IsCentralizedOrderPosition
		{
			get => _isCentralizedOrderPosition;
			set
			{
				SetPropertyField(ref _isCentralizedOrderPosition, value);
				// A position that is itself the centralized order position must not point to
				// another one or delegate its ordering. Setting true clears both links; setting
				// false leaves them as they are.
				if (_isCentralizedOrderPosition == true)
				{
					CentralizedOrderPosition = null;
					UseCentralizedOrderPosition = false;
				}
			}
		}

		/// <summary>
		/// use the centralized order position for order operations instead of this one (materials within containers only)
		/// </summary>
		[StorableProperty]
		public bool UseCentralizedOrderPosition { get => _useCentralizedOrderPosition; set => SetPropertyField(ref _useCentralizedOrderPosition, value); }

		[StorableProperty]
		public int ExpectedDeliveryDays
		{
			get => _expectedDeliveryDays;
			set => SetPropertyField(ref _expectedDeliveryDays, value);
		}

		[StorableProperty]
		public DateTime? PlannedRequestableDate
		{
			get => _plannedRequestableDate;
			set => SetPropertyField(ref _plannedRequestableDate, value);
		}

		/// <summary>
		/// get or set the account for this position
		/// </summary>
		[StorableProperty(ColumnOverrideName = "AccountCopyHashcode", Type = StorableProperty.StorableType.Object)]
		public PositionAccountCopy Account
		{
			get => _account;
			set => SetPropertyField(ref _account, value);
		}

		/// <summary>
		/// set an account
		/// </summary>
		/// <param name="account"></param>
		public void SetAccount(Account account)
		{
			// A null account clears the copy entirely and does not keep an empty
			// PositionAccountCopy.
			if (account == null)
			{
				Account = null;
			}
			else
			{
				if(Account == null)
				{
					// An existing copy is reused and overwritten in place, so the stored object
					// identity of Account is kept across reassignments.
					Account = new PositionAccountCopy();
				}
				var accountCopy = Account;
				account.Clone(ref accountCopy);
				// The tax is applied from the clone again through SetTax rather than relying on
				// the clone alone.
				Account.SetTax(accountCopy.Tax);
				// An archive copy records the hashcode of its source, so the link points at the
				// original account rather than at the archived one.
				if(account is IArchiveCopy archivableProcess)
				{
					Account.SourceHashcode = archivableProcess.SourceHashcode;
				}
				else if(account != null)
				{
					Account.SourceHashcode = account.Hashcode;
				}
			}
		}

		/// <summary>
		/// Position ist entsprechend des Kontos vorbereiet, bei Pos-Artikel entweder Artikelkonto oder Standardkonto
		/// </summary>
		[StorableProperty]
		public bool IsAccountFromArticle
		{
			get => _isAccountFromArticle;
			set => SetPropertyField(ref _isAccountFromArticle, value);
		}

		[StorableProperty]
		public CostCenter CostCenter
		{
			get => _costCenter;
			set => SetPropertyField(ref _costCenter, value);
		}

		[StorableProperty]
		public CostCenter CounterCostCenter
		{
			get => _counterCostCenter;
			set => SetPropertyField(ref _counterCostCenter, value);
		}


		[StorableProperty]
		public bool IsPlanningPosition
		{
			get => _isPlanningPosition;
			set => SetPropertyField(ref _isPlanningPosition, value);
		}

		[StorableProperty]
		public bool PlanningPositionIsFinished
		{
			get => _planningPositionIsFinished;
			set => SetPropertyField(ref _planningPositionIsFinished, value);
		}

		[StorableProperty]
		public string PlanningPositionCommentary
		{
			get => _planningPositionCommentary;
			set => SetPropertyField(ref _planningPositionCommentary, value);
		}

		[StorableProperty]
		public string ParentPlanningPositionHashcode
		{
			get => _parentPlanningPositionHashcode;
			set => SetPropertyField(ref _parentPlanningPositionHashcode, value);
		}

		[StorableProperty]
		public bool DispositionNotRequired
		{
			get => _dispositionNotRequired;
			set => SetPropertyField(ref _dispositionNotRequired, value);
		}

		[StorableProperty]
		public bool IsAutoGenerated
		{
			get => _isAutoGenerated;
			set => SetPropertyField(ref _isAutoGenerated, value);
		}

		/// <summary>
		/// get or set a commentary
		/// </summary>
		[StorableProperty]
		public string Comment
		{
			get => _comment;
			set => SetPropertyField(ref _comment, value);
		}

		/// <summary>
		/// get or set second comment (for employees only)
		/// </summary>
		[StorableProperty]
		public string Comment2
		{
			get => _comment2;
			set => SetPropertyField(ref _comment2, value);
		}

		/// <summary>
		/// get or set factor percentage value
		/// </summary>
		[StorableProperty]
		public decimal FeePercentageValue
		{
			get => _feePercentageValue;
			set => SetPropertyField(ref _feePercentageValue, value);
		}

		/// <summary>
		/// get or set if this position has workingdays
		/// </summary>
		[StorableProperty]
		public bool HasWorkingdays
		{
			get => _hasWorkingdays;
			set => SetPropertyField(ref _hasWorkingdays, value);
		}

		/// <summary>
		/// billingtype for services (selectable from BillingType Enum)
		/// </summary>
		[StorableProperty(ColumnOverrideName = "BillingType")]
		public BillingType BillingType
		{
			get => _billingType;
			set
			{
				// These recalculation steps run only when the billing type really changed.
				if (SetPropertyField(ref _billingType, value))
				{
					// While the storage controller is loading this object, the stored
					// MarkedAsCalculated value must survive. Otherwise loading a saved BillingType
					// would reset it.
					if (DataCollection.CurrentInstance.GenericStorableController.IsLoading(this) == false)
					{
						MarkedAsCalculated = false;
					}
					// Tax, totals and the daily flat rate discount depend on the billing type, so
					// their grid columns are re-notified even during loading.
					OnPropertyChanged(nameof(TaxValue));
					OnPropertyChanged(nameof(TaxValueColumn));
					OnPropertyChanged(nameof(TotalNet));
					OnPropertyChanged(nameof(TotalNetColumn));
					OnPropertyChanged(nameof(Total));
					OnPropertyChanged(nameof(TotalColumn));
					OnPropertyChanged(nameof(DailyFlatRateDiscountColumn));
					OnPropertyChanged(nameof(SubtotalNetFirstDayNotDiscounted));
				}
			}
		}

		/// <summary>
		/// Billing type for performance positions
		/// </summary>
		public List<BillingType> PossibleBillingTypes { get => StaticTranslatableEnumCollection<BillingType>.GetObjects(); set { } }

		/// <summary>
		/// Rückstellung: Markierung der Position, um zu wissen, ob sie nach dem Bearbeiten weiter kalkuliert werden sollte.
		/// </summary>
		[StorableProperty]
		public bool MarkedAsCalculated
		{
			get => _markedAsCalculated;
			set => SetPropertyField(ref _markedAsCalculated, value);
		}

		/// <summary>
		/// name of sketchup file
		/// </summary>
		[StorableProperty]
		public string SketchUpFileName
		{
			get => _sketchUpFileName;
			set => SetPropertyField(ref _sketchUpFileName, value);
		}


		/// <summary>
		/// get or set the current additional booking text
		/// </summary>
		[StorableProperty]
		public string AdditionalBookingText { get => _additionalBookingText; set => SetPropertyField(ref _additionalBookingText, value); }

		#region Override StorableBase Base Properties
		[StorableProperty(ColumnOverrideName = "DateCreated")]
		public new DateTime Created { get => base.Created; set => base.Created = value; }
		[StorableProperty(ColumnOverrideName = "DateChanged")]
		public new DateTime Changed { get => base.Changed; set => base.Changed = value; }
		[StorableProperty(ColumnOverrideName = "Deleted")]
		public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
		#endregion

		/// <summary>
		/// Looks up the time requests from the current data collection on every read, so binding
		/// this to a grid column costs one index query per row and refresh.
		/// </summary>
		public bool TimeRequestStartEndError => CheckTimeRequestStartEndErrorExists(DataCollection.CurrentInstance, this);

		public static bool CheckTimeRequestStartEndErrorExists(DataCollection dataCollection, Position position, List<TimeRequest> timeRequestsForPosition = null)
		{
			var result = false;
			// Callers that check many positions can pass the requests they already have to avoid a
			// lookup per position. An empty list is taken as given and yields false.
			if (timeRequestsForPosition == null)
			{
				timeRequestsForPosition = dataCollection.TimeRequests.Index.GetIndexed(tr => tr.PositionHashcode, position.Hashcode).ToList();
			}
			foreach (var timeRequest in timeRequestsForPosition)
			{
				// A time request is out of sync when either its start or its end differs from the
				// position's first or last working day. Example: working days 3 to 7 against a
				// request from 3 to 8 counts as a mismatch.
				var timeRequestCheckedOut = position.FirstWorkingDay != timeRequest.Start || position.LastWorkingDay != timeRequest.End;
				// Declined bookings never raise the error, and the loop stops at the first
				// mismatch because only a yes or no answer is needed.
				if (timeRequestCheckedOut == true && timeRequest.BookingStatusDeclined == false)
				{
					result = true;
					break;
				}
			}
			return result;
		}

		public string PosColumn => Pos.ToString();

		public string AlternativeParentPositionColumn
		{
			get
			{
				if (AlternativeParentPosition != null)
				{
					return $"{AlternativeParentPosition.Name} (Pos. {AlternativeParentPosition.PosColumn})";
				}
				return string.Empty;
			}
		}

		public Position AlternativeParentPosition { get; set; }


		public int GetSubGroupIndentationDepth()
		{
			var result = 0;
			if (PositionSubGroup != null && Process != null && Process.PositionSubGroups != null)
			{
				// The depth is the number of subgroups on the path from the root to this
				// position's subgroup, and it is 0 when there is no subgroup or the process has no
				// subgroups.
				result = PositionController.GetPositionSubGroupPathObjects(PositionSubGroup, Process.PositionSubGroups.Cast<SubGroupBase>().ToList()).Count;
			}
			return result;
		}

		public int GetIndentationDepth()
		{
			// Container children and reference children are indented one level, and deeper nesting
			// is never expressed here.
			if (IsContainerChild == false && string.IsNullOrEmpty(ReferenceParentPositionHashcode))
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// The PosColumn text indented with no-break spaces depending on the PositionSubGroup deth
		/// </summary>
		public string PosColumnIndented
		{
			get
			{
				var quoteVolumeSubGroupIndentationDepth = 0;
				if (PositionSubGroup != null && Process != null && Process.PositionSubGroups != null)
				{
					quoteVolumeSubGroupIndentationDepth = PositionController.GetPositionSubGroupPathObjects(PositionSubGroup, Process.PositionSubGroups.Cast<SubGroupBase>().ToList()).Count;
				}
				var posColumnStringBuilder = new StringBuilder();
				// The loop starts at 1, so top-level subgroups get no indent. Example: depth 3
				// gives two pairs, four no-break spaces before the number.
				for (var i = 1; i < quoteVolumeSubGroupIndentationDepth; i++)
				{
					// No-break spaces are used so the leading indent is not collapsed or trimmed
					// when the text is displayed.
					posColumnStringBuilder.Append('\u00A0');
					posColumnStringBuilder.Append('\u00A0');
				}
				posColumnStringBuilder.Append(Pos.ToString());
				return posColumnStringBuilder.ToString();
			}
		}

		/// <summary>
		/// Order is an alias for Pos that serves the IOrderable contract, so reordering writes the
		/// position number directly.
		/// </summary>
		public int Order { get => Pos; set => Pos = value; }

		public bool ForcePos { get; set; }

		/// <summary>
		/// The empty setters on these computed properties only let two-way grid bindings assign
		/// without an error.
		/// </summary>
		public string PositionSubGroupPath { get => PositionController.GetPositionSubGroupPath(PositionSubGroup, Process != null ? Process.PositionSubGroups : null); set { } }
		/// <summary>
		/// Only PositionSubGroup entries of the path are kept, so any other SubGroupBase kinds on
		/// the path are dropped from the list.
		/// </summary>
		public List<PositionSubGroup> PositionSubGroupPathObjects { get => PositionController.GetPositionSubGroupPathObjects(PositionSubGroup, Process != null ? Process.PositionSubGroups.Cast<SubGroupBase>().ToList() : null).OfType<PositionSubGroup>().ToList(); set { } }

		/// <summary>
		/// Fixed levels 0 to 9 expose the hierarchy as separate columns, so a path deeper than ten
		/// levels has no column for its lower levels.
		/// </summary>
		public PositionSubGroup SubGroupHierarchyLevel00 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 0);
		public PositionSubGroup SubGroupHierarchyLevel01 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 1);
		public PositionSubGroup SubGroupHierarchyLevel02 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 2);
		public PositionSubGroup SubGroupHierarchyLevel03 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 3);
		public PositionSubGroup SubGroupHierarchyLevel04 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 4);
		public PositionSubGroup SubGroupHierarchyLevel05 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 5);
		public PositionSubGroup SubGroupHierarchyLevel06 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 6);
		public PositionSubGroup SubGroupHierarchyLevel07 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 7);
		public PositionSubGroup SubGroupHierarchyLevel08 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 8);
		public PositionSubGroup SubGroupHierarchyLevel09 => PositionController.GetSubGroupAtHierarchyLevel(Process?.PositionSubGroups, PositionSubGroup, 9);

		/// <summary>
		/// Revision 0 is shown as an empty cell rather than "0".
		/// </summary>
		public string RevisionColumn => Revision > 0 ? Revision.ToString() : string.Empty;

		public string NameTranslated 
		{ 
			// This returns null when no translation exists for the current UI language. The
			// setter, in contrast, creates one, so setting a name adds a translation entry.
			get => TranslationController.GetTranslation<PositionText>(Translations, TranslationController.CurrentUILanguage)?.Name;
			set => TranslationController.GetOrAddTranslation<PositionText>(Translations, TranslationController.CurrentUILanguage).Name = value;
		}
		/// <summary>
		/// Helper rows are never configurable. Among the listed types, a position with an article
		/// summary qualifies only when it is ignored for disposition and is not an amount-limited
		/// container child. Note that &amp;&amp; binds tighter than ||.
		/// </summary>
		public bool IsConfigurable => IsHelperPosition == false && PositionType.In(
			PositionType.Article,
			PositionType.SupplyArticle,
			PositionType.Fee,
			PositionType.ProjectFee,
			PositionType.Insurance,
			PositionType.DownPayment,
			PositionType.Service,
			PositionType.CaseArticle,
			PositionType.DeviceMovementRental) && (ArticleSummary == null || IgnoreForDispo == true && IsAmountLimitedContainerChild == false);

		public bool IsHelperPosition
		{
			// A null PositionType counts as not a helper.
			get => PositionType != null && (PositionType == PositionType.SubTotal ||
			PositionType == PositionType.Text ||
			PositionType == PositionType.Wrap ||
			PositionType == PositionType.Line);
		}
		public string ArticleNumberColumn
		{
			get
			{
				var result = ArticleNumber;
				// Line positions show LINE_COLUMN_CONTENT in every text column instead of their
				// data, so a separator row renders the same across columns.
				if (PositionType == PositionType.Line)
				{
					result = LINE_COLUMN_CONTENT;
				}
				return result;
			}
		}
		public string PerformancePeriodColumn
		{
			get
			{
				var result = PerformancePeriod;
				if (PositionType == PositionType.Line)
				{
					result = LINE_COLUMN_CONTENT;
				}
				return result;
			}
		}
		public string FormattedNameTranslated
		{
			get
			{
				// Text and subtotal rows use their formatted text translation, but only when
				// FormattedText is set. Otherwise they fall back to the formatted name, and the
				// setter always writes the formatted name.
				if (PositionType != null && (PositionType == PositionType.Text || PositionType == PositionType.SubTotal) && FormattedText != null)
				{
					return FormattedTextTranslated;
				}
				return TranslationController.GetTranslation<PositionText>(Translations, TranslationController.CurrentUILanguage)?.FormattedName;
			}
			set => TranslationController.GetOrAddTranslation<PositionText>(Translations, TranslationController.CurrentUILanguage).FormattedName = value;
		}
		public string ManufacturerColumn
		{
			get
			{
				var result = string.Empty;
				// Manufacturer data is shown only for article, supply article and service rows.
				// All other types, apart from lines, get an empty cell.
				if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
				{
					result = Manufacturer;
				}
				else if (PositionType == PositionType.Line)
				{
					result = LINE_COLUMN_CONTENT;
				}
				return result;
			}
		}
		public string ManufacturerNameColumn
		{
			get
			{
				var result = string.Empty;
				if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
				{
					result = ManufacturerName;
				}
				else if (PositionType == PositionType.Line)
				{
					result = LINE_COLUMN_CONTENT;
				}
				return result;
			}
		}

	}
}
