/*
 * Controller actions keep validation errors and execution errors in separate lists, with
 * ErrorLevel and ExecutionBehaviour as settable options. The generic forms add the input items.
 */
using System.Collections.Generic;


namespace IxriNo.DataWarehouse.Controller {
	public interface IControllerAction {
		
		
		List<ControllerActionError> ValidationErrors { get; }
		
		
		List<ControllerActionError> ExecutionErrors { get; }
		
		
		ErrorLevel ErrorLevel { get; set; }
		
		
		ExecutionBehaviour ExecutionBehaviour { get; set; }
		
		
		void Execute();
		
		
		void Validate();
		
		
	}
	
	
	public interface IControllerAction<T> : IControllerAction {
		
		
		IEnumerable<T> ItemsSource { get; set; }
		
		
	}
	
	
	/// <summary>
	/// T1 is the type of the input items; T2 is the type collected in ResultSet.
	/// </summary>
	public interface IControllerExtractAction<T1, T2> : IControllerAction<T1>, IControllerAction {
		
		
		ICollection<T2> ResultSet { get; }
		
		
		
	}
	
	
}
