#region Using Directives

using System;

using IxriNo.DataWarehouse.Models.Enum;


#endregion

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
	/// Represents default values of the OrderScale class.
	/// </summary>
    public class DefaultOrderScaleCollection : StaticTranslatableEnumCollection<OrderScale>
	{
		/// <summary>
		/// Sets up default values of the OrderScale class.
		/// </summary>
		public static void Setup()
		{
			// Order scales are resolved from their stored int value, so each scale below must keep
			// its numeric value.
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof (OrderScale),
			                                                                           numericValue =>
			                                                                           GetObject((int) numericValue));
			// Only these five scales are registered, in ascending order. Any other stored number
			// has no registered object to resolve to.
			RegisterObject(OrderScale.One);
			RegisterObject(OrderScale.Two);
			RegisterObject(OrderScale.Five);
			RegisterObject(OrderScale.Ten);
			RegisterObject(OrderScale.Hundred);
		}
	}
}
