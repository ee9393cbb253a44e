/*
 * Link record in "processmails" that pairs one Process with one Mail. Both setters go through
 * SetPropertyField from StorableBase.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [IxriNo.Core.Storing.Attributes.StorableClass(
        TableName = "processmails")]
    public class ProcessMail : StorableBase
    {
        private Process _process;
        private Mail _mail;

        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public Process Process { get => _process; set => SetPropertyField(ref _process, value); }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public Mail Mail { get => _mail; set => SetPropertyField(ref _mail, value); }
    }
}
