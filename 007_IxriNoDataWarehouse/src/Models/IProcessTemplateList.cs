/*
 * A storable object holding a list of process templates that can be replaced as a whole.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Models {
	
	
	public interface IProcessTemplateList : IStorable {
		
		
		List<ProcessTemplate> ProcessTemplates { get; set; }
		
		
	}
	
	
}
