/*
 * Registers the two calculation bases, General and Dynamic, and a delegate that lets the shared
 * storable controller rebuild a base from its stored int.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultCalculationBaseCollection : StaticTranslatableEnumCollection<CalculationBase>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(CalculationBase), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(CalculationBase.General);
			RegisterObject(CalculationBase.Dynamic);
		}
	}
}
