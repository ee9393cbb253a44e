/*
 * Lets callers switch property change tracking on or off and read a property's previous value by
 * its name.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface ITrackPropertyChanged {
		
		
		bool TrackPropertyChanged { get; set; }
		
		
		object GetOldValue(string propertyName);
		
		
	}
	
	
}
