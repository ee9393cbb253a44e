/*
 * Filters a list by text; the result comes back from FinalFilteredList as a non-generic IList.
 */
using System.Collections;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter {
	public interface IFilter {
		
		
		void Reset();
		void FilterByText(string filterText);
		IList FinalFilteredList();

	}
}
