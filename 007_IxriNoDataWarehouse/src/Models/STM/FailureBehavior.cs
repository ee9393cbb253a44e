/*
 * Default combines SendEmail and SetStateFailed into 3; Ignore is 0, with no flag set.
 */
using System;

namespace IxriNo.DataWarehouse.Models.STM {
	
	[Flags()]
	public enum FailureBehavior {
		
		Default = SendEmail | SetStateFailed,
		Ignore = 0,
		SendEmail= 1,
		SetStateFailed = 2,
		RestartWhileRunning = 4
		
	}
	
}
