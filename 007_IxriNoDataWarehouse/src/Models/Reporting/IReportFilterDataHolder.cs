/*
 * Exchanges state with a ReportFilterData object that is passed to both methods; neither returns a
 * value.
 */
using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Models.Reporting {
	public interface IReportFilterDataHolder {
		
		
		void SetData(ReportFilterData data);
		
		
		void GetData(ReportFilterData data);
		
		
	}
	
	
}
