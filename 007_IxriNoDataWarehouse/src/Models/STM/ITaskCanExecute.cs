/*
 * A task that also reports through CanExecute whether it can run.
 */
namespace IxriNo.DataWarehouse.Models.STM {
	public interface ITaskCanExecute: ITask {
		bool CanExecute();
	}
}
