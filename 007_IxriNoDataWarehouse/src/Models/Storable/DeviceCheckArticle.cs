/*
 * Represents one article entry of a device check protocol: it links to the protocol, to an article
 * instance and to check templates, and it owns the measured property values. DaysUntilOverDue is
 * derived from DueDate and the templates' IntervalDays. CalcShowParameter reads IsUrgent and
 * DaysUntilOverDue to set the highlight fields, and the two brush getters then convert those
 * fields. So IsUrgent, DueDate and the templates must be set before CalcShowParameter runs, and it
 * must run before the colours are read. LoadDeviceCheckTemplatePropertyValues fills the value
 * lists of many articles in one load, and the store and update hooks point each value back at its
 * article before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generic;

using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Config;
using System.Windows.Media;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(
		TableName = "devicecheckprotocolarticles",
		DeletedFlag = "Deleted"
	)]
	public class DeviceCheckArticle : DataWarehouse.Models.Storable.Generator.StorableBase, IExportable, IStoringEventListener
	{
		private DeviceCheckProtocol _deviceCheckProtocol;

		[StorableProperty]
		public DeviceCheckProtocol DeviceCheckProtocol
		{
			get
			{
				return _deviceCheckProtocol;
			}
			set
			{
				SetPropertyField(ref _deviceCheckProtocol, value, nameof(DeviceCheckProtocol));
			}
		}

		/// <summary>
		/// Starts as an empty list; the attribute stores the links as rows in the named cross
		/// table, which has its own IsDeleted flag.
		/// </summary>
		private List<ArticleSummaryDeviceCheckTemplate> _articleSummaryDeviceCheckTemplates = new List<ArticleSummaryDeviceCheckTemplate>();
		[StorableProperty(CollectionType = StorableProperty.CollectionDataType.CrossTable,
						  TableName = "articlesummarydevicechecktemplatesarticles",
						  DeletedFlag = "IsDeleted")]
		public List<ArticleSummaryDeviceCheckTemplate> ArticleSummaryDeviceCheckTemplates
		{
			get
			{
				return _articleSummaryDeviceCheckTemplates;
			}
			set
			{
				SetPropertyField(ref _articleSummaryDeviceCheckTemplates, value, nameof(ArticleSummaryDeviceCheckTemplates));
			}
		}

		private ArticleInstance _articleInstance;
		/// <summary>
		/// The reference is persisted in the ArticleHashcode column.
		/// </summary>
		[StorableProperty(
			ColumnOverrideName = "ArticleHashcode"
		)]
		public ArticleInstance ArticleInstance
		{
			get
			{
				return _articleInstance;
			}
			set
			{
				SetPropertyField(ref _articleInstance, value, nameof(ArticleInstance));
			}
		}

		#region [Is Broken]

		private bool _isBroken;
		[StorableProperty]
		public bool IsBroken
		{
			get
			{
				return _isBroken;
			}
			set
			{
				SetPropertyField(ref _isBroken, value, nameof(IsBroken));
			}
		}

		private string _isBrokenDescription;
		[StorableProperty]
		public string IsBrokenDescription
		{
			get
			{
				return _isBrokenDescription;
			}
			set
			{
				SetPropertyField(ref _isBrokenDescription, value, nameof(IsBrokenDescription));
			}
		}

		private bool _isDone;
		[StorableProperty]
		public bool IsDone
		{
			get
			{
				return _isDone;
			}
			set
			{
				SetPropertyField(ref _isDone, value, nameof(IsDone));
			}
		}

		/// <summary>
		/// Re-exposes the base IsDeleted so the attribute can map it onto the Deleted column named
		/// as the class's DeletedFlag.
		/// </summary>
		[StorableProperty(
			ColumnOverrideName = "Deleted"
		)]
		public bool IsDeleted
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

		private List<DeviceCheckTemplatePropertyValue> _deviceCheckTemplatePropertyValues;
		/// <summary>
		/// Hashed children live in their own table and point to this article through the
		/// DeviceCheckProtocolArticleHashcode column; the flags request that children be deleted
		/// with the article and when they are removed from the list.
		/// </summary>
		[StorableProperty(CollectionType = StorableProperty.CollectionDataType.Hashed,
						  ColumnOverrideName = "DeviceCheckProtocolArticleHashcode",
						  ChildColumnOverrideName = "DeviceCheckProtocolArticleHashcode",
						  DeleteChildren = true,
						  DeleteRemovedChildren = true)]
		public List<DeviceCheckTemplatePropertyValue> DeviceCheckTemplatePropertyValues
		{
			get
			{
				return _deviceCheckTemplatePropertyValues;
			}
			set
			{
				SetPropertyField(ref _deviceCheckTemplatePropertyValues, value, nameof(DeviceCheckTemplatePropertyValues));
			}
		}

		/// <summary>
		/// Once IsDone is set, the article is read-only, and so is each value, through
		/// DeviceCheckTemplatePropertyValue.IsEditable.
		/// </summary>
		public bool IsEditable
		{
			get { return !IsDone; }
		}

		#region [Due Date]

		/// <summary>
		/// Not storable; these dates must be filled in by whoever loads the article.
		/// </summary>
		public DateTime? LastCheckedDate { get; set; }
		public DateTime? DueDate { get; set; }
		/// <summary>
		/// The result is null when there is no template, or when no template has a positive
		/// IntervalDays. It is 0 when an interval exists but DueDate is unset. Otherwise it is the
		/// whole-day difference between the two dates, ignoring the time of day, and it is negative
		/// once the date is overdue. For example, due on the 10th and checked on the 7th gives 3.
		/// </summary>
		public int? DaysUntilOverDue
		{
			get
			{
				if (this.ArticleSummaryDeviceCheckTemplates != null && this.ArticleSummaryDeviceCheckTemplates.Count > 0)
				{					
					if (this.ArticleSummaryDeviceCheckTemplates.Any(dc => dc.IntervalDays > 0))
					{
						if (this.DueDate.HasValue)
							return (this.DueDate.Value.Date - DateTime.Now.Date).Days;

						return 0;
					}
				}
				return null;
			}
		}

		#endregion

		public bool IsUrgent { get; set; }

		/// <summary>
		/// Template names are sorted, so links to B and A give "A, B"; a link without a template
		/// sorts first and joins as an empty entry.
		/// </summary>
		public string DeviceCheckTemplatesColumn
		{
			get
			{
				return this.ArticleSummaryDeviceCheckTemplates != null && this.ArticleSummaryDeviceCheckTemplates.Count > 0
					? string.Join(", ", this.ArticleSummaryDeviceCheckTemplates.Select(t => t.DeviceCheckTemplate?.Name)
						.OrderBy(t => t))
					: string.Empty;
			}
		}

		#region [Show Parameter]

		/// <summary>
		/// Only CalcShowParameter changes this flag.
		/// </summary>
		public bool HighlightingBackGroundIsShown { get; private set; }

		string _highlightingBackGroundColorHex;
		string _highlightingColorHex;


		/// <summary>
		/// Builds a new brush from the stored hex string on every read; the result is null until
		/// CalcShowParameter has run.
		/// </summary>
		public SolidColorBrush HighlightingColor
		{
			get
			{

				SolidColorBrush s = null;
				if (!string.IsNullOrEmpty(_highlightingColorHex))
				{
					s = (SolidColorBrush)new BrushConverter().ConvertFrom(_highlightingColorHex);
				}

				return s;
			}
		}

		/// <summary>
		/// The background hex keeps its last value when a later CalcShowParameter call sets no
		/// background, so callers should check HighlightingBackGroundIsShown first.
		/// </summary>
		public SolidColorBrush HighlightingBackColor
		{
			get
			{
				SolidColorBrush s = null;
				if (!string.IsNullOrEmpty(_highlightingBackGroundColorHex))
				{
					s = (SolidColorBrush)new BrushConverter().ConvertFrom(_highlightingBackGroundColorHex);
				}

				return s;
			}
		}

		/// <summary>
		/// When IsUrgent is set, the text and background are both orange. Otherwise, a
		/// DaysUntilOverDue below 3 gives a red background; a larger value or null gives no
		/// background. For example, 2 or -4 gives red, 5 gives none, and null gives none.
		/// </summary>
		public void CalcShowParameter()
		{
			_highlightingColorHex = "#eee";
			this.HighlightingBackGroundIsShown = false;

			if (IsUrgent)
			{
				_highlightingColorHex = "#d47e38";
				this.HighlightingBackGroundIsShown = true;
				_highlightingBackGroundColorHex = "#d47e38";
			}
			else
			{
				if (this.DaysUntilOverDue.HasValue)
				{
					// This also catches the 0 that DaysUntilOverDue returns when a template has an
					// interval but no DueDate is set.
					if (this.DaysUntilOverDue.Value < 3)
					{
						_highlightingColorHex = "#eee";
						this.HighlightingBackGroundIsShown = true;
						_highlightingBackGroundColorHex = "#d24242";
					}
					else
					{
						_highlightingColorHex = "#eee";
					}
				}
			}
		}

		#endregion



		#region [CTOR]

		public DeviceCheckArticle()
		{
			// Starts with an empty list, so loading and the storing hooks can add to it or iterate
			// it without a null check.
			this.DeviceCheckTemplatePropertyValues = new List<DeviceCheckTemplatePropertyValue>();
		}

		#endregion

		#region [IExportable]

		public string ExportName
		{
			get
			{
				string name = string.Empty;

				// Without a loaded configuration, the export name stays empty.
				if (Config.Configuration.Instance != null)
				{
					name = Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceCheckArticle");
				}

				return name;
			}
		}

		/// <summary>
		/// Maps export column keys to values; unknown keys and a missing ArticleInstance both yield
		/// an empty string. The asterisk variants wrap the number, so A100 becomes *A100*.
		/// </summary>
		public object GetProperty(string key)
		{
			var value = (object)string.Empty;

			if (key == "Shortname")
			{
				value = this.ArticleInstance != null ? this.ArticleInstance.Summary.Shortname : string.Empty;
			}
			else if (key == "ArticleNumber")
			{
				value = this.ArticleInstance != null ? this.ArticleInstance.ArticleNumber : string.Empty;
			}
			else if (key == "SerialNumber")
			{
				value = this.ArticleInstance != null ? this.ArticleInstance.SerialNumber : string.Empty;
			}
			else if (key == "ArticleNumberAsterisk")
			{
				value = this.ArticleInstance != null ? string.Format("*{0}*", this.ArticleInstance.ArticleNumber) : string.Empty;
			}
			else if (key == "SerialAsterisk")
			{
				value = this.ArticleInstance != null ? string.Format("*{0}*", this.ArticleInstance.SerialNumber) : string.Empty;
			}
			else if (key == "ArticleSummaryDeviceCheckTemplate.DeviceCheckTemplate.Name")
			{
				value = this.DeviceCheckTemplatesColumn;
			}

			// A null property value, such as a missing serial number, is exported as an empty
			// string.
			return value ?? string.Empty;
		}

		public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
		{
			return string.Empty;
		}

		#endregion

		#region [Static Methods]

		/// <summary>
		/// Works in three passes. First it clears every list, so repeated calls do not duplicate
		/// values. Then it loads the values for all the articles in one call and attaches each
		/// value to the article whose Hashcode equals the value's
		/// DeviceCheckProtocolArticleHashcode. Finally it records each list as the old value, so
		/// change tracking treats the freshly loaded state as unchanged.
		/// </summary>
		public static void LoadDeviceCheckTemplatePropertyValues(DataCollection dataCollection, List<DeviceCheckArticle> dcas)
		{
			foreach (var dca in dcas)
			{
				dca.DeviceCheckTemplatePropertyValues.Clear();
			}

			var dctpvs = dataCollection.LoadDeviceCheckTemplatePropertyValuesForDeviceCheckArticles(dcas);
			foreach (var dctpv in dctpvs)
			{
				dctpv.DeviceCheckArticle = dcas.FirstOrDefault(dca => dca.Hashcode == dctpv.DeviceCheckProtocolArticleHashcode);
				dctpv.DeviceCheckArticle.DeviceCheckTemplatePropertyValues.Add(dctpv);
			}

			foreach (var dca in dcas)
			{
				// ToList stores a separate copy, so later edits to the live list differ from the
				// recorded snapshot.
				dca.SetOldValue(nameof(dca.DeviceCheckTemplatePropertyValues), dca.DeviceCheckTemplatePropertyValues.ToList());
			}
		}

		#endregion

		#region [IStoringEventListener]

		/// <summary>
		/// Before insert and update, each value is pointed back at this article; that setter also
		/// copies this article's Hashcode into the value's foreign key column.
		/// </summary>
		public void OnBeforeObjectStored(Core.Storing.StorableEventArgs args)
		{
			this.UpdateDependentObjectReferences();
		}

		public void OnObjectStored(Core.Storing.StorableEventArgs args)
		{
		}

		public void OnBeforeObjectUpdated(Core.Storing.StorableEventArgs args)
		{
			this.UpdateDependentObjectReferences();
		}

		public void OnObjectUpdated(Core.Storing.StorableEventArgs args)
		{
		}

		public void OnObjectDeleted(Core.Storing.StorableEventArgs args)
		{
		}

		public void OnObjectLoaded(Core.Storing.StorableEventArgs args)
		{
		}

		private void UpdateDependentObjectReferences()
		{
			this.DeviceCheckTemplatePropertyValues.ForEach(dctpv =>
			{
				dctpv.DeviceCheckArticle = this;
			});
		}

		#endregion
	}
}
