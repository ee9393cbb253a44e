/*
 * How a packlist groups its lines: ungrouped, or by article group, subgroup, trade, or subgroup
 * and trade.
 */
namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum PacklistType {
		
		
		Regular = 0,
		
		
		GroupedByArticleGroup = 1,
		
		
		GroupedBySubGroup = 2,
		
		
		GroupedBySubGroupAndTrade = 3,
		
		
		GroupedByTrade = 4,
		
		
	}
	
	
}
