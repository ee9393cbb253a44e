/*
 * Flag set of problems found on a position, so several can hold at once. For example,
 * TooFewArticles | Overbooking = 1 + 32 = 33, and None (0) means no problem.
 */
using System;


namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	[Flags()]
	public enum PositionValidationError {
		
		None = 0,
		
		TooFewArticles = 1,
		
		TooManyArticles = 2,
		
		ArticlesReserved = 4,
		
		MinimumOrderQuantityNotComplied = 8,
		
		MaximumOrderQuantityNotComplied = 16,
		
		Overbooking = 32,
		
		Underbooking = 64,
		
		Overreservation = 128,
		
		Broken = 256,
		
		MinimumMargin = 512,
		
		MissingRequiredDocuments = 1024,
		
		MissingAccount = 2048,
		
		MissingCostCenter = 4096
		
	}
	
	
}
