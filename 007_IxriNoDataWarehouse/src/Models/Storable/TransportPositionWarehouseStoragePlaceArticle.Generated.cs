/*
 * Defines a storable link row for the transportpositionwarehousestorageplacearticles table. It
 * records a quantity taken from one warehouse storage place article for one transport position.
 * Both ends are held as hashcode strings, not object references, and every setter goes through
 * SetPropertyField. Unlike the neighbouring storables, it declares no Clone method.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	[IxriNo.Core.Storing.Attributes.StorableClass(TableName = "transportpositionwarehousestorageplacearticles")]
	public class TransportPositionWarehouseStoragePlaceArticle : IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase
	{ 
		/// <summary>
		/// Refers to the storage place article only by hashcode, so loading the article itself is
		/// up to the caller.
		/// </summary>
		private string _warehouseStoragePlaceArticleHashcode;
		/// <summary>
		/// Decimal, so fractional quantities are kept; a new instance starts at 0.
		/// </summary>
		private decimal _quantity;
		private string _transportPositionHashcode;


		#region Generated Properties
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string WarehouseStoragePlaceArticleHashcode
		{
			get
			{
				return _warehouseStoragePlaceArticleHashcode;
			}
			set
			{ 
				SetPropertyField<string>(ref _warehouseStoragePlaceArticleHashcode, value, "WarehouseStoragePlaceArticleHashcode");
			}
		}
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal Quantity
		{
			get
			{
				return _quantity;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _quantity, value, "Quantity");
			}
		}
		/// <summary>
		/// Hashcode of the owning transport position, kept as a plain string with no object
		/// reference next to it.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string TransportPositionHashcode
		{
			get
			{
				return _transportPositionHashcode;
			}
			set
			{ 
				SetPropertyField<string>(ref _transportPositionHashcode, value, "TransportPositionHashcode");
			}
		}
		#endregion


		#region Constructor
		/// <summary>
		/// Constructor of TransportPositionWarehouseStoragePlaceArticle
		/// </summary>
		public TransportPositionWarehouseStoragePlaceArticle() { }
    	#endregion
	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
