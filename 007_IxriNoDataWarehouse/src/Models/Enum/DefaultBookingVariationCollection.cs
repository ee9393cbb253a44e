/*
 * Same pattern for booking variations: a number-to-variation lookup is registered with the shared
 * storable controller, then the six variations, Undefined, Normal and A to D, are added.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultBookingVariationCollection : StaticTranslatableEnumCollection<BookingVariation>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(BookingVariation), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(BookingVariation.Undefined);
			RegisterObject(BookingVariation.Normal);
			RegisterObject(BookingVariation.A);
			RegisterObject(BookingVariation.B);
			RegisterObject(BookingVariation.C);
			RegisterObject(BookingVariation.D);
		}
	}
}
