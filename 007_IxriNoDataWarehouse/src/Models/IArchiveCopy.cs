/*
 * Holds SourceHashcode, a string hashcode that links this copy to its source object.
 */
namespace IxriNo.DataWarehouse.Models {
	public interface IArchiveCopy {

		string SourceHashcode { get; set; }
	}
}
