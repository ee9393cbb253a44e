/*
 * An inventory position that records, for one article, what a stocktake expects against what was
 * actually counted. Each storable property setter goes through SetPropertyField, and IsDetected
 * and DetectedQuantity keep each other in step. Three constructors fill the position: the
 * parameterless one only sets Amount and turns on change tracking; the others copy data from an
 * ArticleSummary (mass or summary positions) or from an ArticleInstance (single items with serial
 * number, depreciation and storage place). The Column and RtfColumn getters build paired
 * "should"/"is" text from translations in DataCollection.CurrentInstance. GetProperty formats
 * values by key for export, and static helpers sum quantities over a list of positions.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using IxriNo.DataWarehouse.Controller;
	using IxriNo.DataWarehouse.Models.Storable.Generator;
	using IxriNo.Core.Synchronization.Attributes;
	using IxriNo.Core.Synchronization.Interfaces;
	using IxriNo.Core.Synchronization.Models;
	using IxriNo.Core.Storing.Attributes;
	using IxriNo.Core.Storing.Controller;

	/// <summary>
	/// Maps the class to the "inventoryarticles" table; the three flag names match the
	/// ColumnOverrideName values on Created, Changed and IsDeleted further down.
	/// </summary>
	[SynchronizableClass]
	[StorableClass(TableName = "inventoryarticles", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class InventoryArticle : StorableBase, ISyncable ,IxriNo.DataWarehouse.Models.Export.IExportable
	{
		#region fields
		
		/// <summary>
		/// Most backing fields below are written only through SetPropertyField in their setters;
		/// _lastModifiedBy is the exception and is assigned directly in LastModifiedBy.
		/// </summary>
		private Inventory _inventory;
		private ArticleSummary _articleSummary;
		private ArticleInstance _article;
		private string _name;
		private string _manufacturer;
		private string _info;
		private string _articleNumber;
		private string _serialNumber;
		private decimal _purchasePrice;
		private DateTime? _purchaseDate;
		private decimal _length;
		private decimal _width;
		private decimal _height;
		private decimal _weight;
		private string _account;
		private string _depreciation;
		private decimal _targetResidual;
		private decimal _residual;
		private bool _isDetected;
		private bool _isMassArticle;
		private decimal _detectedQuantity;
		private decimal _targetQuantity;
		private decimal _amount;
		private bool _isAvailable;
		private bool _isNew;
		private string _warehouse;
		private string _warehouseStoragePlace;
		/// <summary>
		/// Filled from the storage place's Hashcode in the ArticleInstance constructor, and left
		/// null when the article has no storage place.
		/// </summary>
		private string _warehouseStoragePlaceHashcode;
		/// <summary>
		/// Read by the storage place columns: when this is non-empty it is shown as the "should"
		/// value and WarehouseStoragePlace as the "is" value.
		/// </summary>
		private string _oldwarehouseStoragePlace;
		private string _oldWarehouseStoragePlaceHashcode;
		private bool _isTransferredToWarehouseStoragePlace;
		private string _barcode;
		/// <summary>
		/// Cache for LastModifiedBy, resolved lazily from LastModifiedByHashcode on first read.
		/// </summary>
		private Person _lastModifiedBy;
		
		#endregion // fields 

		
		#region properties
		
		/// <summary>
		/// Owning inventory; like every storable property here, the setter notifies through
		/// SetPropertyField instead of writing the field directly.
		/// </summary>
		[StorableProperty]
		public Inventory Inventory
		{
			get { return _inventory; }
			set { SetPropertyField<Inventory>(ref _inventory, value, "Inventory"); }
		}
		
		[StorableProperty]
		public ArticleSummary ArticleSummary
		{
			get { return _articleSummary; }
			set { SetPropertyField<ArticleSummary>(ref _articleSummary, value, "ArticleSummary"); }
		}


		[StorableProperty]
		public ArticleInstance Article
		{
			get { return _article; }
			set { SetPropertyField<ArticleInstance>(ref _article, value, "Article"); }
		}
		
		/// <summary>
		/// 名称
		/// </summary>
		[StorableProperty]
		public string Name
		{
			get { return _name; }
			set { SetPropertyField<string>(ref _name, value, "Name"); }
		}
		
		/// <summary>
		/// 生产商
		/// </summary>
		[StorableProperty]
		public string Manufacturer
		{
			get { return _manufacturer; }
			set { SetPropertyField<string>(ref _manufacturer, value, "Manufacturer"); }
		}
		
		/// <summary>
		/// 附加信息
		/// </summary>
		[StorableProperty]
		public string Info
		{
			get { return _info; }
			set { SetPropertyField<string>(ref _info, value, "Info"); }
		}
		
		/// <summary>
		/// 商品号
		/// </summary>
		[StorableProperty]
		public string ArticleNumber
		{
			get { return _articleNumber; }
			set { SetPropertyField<string>(ref _articleNumber, value, "ArticleNumber"); }
		}
		
		/// <summary>
		/// 物料序列号
		/// </summary>
		[StorableProperty]
		public string SerialNumber
		{
			get { return _serialNumber; }
			set { SetPropertyField<string>(ref _serialNumber, value, "SerialNumber"); }
		}
		
		/// <summary>
		/// 采购价格
		/// </summary>
		[StorableProperty]
		public decimal PurchasePrice
		{
			get { return _purchasePrice; }
			set { SetPropertyField<decimal>(ref _purchasePrice, value, "PurchasePrice"); }
		}
		
		/// <summary>
		/// 采购日期
		/// </summary>
		[StorableProperty]
		public DateTime? PurchaseDate
		{
			get { return _purchaseDate; }
			set { SetPropertyField<DateTime?>(ref _purchaseDate, value, "PurchaseDate"); }
		}
		
		/// <summary>
		/// Length
		/// </summary>
		[StorableProperty]
		public decimal Length
		{
			get { return _length; }
			set { SetPropertyField<decimal>(ref _length, value, "Length"); }
		}
		
		/// <summary>
		/// Width
		/// </summary>
		[StorableProperty]
		public decimal Width
		{
			get { return _width; }
			set { SetPropertyField<decimal>(ref _width, value, "Width"); }
		}

		/// <summary>
		/// Height
		/// </summary>
		[StorableProperty]
		public decimal Height
		{
			get { return _height; }
			set { SetPropertyField<decimal>(ref _height, value, "Height"); }
		}

		/// <summary>
		/// Weight
		/// </summary>
		[StorableProperty]
		public decimal Weight
		{
			get { return _weight; }
			set { SetPropertyField<decimal>(ref _weight, value, "Weight"); }
		}
		
		/// <summary>
		/// 帐号
		/// </summary>
		[StorableProperty]
		public string Account
		{
			get { return _account; }
			set { SetPropertyField<string>(ref _account, value, "Account"); }
		}
		
		/// <summary>
		/// DepreciationIdentification
		/// </summary>
		[StorableProperty]
		public string Depreciation
		{
			get { return _depreciation; }
			set { SetPropertyField<string>(ref _depreciation, value, "Depreciation"); }
		}
		
		/// <summary>
		/// TargetResidual
		/// </summary>
		[StorableProperty]
		public decimal TargetResidual
		{
			get { return _targetResidual; }
			set { SetPropertyField<decimal>(ref _targetResidual, value, "TargetResidual"); }
		}
		
		/// <summary>
		/// Residual
		/// </summary>
		[StorableProperty]
		public decimal Residual
		{
			get { return _residual; }
			set { SetPropertyField<decimal>(ref _residual, value, "Residual"); }
		}
		
		/// <summary>
		/// IsDetected
		/// </summary>
		[StorableProperty]
		public bool IsDetected
		{
			get
			{
				// For mass articles the stored flag is ignored. A position counts as detected when
				// the counted quantity equals the target, or when the InventoryGreenOnAny setting
				// is on, and in both cases at least one unit must be counted. Example: target 5
				// and counted 3 gives false unless the setting is on; counted 0 always gives
				// false.
				if (this.IsMassArticle)
				{
					return (this.TargetQuantity == this.DetectedQuantity || DataCollection.CurrentInstance.IxriNoSettings.InventoryGreenOnAny) && this.DetectedQuantity > 0;
				}
				else
				{
					return _isDetected;
				}
			}
			// The flag is stored even for mass articles, where the getter ignores it. For single
			// articles it is also mirrored into DetectedQuantity as 1 or 0.
			set
			{
				// The field is set before DetectedQuantity, so the IsDetected notification that
				// DetectedQuantity raises already sees the new flag.
				SetPropertyField<bool>(ref _isDetected, value, "IsDetected");
				if (!this.IsMassArticle)
				{
					if (_isDetected)
					{
						this.DetectedQuantity = 1;
					}
					else
					{
						this.DetectedQuantity = 0;
					}
				}
			}
		}
		
		[StorableProperty]
		public bool IsMassArticle
		{
			get { return _isMassArticle; }
			set { SetPropertyField<bool>(ref _isMassArticle, value, "IsMassArticle"); }
		}
		
		/// <summary>
		/// 已发现物料的数量
		/// </summary>
		[SynchronizableProperty(SynchronizingPolicy = SynchronizingPolicy.Relative)]
		[StorableProperty]
		public decimal DetectedQuantity
		{
			get { return _detectedQuantity; }
			// Also raises IsDetected, because the IsDetected getter derives from this value for
			// mass articles. The extra notification fires only when SetPropertyField reports an
			// actual change.
			set { if (SetPropertyField<decimal>(ref _detectedQuantity, value, "DetectedQuantity")) OnPropertyChanged("IsDetected"); }
		}
		
		/// <summary>
		/// 物料数量
		/// </summary>
		[StorableProperty]
		public decimal TargetQuantity
		{
			// Expected count. Both article constructors set it to 1, and the summary constructor
			// then replaces it with the summed storage place stock for mass articles.
			get { return _targetQuantity; }
			set { SetPropertyField<decimal>(ref _targetQuantity, value, "TargetQuantity"); }
		}
		
		/// <summary>
		/// Every constructor sets this to 1. AmountColumn shows it as the "should" value, with
		/// DetectedQuantity as the "is" value.
		/// </summary>
		[StorableProperty]
		public decimal Amount
		{
			get { return _amount; }
			set { SetPropertyField<decimal>(ref _amount, value, "Amount"); }
		}
		
		/// <summary>
		/// IsAvailable
		/// </summary>
		[StorableProperty]
		public bool IsAvailable
		{
			get { return _isAvailable; }
			set { SetPropertyField<bool>(ref _isAvailable, value, "IsAvailable"); }
		}
		
		/// <summary>
		/// IsNew
		/// </summary>
		[StorableProperty]
		public bool IsNew
		{
			get { return _isNew; }
			set { SetPropertyField<bool>(ref _isNew, value, "IsNew"); }
		}

		/// <summary>
		/// 物料所在仓库
		/// </summary>
		[StorableProperty]
		public string Warehouse
		{
			get { return _warehouse; }
			set { SetPropertyField<string>(ref _warehouse, value, "Warehouse"); }
		}

		/// <summary>
		/// 物料所在仓库存放处
		/// </summary>
		[StorableProperty]
		public string WarehouseStoragePlace
		{
			get { return _warehouseStoragePlace; }
			set { SetPropertyField<string>(ref _warehouseStoragePlace, value, "WarehouseStoragePlace"); }
		}

		/// <summary>
		/// 物料所在仓库存放处的hashcode
		/// </summary>
		[StorableProperty]
		public string WarehouseStoragePlaceHashcode
		{
			get { return _warehouseStoragePlaceHashcode; }
			set { SetPropertyField<string>(ref _warehouseStoragePlaceHashcode, value, "WarehouseStoragePlaceHashcode"); }
		}
				
		/// <summary>
		/// 物料所在仓库存放处是旧的值
		/// </summary>
		[StorableProperty]
		public string OldWarehouseStoragePlace
		{
			get { return _oldwarehouseStoragePlace; }
			set { SetPropertyField<string>(ref _oldwarehouseStoragePlace, value, "OldWarehouseStoragePlace"); }
		}

		/// <summary>
		/// 物料所在仓库存放处的hashcode是旧的值
		/// </summary>
		[StorableProperty]
		public string OldWarehouseStoragePlaceHashcode
		{
			get { return _oldWarehouseStoragePlaceHashcode; }
			set { SetPropertyField<string>(ref _oldWarehouseStoragePlaceHashcode, value, "OldWarehouseStoragePlaceHashcode"); }
		}

		/// <summary>
		/// 物料是否转移到指定仓库
		/// </summary>
		[StorableProperty]
		public bool IsTransferredToWarehouseStoragePlace
		{
			get { return _isTransferredToWarehouseStoragePlace; }
			set { SetPropertyField<bool>(ref _isTransferredToWarehouseStoragePlace, value, "IsTransferredToWarehouseStoragePlace"); }
		}

		/// <summary>
		/// 条码
		/// </summary>
		[StorableProperty]
		public string Barcode
		{
			get { return _barcode; }
			set { SetPropertyField<string>(ref _barcode, value, "Barcode"); }
		}
		
		/// <summary>
		/// Gets or sets the created.
		/// </summary>
		/// <value>The created.</value>
		[StorableProperty(ColumnOverrideName = "DateCreated")]
		public new DateTime Created
		{
			// Redeclared with new only to attach the DateCreated column override; the value itself
			// lives in the base class. Changed and IsDeleted below follow the same pattern.
			get { return base.Created; }
			set { base.Created = value; }
		}
		
		/// <summary>
		/// Gets or sets the changed.
		/// </summary>
		/// <value>The changed.</value>
		[StorableProperty(ColumnOverrideName = "DateChanged")]
		public new DateTime Changed
		{
			get { return base.Changed; }
			set { base.Changed = value; }
		}
		
		/// <summary>
		/// Gets or sets the IsDeleted.
		/// </summary>
		/// <value>The IsDeleted.</value>
		[StorableProperty(ColumnOverrideName = "Deleted")]
		public new bool IsDeleted
		{
			get { return base.IsDeleted; }
			set { base.IsDeleted = value; }
		}
		
		#endregion // properties 
		
		public bool IsSelectable { get; set; }
		/// <summary>
		/// Comes from the linked ArticleInstance. When no article is linked, or its list is null, a
		/// fresh empty list is returned, and anything added to that list is lost.
		/// </summary>
		public List<ScanCode> ScanCodes { get { return this._article?.ScanCodes ?? new List<ScanCode>(); } }
		public decimal Volume
		{
			// Product of the three dimensions, e.g. 2 × 3 × 0.5 = 3. It is zero whenever any
			// dimension is unset.
			get { return Length * Width * Height; }
		}

		public decimal TotalPurchasePrice
		{
			// Uses the counted quantity, not the target, so uncounted units add nothing. Example:
			// 4 counted at 12.50 gives 50.00.
			get { return DetectedQuantity * PurchasePrice; }
		}

		public string NameColumn
		{
			get
			{
				// Name goes on the first line. When a manufacturer is set, a second line follows,
				// prefixed with the RTF \line control word. AppendLine adds a newline after each
				// part.
				var nameColumn = new System.Text.StringBuilder();
				nameColumn.AppendLine(string.Format("{0}", this.Name));
				if(!string.IsNullOrEmpty(this.Manufacturer)) nameColumn.AppendLine(string.Format(" \\line {0}", this.Manufacturer));
				return nameColumn.ToString();
			}
		}

		public string NameRtfColumn
		{
			get
			{
				// Same content as NameColumn but without newlines, so only the \line control word
				// separates name and manufacturer.
				var nameRtfColumn = new System.Text.StringBuilder();
				nameRtfColumn.Append(string.Format("{0}", this.Name));
				if (!string.IsNullOrEmpty(this.Manufacturer)) nameRtfColumn.Append(string.Format(" \\line {0}", this.Manufacturer));
				return nameRtfColumn.ToString();
			}
		}

		public string IdentifierColumn
		{
			get
			{
				// Each label comes from the translation collection. The serial number line is left
				// out for mass articles, and the barcode line always comes last.
				var identifierColumn = new System.Text.StringBuilder();
				identifierColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnArticleNumber"), ArticleNumber));
				if (!IsMassArticle) identifierColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnSerialNumber"), SerialNumber));
				identifierColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnBarcode"), Barcode));
				return identifierColumn.ToString();
			}
		}

		public string IdentifierRtfColumn
		{
			get
			{
				// RTF form of IdentifierColumn: every part except the barcode ends with " \line "
				// instead of a newline.
				var identifierRtfColumn = new System.Text.StringBuilder();
				identifierRtfColumn.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnArticleNumber"), ArticleNumber));
				if (!IsMassArticle) identifierRtfColumn.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnSerialNumber"), SerialNumber));
				identifierRtfColumn.Append(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleIdentifierColumnBarcode"), Barcode));
				return identifierRtfColumn.ToString();
			}
		}

		public string AmountColumn
		{
			get
			{
				var amountColumn = new System.Text.StringBuilder();
				// The "should" line shows Amount and the "is" line shows DetectedQuantity, each
				// preceded by its translated label.
				amountColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.Amount));
				amountColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs"), this.DetectedQuantity));
				return amountColumn.ToString();
			}
		}

		public string AmountRtfColumn
		{
			get
			{
				var amountRtfColumn = new System.Text.StringBuilder();
				amountRtfColumn.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.Amount));
				amountRtfColumn.Append(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs"), this.DetectedQuantity));
				return amountRtfColumn.ToString();
			}
		}

		public string WarehouseColumn
		{
			get
			{
				// Only the "should" side carries the warehouse name; the "is" label is written
				// without a value.
				var warehouseColumn = new System.Text.StringBuilder();
				warehouseColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.Warehouse));
				warehouseColumn.AppendLine(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
				return warehouseColumn.ToString();
			}
		}

		public string WarehouseRtfColumn
		{
			get
			{
				var warehouseRtfColumn = new System.Text.StringBuilder();
				warehouseRtfColumn.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.Warehouse));
				warehouseRtfColumn.Append(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
				return warehouseRtfColumn.ToString();
			}
		}

		public string WarehouseStoragePlaceColumn
		{
			get
			{
				var warehouseStoragePlace = new System.Text.StringBuilder();
				// Chooses the pair of values to show. With OldWarehouseStoragePlace "A-1" and
				// WarehouseStoragePlace "B-2", the result is should A-1, is B-2. With no old value
				// and a current "A-1", the result is should A-1 and an empty "is".
				var warehouseStoragePlaceOld = this.WarehouseStoragePlace;
				var warehouseStoragePlaceNew = "";
				if (!string.IsNullOrEmpty(this.OldWarehouseStoragePlace))
				{
					warehouseStoragePlaceOld = this.OldWarehouseStoragePlace;
					warehouseStoragePlaceNew = this.WarehouseStoragePlace;
				}
				warehouseStoragePlace.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), warehouseStoragePlaceOld));
				warehouseStoragePlace.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs"), warehouseStoragePlaceNew));
				return warehouseStoragePlace.ToString();
			}
		}

		public string WarehouseStoragePlaceRtfColumn
		{
			get
			{
				// Same old/new selection as WarehouseStoragePlaceColumn, with the two parts joined
				// by the RTF \line control word.
				var warehouseStoragePlace = new System.Text.StringBuilder();
				var warehouseStoragePlaceOld = this.WarehouseStoragePlace;
				var warehouseStoragePlaceNew = "";
				if (!string.IsNullOrEmpty(this.OldWarehouseStoragePlace))
				{
					warehouseStoragePlaceOld = this.OldWarehouseStoragePlace;
					warehouseStoragePlaceNew = this.WarehouseStoragePlace;
				}
				warehouseStoragePlace.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), warehouseStoragePlaceOld));
				warehouseStoragePlace.Append(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs"), warehouseStoragePlaceNew));
				return warehouseStoragePlace.ToString();
			}
		}

		public string IsAvailableColumn
		{
			get
			{
				// The "should" side shows IsAvailable as one of the two symbols from
				// GetBoolToUnicode; the "is" label stays empty.
				var isAvailableColumn = new System.Text.StringBuilder();
				isAvailableColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.GetBoolToUnicode(IsAvailable)));
				isAvailableColumn.AppendLine(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
				return isAvailableColumn.ToString();
			}
		}

		public string IsAvailableRtfColumn
		{
			get
			{
				var isAvailableRtfColumn = new System.Text.StringBuilder();
				isAvailableRtfColumn.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.GetBoolToUnicode(IsAvailable)));
				isAvailableRtfColumn.Append(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
				return isAvailableRtfColumn.ToString();
			}
		}

		public string IsNewColumn
		{
			get
			{
				// Same layout as IsAvailableColumn, applied to IsNew.
				var isNewColumn = new System.Text.StringBuilder();
				isNewColumn.AppendLine(string.Format("{0}: {1}", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.GetBoolToUnicode(IsNew)));
				isNewColumn.AppendLine(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
				return isNewColumn.ToString();
			}
		}

		public string IsNewRtfColumn
		{
			get
			{
				var isNewRtfColumn = new System.Text.StringBuilder();
				isNewRtfColumn.Append(string.Format("{0}: {1} \\line ", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnShould"), this.GetBoolToUnicode(IsNew)));
				isNewRtfColumn.Append(string.Format("{0}:", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InventoryArticleColumnIs")));
				return isNewRtfColumn.ToString();
			}
		}

		public string ScanCodesColumn
		{
			get
			{
				// Codes are sorted by Code and joined with ", " using each ScanCode's own text
				// form. The result is null, not an empty string, when there are no codes.
				return (this.ScanCodes != null && this.ScanCodes.Count > 0) ? string.Join(", ", this.ScanCodes.OrderBy(sc => sc.Code).ToList()) : null;
			}
		}
		
		public string CurrentConfirmationColumn
		{
			get
			{
				// Empty string while the article is available. When it is not available, the
				// result is the linked article's CurrentConfirmation, or null if no article is
				// linked.
				string current = string.Empty;
				if (!IsAvailable)
				{
					current = this.Article?.CurrentConfirmation;
				}
				return current;
			}
		}

		/// <summary>
		/// Sums TargetQuantity over the list and returns 0 for an empty list. A null list throws
		/// when Count is read.
		/// </summary>
		public static decimal GetInventoryArticleAmount(List<InventoryArticle> inventoryArticles)
		{
			var articleAmount = 0.0m;
			for (var counter = 0; counter < inventoryArticles.Count; counter++)
			{
				articleAmount += inventoryArticles[counter].TargetQuantity;
			}
			return articleAmount;
		}

		/// <summary>
		/// Sums DetectedQuantity in the same way as GetInventoryArticleAmount.
		/// </summary>
		public static decimal GetDetectedInventoryArticleAmount(List<InventoryArticle> inventoryArticles)
		{
			var detectedArticleAmount = 0.0m;
			for (var counter = 0; counter < inventoryArticles.Count; counter++)
			{
				detectedArticleAmount += inventoryArticles[counter].DetectedQuantity;
			}
			return detectedArticleAmount;
		}

		/// <summary>
		/// Adds target minus counted for each position. The total can drop below the real
		/// shortfall: a position with target 2 and 3 counted contributes −1, which offsets missing
		/// units elsewhere.
		/// </summary>
		public static decimal GetUnDetectedInventoryArticleAmount(List<InventoryArticle> inventoryArticles)
		{
			var unDetectedArticleAmount = 0.0m;
			for (var counter = 0; counter < inventoryArticles.Count; counter++)
			{
				unDetectedArticleAmount += (inventoryArticles[counter].TargetQuantity - inventoryArticles[counter].DetectedQuantity);
			}
			return unDetectedArticleAmount;
		}

		/// <summary>
		/// Same difference sum as GetUnDetectedInventoryArticleAmount, but it only includes
		/// positions that either have no linked article or whose article has no
		/// CurrentConfirmation.
		/// </summary>
		public static decimal GetUnDetectedInventoryArticleWithoutDeliveredAmount(List<InventoryArticle> inventoryArticles)
		{
			var unDetectedArticleAmount = 0.0m;
			for (var counter = 0; counter < inventoryArticles.Count; counter++)
			{
				if (inventoryArticles[counter].Article == null || inventoryArticles[counter].Article.CurrentConfirmation == null)
				{
					unDetectedArticleAmount += (inventoryArticles[counter].TargetQuantity - inventoryArticles[counter].DetectedQuantity);
				}
			}
			return unDetectedArticleAmount;
		}
		
		/// <summary>
		/// Amount is assigned before TrackPropertyChanged is switched on. The other two
		/// constructors do not set TrackPropertyChanged.
		/// </summary>
		public InventoryArticle() : base()
		{
			this.Amount = 1;
			this.TrackPropertyChanged = true;
		}

        /// <summary>
        /// Copies descriptive data from the summary; a null summary throws at the first member
        /// access. Account stays null when the summary has no NationalExpenseAccount. The position
        /// is a mass article for every management type other than Instance.
        /// </summary>
        public InventoryArticle(ArticleSummary articleSummary) : base()
        {
            this.Amount = 1;
            this.ArticleSummary = articleSummary;
            this.Name = articleSummary.Name;
            this.Manufacturer = articleSummary.Manufacturer;
            this.Info = articleSummary.Info;
            this.Barcode = articleSummary.Barcode;
            if (articleSummary.NationalExpenseAccount != null) this.Account = articleSummary.NationalExpenseAccount.ToString();
            this.PurchasePrice = articleSummary.AveragePurchasingPriceNormalized;
            this.Length = articleSummary.Length;
            this.Width = articleSummary.Width;
            this.Height = articleSummary.Height;
            this.Weight = articleSummary.Weight;
            this.TargetQuantity = 1;
            this.IsMassArticle = articleSummary.ManagementType != Models.Enum.ArticleManagementType.Instance;
            // IsNew is true only for selling-type articles that are not second-hand; every other
            // article type gives false.
            this.IsNew = articleSummary.ArticleType == Models.Enum.ArticleType.Selling ? !articleSummary.IsSecondHand : false;

            // massenpositionen werden als erstes mit dem bestand des lagerplatzes aus dem damit verknüpften artikel ausgeliefert
            if (this.IsMassArticle)
            {
                // Example: storage places holding 10 and 5 units give a target of 15. A summary
                // with no storage places gives 0.
                this.TargetQuantity = this.ArticleSummary.WarehouseStoragePlaces.Sum(wspa => wspa.Amount);
            }
        }

        /// <summary>
        /// Builds a single-unit position from one article instance, taking serial number, purchase
        /// date, depreciation, residual values, availability and storage place from the instance.
        /// Descriptive fields come from its Summary.
        /// </summary>
        public InventoryArticle(ArticleInstance article) : base()
		{
			this.Amount = 1;
			this.ArticleSummary = article.Summary;
			this.Article = article;
			this.Name = article.Summary.Name;
			this.Manufacturer = article.Summary.Manufacturer;
			this.Info = article.Summary.Info;
			this.ArticleNumber = article.ArticleNumber;
			this.SerialNumber = article.SerialNumber;
			this.Barcode = article.Summary.Barcode;
			if(article.Summary.NationalExpenseAccount != null) this.Account = article.Summary.NationalExpenseAccount.ToString();
			this.PurchaseDate = article.PurchasingDate;
			this.PurchasePrice = article.PurchasingPriceNormalized;
			if(article.Depreciation != null) this.Depreciation = article.Depreciation.ToString();
			this.TargetResidual = article.TargetResidualValue;
			this.Residual = article.CalculatedResidualValue;
			this.Length = article.Summary.Length;
			this.Width = article.Summary.Width;
			this.Height = article.Summary.Height;
			this.Weight = article.Summary.Weight;
			this.TargetQuantity = 1;
			this.IsMassArticle = false;
			this.IsAvailable = article.IsAvailable;
			this.IsNew = article.Summary.ArticleType == Models.Enum.ArticleType.Selling ? !article.IsSecondHand : false;
			// The warehouse text needs both a storage place and its warehouse; otherwise it
			// becomes an empty string. The storage place text falls back to an empty string and
			// the hashcode to null.
			this.Warehouse = (article.WarehouseStoragePlace != null && article.WarehouseStoragePlace.Warehouse != null) ? article.WarehouseStoragePlace.Warehouse.ToString() : string.Empty;
			this.WarehouseStoragePlace = article.WarehouseStoragePlace != null ? article.WarehouseStoragePlace.ToString() : string.Empty;
			this.WarehouseStoragePlaceHashcode = article.WarehouseStoragePlace?.Hashcode;
		}
				
		#region IxriNo.DataWarehouse.Models.Export.IExportable

		/// <summary>
		/// Uses DataCollection.CurrentInstance.GetTranslation directly, not the
		/// TranslationCollection that the column getters use.
		/// </summary>
		public string ExportName
		{
			get
			{
				return DataCollection.CurrentInstance.GetTranslation("InventoryArticle");
			}
		}

		/// <summary>
		/// The listed price and dimension keys return "N2" strings (two decimals with group
		/// separators in the current culture). Length is not among them, so it goes through the
		/// generic path. Any other non-empty key is resolved by GetPropertyByPath, and exceptions
		/// are logged and rethrown.
		/// </summary>
		public object GetProperty(string key)
		{
			object dataObject = null;
			try
			{
				if (key == "PurchasePrice")
				{
					dataObject = this.PurchasePrice.ToString("N2");
				}
				else if (key == "TotalPurchasePrice")
				{
					dataObject = this.TotalPurchasePrice.ToString("N2");
				}
				else if (key == "Residual")
				{
					dataObject = this.Residual.ToString("N2");
				}
                else if (key == "TargetResidual")
                {
                    dataObject = this.TargetResidual.ToString("N2");
                }
                else if (key == "Height")
				{
					dataObject = this.Height.ToString("N2");
				}
				else if (key == "Width")
				{
					dataObject = this.Width.ToString("N2");
				}
				else if (key == "Volume")
				{
					dataObject = this.Volume.ToString("N2");
				}
				else if (key == "Weight")
				{
					dataObject = this.Weight.ToString("N2");
				}
				else if (!string.IsNullOrEmpty(key))
				{
					dataObject = this.GetPropertyByPath(key);
					bool b = false;
					// The test parses the value's text, so a string property holding "True" or
					// "false" is also turned into a symbol, not only real bool values.
					if (dataObject != null && bool.TryParse(dataObject.ToString(), out b))
					{
						dataObject = GetBoolToUnicode(b);
					}

					if (dataObject != null && dataObject is DateTime)
					{
						// DateTime values are formatted with the configured date format; the bool
						// test above has already run, and DateTime text does not parse as a bool.
						dataObject = ((DateTime)dataObject).ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
					}
				}
			}
			catch(Exception exception)
			{
				exception.Log(this);
				throw;
			}
			// A null or empty key, or a null result, becomes an empty string, so this method never
			// returns null.
			if(dataObject == null) dataObject = string.Empty;
			return dataObject;
		}

		public Person LastModifiedBy
		{
			get
			{
				// Looks the person up in PersonUser by hashcode once and caches it. A later change
				// to LastModifiedByHashcode made elsewhere does not refresh the cached person.
				if (_lastModifiedBy == null && !string.IsNullOrEmpty(LastModifiedByHashcode))
				{
					_lastModifiedBy = DataCollection.CurrentInstance.PersonUser[LastModifiedByHashcode];
				}
				return _lastModifiedBy;
			}
			set
			{
				// The setter stores the person and its hashcode together; assigning null clears
				// the hashcode as well.
				_lastModifiedBy = value;
				LastModifiedByHashcode = _lastModifiedBy?.Hashcode;
			}
		}

		public string GetUniqueListStringProperty(string key, List<IxriNo.DataWarehouse.Models.Export.IExportable> exportables)
		{
			return string.Empty;
		}

		/// <summary>
		/// Returns one of two fixed Unicode characters, the first for false and the second for
		/// true. GetProperty and the IsAvailable and IsNew columns use it.
		/// </summary>
		private string GetBoolToUnicode(bool b)
		{
			if (!b)
			{
				return "\u2717";
			}

			return "\u2713";
		}
		#endregion
	}
}
