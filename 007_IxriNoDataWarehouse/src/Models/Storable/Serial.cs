/*
 * Represents one serial-numbered unit of an article, persisted to the "articleserials" table with
 * soft deletion through the Deleted column. Storable properties route their writes through
 * SetPropertyField, and three of them map to differently named columns. The export members let
 * generic exporters read values by property path. A static helper joins serial numbers for
 * display. GetPriceInfo asks a stored procedure for a price through the client of the current
 * DataCollection.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "articleserials", DeletedFlag = "Deleted")]
	public class Serial : StorableBase, IExportable
	{
		/// <summary>
		/// Unlike WarehouseStoragePlaceHashcode, this property has no StorableProperty attribute.
		/// </summary>
		public WarehouseStoragePlace WarehouseStoragePlace { get; set; }
		#region Columns

		#endregion

		#region Properties

		private ArticleSummary _summary;

		private string _serialNumber;

		private string _comment;

		private Process _process;

		private string _warehouseStoragePlaceHashcode;

		private bool _isReserved;

		private bool _isBilled;

		private bool _isArchived;

		private bool _isBroken;

		private bool _isDelivered;

		private int _offeredQuantity;

		private int _reservedQuantity;
		/// <summary>
		/// Comment text flattened onto one line for column display.
		/// </summary>
		public String CommentColumn
		{
			get
			{
				return GetClearedString(Comment);
			}			
		}
		/// <summary>
		/// Only CRLF pairs are replaced, so a lone "\n" or "\r" stays. For example, "a\r\nb"
		/// becomes "a b". Null and empty input is returned unchanged.
		/// </summary>
		private String GetClearedString(String input)
		{
			if (!String.IsNullOrEmpty(input))
			{
				return input.Replace("\r\n", " ");
			}
			return input;
		}
		/// <summary>
		/// The referenced summary is stored in the ArticleHashcode column.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ArticleHashcode")]
		public ArticleSummary Summary
        {
            get
            {
				return _summary;
            }
            set
			{
                SetPropertyField(ref _summary, value, nameof(Summary));
			}
        }

        [StorableProperty]
        public string SerialNumber
        {
            get
            {
				return _serialNumber;
            }
            set
			{
				SetPropertyField(ref _serialNumber, value, nameof(SerialNumber));
			}
        }

        [StorableProperty]
        public string Comment
        {
            get
            {
				return _comment;
            }
            set
			{
				SetPropertyField(ref _comment, value, nameof(Comment));
			}
        }

        [StorableProperty]
        public Process Process
        {
            get
            {
				return _process;
            }
            set
			{
				SetPropertyField(ref _process, value, nameof(Process));
			}
        }

        [StorableProperty]
        public string WarehouseStoragePlaceHashcode
        {
            get
            {
				return _warehouseStoragePlaceHashcode;
            }
            set
			{
				SetPropertyField(ref _warehouseStoragePlaceHashcode, value, nameof(WarehouseStoragePlaceHashcode));
			}
        }

        [StorableProperty]
        public bool IsReserved
        {
            get
            {
				return _isReserved;
            }
            set
			{
				SetPropertyField(ref _isReserved, value, nameof(IsReserved));
			}
        }

        /// <summary>
        /// Stored in the IsSold column.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "IsSold")]
        public bool IsBilled
        {
            get
            {
				return _isBilled;
            }
            set
			{
				SetPropertyField(ref _isBilled, value, nameof(IsBilled));
			}
        }

        [StorableProperty]
        public bool IsArchived
        {
            get
            {
				return _isArchived;
            }
            set
			{
				SetPropertyField(ref _isArchived, value, nameof(IsArchived));
			}
        }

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

        [StorableProperty]
        public bool IsDelivered
        {
            get
            {
				return _isDelivered;
            }
            set
			{
				SetPropertyField(ref _isDelivered, value, nameof(IsDelivered));
			}
        }
        
        [StorableProperty]
        public int OfferedQuantity
        {
            get
            {
				return _offeredQuantity;
            }
            set
			{
				SetPropertyField(ref _offeredQuantity, value, nameof(OfferedQuantity));
			}
        }

        [StorableProperty]
        public int ReservedQuantity
        {
            get
            {
				return _reservedQuantity;
            }
            set
			{
				SetPropertyField(ref _reservedQuantity, value, nameof(ReservedQuantity));
			}
        }


        /// <summary>
        /// Maps the base deletion flag to the Deleted column named as DeletedFlag on the class
        /// attribute.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

		public string ExportName
		{
			get
			{
				return "Serial";
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Resolves the key as a property path on this serial. A null result becomes an empty
		/// string so exports show a blank cell. On an exception the error is logged and swallowed,
		/// and null is returned.
		/// </summary>
		public object GetProperty(string key)
		{
			object propertyValue = null;

			try
			{
				propertyValue = IxriNo.Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
				if (propertyValue == null)
				{
					propertyValue = string.Empty;
				}
			}
			catch (Exception ex)
			{
				ex.Log(this);
			}

			return propertyValue;
		}

		public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
		{
			return string.Empty;
		}

		#endregion

		#region Overrides

		public override string ToString()
		{
			return SerialNumber;
		}

		#endregion
		/// <summary>
		/// Drops nulls, removes duplicates under the type's default equality, and sorts by
		/// SerialNumber before joining. For example, serials "B", "A" and null produce "A, B". A
		/// null list makes Distinct throw ArgumentNullException.
		/// </summary>
		public static string GetSerialsString(List<Serial> serials)
		{
			StringBuilder str = new StringBuilder();
			List<Serial> serialSummaries = serials.Distinct().Where(s => s != null).OrderBy(s => s.SerialNumber).ToList();
			for (int i = 0; i < serialSummaries.Count; i++)
			{
				str.Append(serialSummaries[i].SerialNumber);
				// A separator is added only when another item follows, so the result has no
				// trailing ", ".
				if ((serialSummaries.Count) > i + 1)
				{
					str.Append(", ");
				}
			}
			return str.ToString();
		}

		/// <summary>
		/// Passes this serial's Hashcode and the variation's NumericValue to the stored procedure.
		/// The callback assigns the captured local. With several rows, the last row's Price is
		/// kept. With no rows, the value stays zero.
		/// </summary>
		public decimal GetPriceInfo(ProcessVariation processVariation)
		{
			decimal returnValue = new decimal();
			try
			{
				DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand(@"PUBLIC_SERIAL_PRICE_INFO", (IDbCommand command) =>
				{
					command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@hashcode", this.Hashcode));
					command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@processVariation", processVariation.NumericValue));
					using (var reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							returnValue = reader.ToDecimal("Price");
						}
					}
				});
			}
			catch(Exception ex)
			{
				ex.Log(this);
				// Rethrows after logging, so callers see the failure, unlike GetProperty, which
				// swallows it.
				throw;
			}
			return returnValue;
		}
	}
}
