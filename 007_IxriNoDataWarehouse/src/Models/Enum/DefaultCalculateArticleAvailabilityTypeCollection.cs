/*
 * Registers availability calculation types. A delegate that resolves stored numbers through
 * GetObject goes to the shared storable controller, then five types are added, with
 * OfferAndConfirmation as its own value beside Offer and Confirmation.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultCalculateArticleAvailabilityTypeCollection : StaticTranslatableEnumCollection<CalculateArticleAvailabilityType>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(CalculateArticleAvailabilityType), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(CalculateArticleAvailabilityType.Undefined);
			RegisterObject(CalculateArticleAvailabilityType.None);
			RegisterObject(CalculateArticleAvailabilityType.Offer);
			RegisterObject(CalculateArticleAvailabilityType.Confirmation);
			RegisterObject(CalculateArticleAvailabilityType.OfferAndConfirmation);

		}
	}
}
