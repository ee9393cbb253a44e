/*
 * Holds one persisted row of the "articledeliverystatushelper" table that tracks how much of an
 * article instance on a position was wanted, selected, delivered, retrieved, billed, credited and
 * disposed. Links to other entities are kept as hashcode strings, and most of them also have an
 * object property whose setter copies the object's Hashcode into the matching string. Every
 * tracked property writes through the inherited SetPropertyField. The Created, Changed and
 * IsDeleted properties are re-declared so their columns match the flag names on the class
 * attribute. Clone copies a chosen subset of state into a caller-supplied instance.
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
	/// <summary>
	/// CreatedDateFlag, ChangedDateFlag and DeletedFlag name the columns "DateCreated",
	/// "DateChanged" and "Deleted", which the re-declared properties further down map through
	/// ColumnOverrideName.
	/// </summary>
	[StorableClass(TableName = "articledeliverystatushelper", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class ArticleDeliveryStatusHelper : TransferStorableBase
	{
		private string _rootProcessHashcode;

		private string _processHashcode;

		private Process _process;

		private string _positionHashcode;

		private Position _position;

		private string _summaryHashcode;

		private ArticleSummary _summary;

		/// <summary>
		/// Backs ArticleInstanceHashcode, which the Article setter fills from the assigned
		/// instance.
		/// </summary>
		private string _articleInstaceHashcode;

		private ArticleInstance _article;

		private string _rootPositionHashcode;

		private string _sourcePositionHashcode;

		private string _articleHashcode;

		private string _articleContainerChildrenHashcode;

		private string _warehouseStoragePlaceHashcode;

		private WarehouseStoragePlace _warehouseStoragePlace;

		/// <summary>
		/// Unlike the other object links, this setter does not touch
		/// TargetWarehouseStoragePlaceHashcode, so that string has to be set on its own when it is
		/// needed.
		/// </summary>
		private WarehouseStoragePlace _targetWarehouseStoragePlace;

		private decimal _deliveredQuantity;

		private decimal _retrievedQuantity;

		private decimal _billedQuantity;

		private decimal _creditedQuantity;

		private DateTime _date;

		private string _sourceWarehouseStoragePlaceHashcode;

		private string _targetWarehouseStoragePlaceHashcode;

		private string _comment;

		private string _customerHashcode;

		private string _name;

		private bool _isHelperPosition;

		private bool _showHelperPosition;

		private decimal _wantedQuantity;

		private decimal _disposedQuantity;

		private decimal _selectedQuantity;

		private string _barcode;

		private bool _instanceEnabled;

		private bool _isReadOnly;

		public string RootProcessHashcode
		{
			get
			{
				return _rootProcessHashcode;
			}
			set
			{
				SetPropertyField(ref _rootProcessHashcode, value, "RootProcessHashcode");
			}
		}

		public string ProcessHashcode
		{
			get
			{
				return _processHashcode;
			}
			set
			{
				SetPropertyField(ref _processHashcode, value, "ProcessHashcode");
			}
		}

		public Process Process
		{
			get
			{
				return _process;
			}
			set
			{
				// The object is stored first, and then the hashcode is derived from it through the
				// ProcessHashcode setter, so both go through SetPropertyField. Assigning null also
				// clears ProcessHashcode.
				SetPropertyField(ref _process, value, "Process");
				ProcessHashcode = value?.Hashcode;
			}
		}

		public string PositionHashcode
		{
			get
			{
				return _positionHashcode;
			}
			set
			{
				SetPropertyField(ref _positionHashcode, value, "PositionHashcode");
			}
		}

		public Position Position
		{
			get
			{
				return _position;
			}
			set
			{
				SetPropertyField(ref _position, value, "Position");
				// Keeps PositionHashcode in step with the object; a null Position sets
				// PositionHashcode to null.
				PositionHashcode = value?.Hashcode;
			}
		}

		public string SummaryHashcode
		{
			get
			{
				return _summaryHashcode;
			}
			set
			{
				SetPropertyField(ref _summaryHashcode, value, "SummaryHashcode");
			}
		}

		public ArticleSummary Summary
		{
			get
			{
				return _summary;
			}
			set
			{
				SetPropertyField(ref _summary, value, "Summary");
				SummaryHashcode = value?.Hashcode;
			}
		}

		public string ArticleInstanceHashcode
		{
			get
			{
				return _articleInstaceHashcode;
			}
			set
			{
				SetPropertyField(ref _articleInstaceHashcode, value, "ArticleInstanceHashcode");
			}
		}

		public ArticleInstance Article
		{
			get
			{
				return _article;
			}
			set
			{
				SetPropertyField(ref _article, value, "Article");
				// Reads the field that was just written rather than value, and a null article
				// clears the instance hashcode.
				ArticleInstanceHashcode = _article?.Hashcode;
			}
		}

		public string RootPositionHashcode
		{
			get
			{
				return _rootPositionHashcode;
			}
			set
			{
				SetPropertyField(ref _rootPositionHashcode, value, "RootPositionHashcode");
			}
		}

		public string SourcePositionHashcode
		{
			get
			{
				return _sourcePositionHashcode;
			}
			set
			{
				SetPropertyField(ref _sourcePositionHashcode, value, "SourcePositionHashcode");
			}
		}

		public string ArticleHashcode
		{
			get
			{
				return _articleHashcode;
			}
			set
			{
				SetPropertyField(ref _articleHashcode, value, "ArticleHashcode");
			}
		}

		public string ArticleContainerChildrenHashcode
		{
			get
			{
				return _articleContainerChildrenHashcode;
			}
			set
			{
				SetPropertyField(ref _articleContainerChildrenHashcode, value, "ArticleContainerChildrenHashcode");
			}
		}

		public string WarehouseStoragePlaceHashcode
		{
			get
			{
				return _warehouseStoragePlaceHashcode;
			}
			set
			{
				SetPropertyField(ref _warehouseStoragePlaceHashcode, value, "WarehouseStoragePlaceHashcode");
			}
		}

		public WarehouseStoragePlace WarehouseStoragePlace
		{
			get
			{
				return _warehouseStoragePlace;
			}
			set
			{
				SetPropertyField(ref _warehouseStoragePlace, value, "WarehouseStoragePlace");
				WarehouseStoragePlaceHashcode = value?.Hashcode;
			}
		}

		public WarehouseStoragePlace TargetWarehouseStoragePlace
		{
			get
			{
				return _targetWarehouseStoragePlace;
			}
			set
			{
				SetPropertyField(ref _targetWarehouseStoragePlace, value, "TargetWarehouseStoragePlace");
			}
		}

		public decimal DeliveredQuantity
		{
			get
			{
				return _deliveredQuantity;
			}
			set
			{
				SetPropertyField(ref _deliveredQuantity, value, "DeliveredQuantity");
			}
		}

		public decimal RetrievedQuantity
		{
			get
			{
				return _retrievedQuantity;
			}
			set
			{
				SetPropertyField(ref _retrievedQuantity, value, "RetrievedQuantity");
			}
		}

		public decimal BilledQuantity
		{
			get
			{
				return _billedQuantity;
			}
			set
			{
				SetPropertyField(ref _billedQuantity, value, "BilledQuantity");
			}
		}

		public decimal CreditedQuantity
		{
			get
			{
				return _creditedQuantity;
			}
			set
			{
				SetPropertyField(ref _creditedQuantity, value, "CreditedQuantity");
			}
		}

		public DateTime Date
		{
			get
			{
				return _date;
			}
			set
			{
				SetPropertyField(ref _date, value, "Date");
			}
		}

		public string SourceWarehouseStoragePlaceHashcode
		{
			get
			{
				return _sourceWarehouseStoragePlaceHashcode;
			}
			set
			{
				SetPropertyField(ref _sourceWarehouseStoragePlaceHashcode, value, "SourceWarehouseStoragePlaceHashcode");
			}
		}

		public string TargetWarehouseStoragePlaceHashcode
		{
			get
			{
				return _targetWarehouseStoragePlaceHashcode;
			}
			set
			{
				SetPropertyField(ref _targetWarehouseStoragePlaceHashcode, value, "TargetWarehouseStoragePlaceHashcode");
			}
		}

		public string Comment
		{
			get
			{
				return _comment;
			}
			set
			{
				SetPropertyField(ref _comment, value, "Comment");
			}
		}

		public string CustomerHashcode
		{
			get
			{
				return _customerHashcode;
			}
			set
			{
				SetPropertyField(ref _customerHashcode, value, "CustomerHashcode");
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				SetPropertyField(ref _name, value, "Name");
			}
		}

		public bool IsHelperPosition
		{
			get
			{
				return _isHelperPosition;
			}
			set
			{
				SetPropertyField(ref _isHelperPosition, value, "IsHelperPosition");
			}
		}

		public bool ShowHelperPosition
		{
			get
			{
				return _showHelperPosition;
			}
			set
			{
				SetPropertyField(ref _showHelperPosition, value, "ShowHelperPosition");
			}
		}

		/// <summary>
		/// Plain auto-properties that bypass SetPropertyField, unlike the tracked properties above.
		/// </summary>
		public DateTime? FirstBilledDay { get; set; }

		public DateTime? LastBilledDay { get; set; }

		/// <summary>
		/// Remaining quantity still to retrieve, e.g. Delivered 10 and Retrieved 4 give 6.
		/// </summary>
		public decimal RetrievedQuantityDelta => DeliveredQuantity - RetrievedQuantity;

		/// <summary>
		/// The exact negation of RetrievedQuantityDelta, so the same 10 and 4 give -6.
		/// </summary>
		public decimal ReceivedQuantityDelta => RetrievedQuantity - DeliveredQuantity;

		public decimal WantedQuantity
		{
			get
			{
				return _wantedQuantity;
			}
			set
			{
				SetPropertyField(ref _wantedQuantity, value, "WantedQuantity");
			}
		}

		public decimal DisposedQuantity
		{
			get
			{
				return _disposedQuantity;
			}
			set
			{
				SetPropertyField(ref _disposedQuantity, value, "DisposedQuantity");
			}
		}

		public decimal SelectedQuantity
		{
			get
			{
				return _selectedQuantity;
			}
			set
			{
				SetPropertyField(ref _selectedQuantity, value, "SelectedQuantity");
				// Caps the selection at WantedQuantity only after SetPropertyField has stored the
				// raw value, and it writes the field directly. For example, with Wanted 5, setting
				// 8 leaves 5. There is no lower bound, so negative values pass through.
				// WantedQuantity must be set first: with the default Wanted of 0, setting 3 leaves
				// 0.
				if (_selectedQuantity > WantedQuantity)
				{
					_selectedQuantity = WantedQuantity;
				}
			}
		}

		public string Barcode
		{
			get
			{
				return _barcode;
			}
			set
			{
				SetPropertyField(ref _barcode, value, "Barcode");
			}
		}

		public bool InstanceEnabled
		{
			get
			{
				return _instanceEnabled;
			}
			set
			{
				SetPropertyField(ref _instanceEnabled, value, "InstanceEnabled");
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				SetPropertyField(ref _isReadOnly, value, "IsReadOnly");
			}
		}

		/// <summary>
		/// new hides the base Created only to attach the column mapping; reads and writes still go
		/// to base.Created.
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

		/// <summary>
		/// Soft-delete marker stored in the "Deleted" column named by DeletedFlag on the class.
		/// </summary>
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

		/// <summary>
		/// Fills an existing instance rather than creating one, so a null clonedHelper throws
		/// NullReferenceException on the first assignment. Article, Summary, Position and
		/// WarehouseStoragePlace are shared by reference, not copied. Fields such as
		/// ArticleHashcode, ArticleContainerChildrenHashcode, RetrievedQuantity, CreditedQuantity,
		/// DisposedQuantity, the target place, Barcode and the flags are left as they are on the
		/// target.
		/// </summary>
		public void Clone(ref ArticleDeliveryStatusHelper clonedHelper)
		{
			clonedHelper.Article = Article;
			// Runs after the Article setter has derived the hashcode, so the source's own
			// ArticleInstanceHashcode wins even if it differs from Article.Hashcode.
			clonedHelper.ArticleInstanceHashcode = ArticleInstanceHashcode;
			// SummaryHashcode is not copied separately, so it comes only from the Summary setter;
			// a null Summary gives a null SummaryHashcode.
			clonedHelper.Summary = Summary;
			clonedHelper.Position = Position;
			clonedHelper.PositionHashcode = PositionHashcode;
			clonedHelper.DeliveredQuantity = DeliveredQuantity;
			clonedHelper.BilledQuantity = BilledQuantity;
			// Wanted must come before Selected because the SelectedQuantity setter clamps against
			// the target's current WantedQuantity.
			clonedHelper.WantedQuantity = WantedQuantity;
			clonedHelper.SelectedQuantity = SelectedQuantity;
			clonedHelper.ProcessHashcode = ProcessHashcode;
			clonedHelper.RootProcessHashcode = RootProcessHashcode;
			clonedHelper.SourcePositionHashcode = SourcePositionHashcode;
			clonedHelper.Date = Date;
			// The place hashcode is set explicitly on the next line, which overrides the value
			// derived by this setter.
			clonedHelper.WarehouseStoragePlace = WarehouseStoragePlace;
			clonedHelper.WarehouseStoragePlaceHashcode = WarehouseStoragePlaceHashcode;
			clonedHelper.InstanceEnabled = InstanceEnabled;
			clonedHelper.Comment = Comment;
			clonedHelper.RootPositionHashcode = RootPositionHashcode;
		}

		/// <summary>
		/// Starts as an empty list and is not a tracked property. Clone does not copy it, so a
		/// cloned target keeps its own list.
		/// </summary>
		public System.Collections.Generic.List<WarehouseStoragePlaceArticle> WarehouseStoragePlaceArticles
		{
			get;
			set;
		} = new System.Collections.Generic.List<WarehouseStoragePlaceArticle>();

	}
}
