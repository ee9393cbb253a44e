using IxriNo.DataWarehouse.Models.Enum;


namespace IxriNo.DataWarehouse.Models.Storable {
	public enum BillingBasketPositionType {
		
		
		/// <summary>
		/// Normal is zero, so an unset position type is Normal.
		/// </summary>
		Normal = 0,
		
		
		FlatRate = 1,
		
		
		Text = 2,
		
		
		/// <summary>
		/// Names the billing screen uses: a line taken from an order position, and a flat rate
		/// container holding child lines.
		/// </summary>
		Order = Normal,
		
		
		BillingPosition = Normal,
		
		
		Container = FlatRate,
		
		
		/// <summary>
		/// The line that holds lines of process positions as children and hands its billing end
		/// and day factor down to them: a flat rate group.
		/// </summary>
		FlatRateGroup = FlatRate,
		
		
		ProcessPosition = FlatRate,
		
		
		/// <summary>
		/// A subtotal line; like a text line it carries only a name.
		/// </summary>
		Subtotal = 3,
		
		
	}
	
	
}
