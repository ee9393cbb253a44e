/*
 * A runnable task; Validate returns a string, and FailureBehavior can only be read.
 */
namespace IxriNo.DataWarehouse.Models.STM {
    public interface ITask {


        string Hashcode { get; set; }

        FailureBehavior FailureBehavior { get; }

        void Run();

        string Validate();
    }
}
