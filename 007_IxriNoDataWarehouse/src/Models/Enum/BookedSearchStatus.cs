/*
 * Search filter over reservations, bookings or both; the default value 0 is OnlyReservations.
 */
namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum BookedSearchStatus {
		
		
		OnlyReservations = 0,
		
		
		OnlyBookings = 1,
		
		
		Both = 2,
		
		
	}
	
	
}
