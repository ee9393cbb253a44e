/*
 * Gives an object an IPositionExportSettings instance that can be replaced.
 */
namespace IxriNo.DataWarehouse.Models.Export {
	
	
	public interface IPositionExportSettingsHolder {
		
		
		IPositionExportSettings PositionExportSettings { get; set; }
		
		
	}
	
	
}
