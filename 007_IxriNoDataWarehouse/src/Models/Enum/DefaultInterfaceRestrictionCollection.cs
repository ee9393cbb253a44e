#region Using Directives

using System;

using IxriNo.DataWarehouse.Models.Enum;


#endregion

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
	/// Represents default values of the InterfaceRestriction class.
	/// </summary>
    public class DefaultInterfaceRestrictionCollection : StaticTranslatableEnumCollection<InterfaceRestriction>
	{
		/// <summary>
		/// Sets up default values of the InterfaceRestriction class.
		/// </summary>
		public static void Setup()
		{
			// The int cast and the lookup work as in the other collections. Only the three levels
			// below can be resolved from storage.
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof (InterfaceRestriction),
			                                                                           numericValue =>
			                                                                           GetObject((int) numericValue));
			// These are the only restriction levels. Any stored number outside their values has no
			// registered object to resolve to.
			RegisterObject(InterfaceRestriction.Visible);
			RegisterObject(InterfaceRestriction.Readonly);
			RegisterObject(InterfaceRestriction.Hidden);
		}
	}
}
