/*
 * Builds an RtfTable for a process from a configuration and a position list, laid out to a page
 * width and font, inside ownerDocument.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes {
	
	
	public interface ICarryOverTable {
		
		
		RtfTable GetCarryOverTable(Configuration configuration, Process process, List<Position> positions, int pageWidth, string font, double fontSize, RtfDocument ownerDocument);
		
	}
	
	
}
