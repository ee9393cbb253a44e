/*
 * Link row in processwarehouseuser that ties a process hashcode to a PersonUser. The user is
 * tagged for storage as an object, and both setters go through SetPropertyField.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processwarehouseuser")]
    public class ProcessWarehouseUser : StorableBase
    {
        private string _processHashcode;

        private PersonUser _user;
        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }

        [StorableProperty]
        public PersonUser User
        {
            get => _user;
            set => SetPropertyField(ref _user, value);
        }
    }
}
