namespace IxriNo.DataWarehouse.Models.Reporting {
	
	
	/// <summary>
	/// Rewrites a filter string into a new one; Reset brings the modifier back to its starting
	/// state.
	/// </summary>
	public interface IReportFilterModifier {
		
		
		string ModifyFilter(string input);
		
		
		void Reset();
		
		
	}
	
	
}
