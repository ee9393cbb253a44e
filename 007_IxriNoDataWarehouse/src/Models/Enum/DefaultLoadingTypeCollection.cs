#region Using Directives

using System;

using IxriNo.DataWarehouse.Models.Enum;


#endregion

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
	/// Represents default values of the LoadingType class.
	/// </summary>
    public class DefaultLoadingTypeCollection : StaticTranslatableEnumCollection<LoadingType>
	{
		/// <summary>
		/// Sets up default values of the LoadingType class.
		/// </summary>
		public static void Setup()
		{
			// Stored loading directions are cast to int and resolved against the three entries
			// below.
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof (LoadingType),
			                                                                           numericValue =>
			                                                                           GetObject((int) numericValue));
			// Undefined is registered next to the two real directions, so a value that was never
			// set still resolves.
			RegisterObject(LoadingType.Undefined);
			RegisterObject(LoadingType.Loading);
			RegisterObject(LoadingType.Unloading);
		}
	}
}
