using System.Collections.Generic;


namespace IxriNo.DataWarehouse.Models.Reporting {
	
	
	/// <summary>
	/// Supplies a base list of untyped objects for a report filter.
	/// </summary>
	public interface IReportFilterFiller {
		
		
		List<object> GetBaseList();
		
	}
	
	
}
