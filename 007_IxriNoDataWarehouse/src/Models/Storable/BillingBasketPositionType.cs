using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export.Object;


namespace IxriNo.DataWarehouse.Models.Storable {
	public enum BillingBasketPositionType {
		
		
		/// <summary>
		/// Normal is zero, so an unset position type is Normal.
		/// </summary>
		Normal = 0,
		
		
		FlatRate = 1,
		
		
		Text = 2,
		
		
	}
	
	
}
