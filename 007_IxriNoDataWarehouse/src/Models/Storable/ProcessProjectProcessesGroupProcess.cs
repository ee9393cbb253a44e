using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A process taken into a group of a project's processes, at position Order. Stored in
    /// "processprojectprocessesgroupsprocesses" with the group in
    /// processprojectprocessesgroupHashcode.
    /// </summary>
    [StorableClass(TableName = "processprojectprocessesgroupsprocesses")]
    public class ProcessProjectProcessesGroupProcess : StorableBase
    {
        private ProcessProjectProcessesGroup _processesGroup;
        [StorableProperty(ColumnOverrideName = "processprojectprocessesgroupHashcode")]
        public ProcessProjectProcessesGroup ProcessesGroup
        {
            get => _processesGroup;
            set => SetPropertyField(ref _processesGroup, value);
        }

        private Process _process;
        [StorableProperty]
        public Process Process
        {
            get => _process;
            set => SetPropertyField(ref _process, value);
        }

        private int _order;
        [StorableProperty]
        public int Order
        {
            get => _order;
            set => SetPropertyField(ref _order, value);
        }
    }
}
