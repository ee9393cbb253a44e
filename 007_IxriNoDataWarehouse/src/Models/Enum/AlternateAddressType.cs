namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum AlternateAddressType {
		
		
		/// <summary>
		/// Not an alternate address; shown without a type tag.
		/// </summary>
		NONE = -1,
		
		
		/// <summary>
		/// DeliveryAddress is zero, so it is the default for an unset value.
		/// </summary>
		DeliveryAddress = 0,
		
		
		ReturnDeliveryAddress = 1,
		
		
		LoadingAddress = 2,
		
		
		UnloadingAddress = 3,
		
		
	}
	
	
}
