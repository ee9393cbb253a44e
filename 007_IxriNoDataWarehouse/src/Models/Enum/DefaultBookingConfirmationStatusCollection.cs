/*
 * Sets up booking confirmation statuses. It gives the shared storable controller a delegate that
 * maps a stored number to its status through GetObject, then registers all seven statuses with the
 * inherited collection.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultBookingConfirmationStatusCollection : StaticTranslatableEnumCollection<BookingConfirmationStatus>
	{
		public static void Setup()
		{
			
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(BookingConfirmationStatus), delegate (object numericValue)
			{
				// The cast unboxes, so the stored value must be a boxed int.
				return GetObject((int)numericValue);
			});

			RegisterObject(BookingConfirmationStatus.Undefined);
			RegisterObject(BookingConfirmationStatus.Open);
			RegisterObject(BookingConfirmationStatus.Confirmed);
			RegisterObject(BookingConfirmationStatus.Declined);
			RegisterObject(BookingConfirmationStatus.Revoked);
			RegisterObject(BookingConfirmationStatus.Reserved);
            RegisterObject(BookingConfirmationStatus.CandidateOfChoice);

		}
	}
}
