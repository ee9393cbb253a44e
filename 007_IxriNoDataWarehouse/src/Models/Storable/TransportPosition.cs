/*
 * Holds one transport position: stored fields go through SetPropertyField, while volume and weight
 * are derived from the charged amount and the linked ArticleSummary. The process, shipment and
 * package links and the status flags carry no StorableProperty attribute. The source position is
 * looked up by its stored hashcode in the current DataCollection. For export, GetProperty resolves
 * keys as property paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;


namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "transportpositions")]
	public class TransportPosition : StorableBase, IExportable
	{
		private string _sourcePositionHashcode;
		private string _transportPackageHashcode;
		private decimal _chargedAmount;
		private decimal _overrideWeight;
		private ArticleSummary _articleSummary;

        /// <summary>
        /// These status flags and reasons have no StorableProperty attribute, unlike the hashcode
        /// and amount properties below.
        /// </summary>
        public bool StatusOK { get; set; }
        public string StatusReason { get; set; }
        public bool TransportStatusOK { get; set; }
        public string TransportStatusReason { get; set; }

        [StorableProperty]
		public string SourcePositionHashcode
		{
			get => _sourcePositionHashcode;
			set => SetPropertyField(ref _sourcePositionHashcode, value);
		}

		[StorableProperty]
		public string TransportPackageHashcode
		{
			get => _transportPackageHashcode;
			set => SetPropertyField(ref _transportPackageHashcode, value);
		}

		[StorableProperty]
		public decimal ChargedAmount
		{
			get => _chargedAmount;
			set => SetPropertyField(ref _chargedAmount, value);
		}

		[StorableProperty]
		public decimal OverrideWeight
		{
			get => _overrideWeight;
			set => SetPropertyField(ref _overrideWeight, value);
		}

		/// <summary>
		/// Charged amount times the larger of the case volume and the unit volume, for example 3 ×
		/// max(0.5, 0.2) = 1.5. It is zero when no ArticleSummary is set.
		/// </summary>
		public decimal Volume
		{
			get
			{
				if (ArticleSummary != null)
				{
					return ChargedAmount * Math.Max(ArticleSummary.CaseVolume, ArticleSummary.Volume);
				}

				return Decimal.Zero;
			}
		}

		/// <summary>
		/// A positive OverrideWeight wins outright. Otherwise the charged amount times the unit
		/// weight is used, for example 4 × 2.5 = 10, but only when the amount is positive and a
		/// summary exists. In every other case the result is zero.
		/// </summary>
		public decimal Weight
		{
			get
			{
				if (OverrideWeight > Decimal.Zero)
					return OverrideWeight;
				if (ChargedAmount > Decimal.Zero && ArticleSummary != null)
					return ChargedAmount * ArticleSummary.Weight;
				return Decimal.Zero;
			}
		}

		[StorableProperty]
		public ArticleSummary ArticleSummary
		{
			get => _articleSummary;
			set => SetPropertyField(ref _articleSummary, value);
		}

        /// <summary>
        /// Lists the numbers from Serials first, then the serial numbers of Articles, joined with
        /// ", ".
        /// </summary>
        public string SerialsColumn
        {
            get
            {
                List<string> serialNumbers = Serials.Select(s => s.SerialNumber).ToList();
                serialNumbers.AddRange(Articles.Select(a => a.SerialNumber));
                return string.Join(", ", serialNumbers);
            }
            set
            {
               
            }
        }

        public TransportProcess TransportProcess { get; set; }
		public TransportShipment TransportShipment { get; set; }
		public TransportPackage TransportPackage { get; set; }
		/// <summary>
		/// Null when there is no current DataCollection instance; otherwise an indexer lookup by
		/// the stored source hashcode.
		/// </summary>
		public Position SourcePosition => DataCollection.CurrentInstance?.Positions[_sourcePositionHashcode];
		public string ExportName => "TransportPosition";

		public object GetProperty(string key)
		{
			return this.GetPropertyByPath(key);
		}

		/// <summary>
		/// Throws NotSupportedException on every call.
		/// </summary>
		public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
		{
			throw new NotSupportedException();
		}


		[StorableProperty(TableName = "transportpositionarticles")]
		public List<ArticleInstance> Articles { get; set; } = new();

		[StorableProperty(TableName = "transportpositionserials")]
		public List<Serial> Serials { get; set; } = new();

		/// <summary>
		/// Unlike Articles and Serials, the storage place entries are stored as storable objects in
		/// their own table.
		/// </summary>
		[StorableProperty(TableName = "transportpositionwarehousestorageplaces", CollectionType = StorableProperty.CollectionDataType.StorableObject)]
		public List<TransportPositionWarehouseStoragePlaceArticle> StoragePlaces { get; set; } = new();
	}
}
