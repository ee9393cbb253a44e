/*
 * Names a reminder category stored in remindercategories, with a stored flag named for locking
 * details until a new entry. Name is virtual, so subclasses can override it.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "remindercategories")]
    public class ReminderCategory : TransferStorableBase
    {
        private string _name;

        [StorableProperty]
        public virtual string Name
        {
            get => _name; set => SetPropertyField(ref _name, value);
        }

        private bool _lockDetailsUntilNewEntry;

        [StorableProperty]
        public bool LockDetailsUntilNewEntry
        {
            get => _lockDetailsUntilNewEntry;
            set => SetPropertyField(ref _lockDetailsUntilNewEntry, value);
        }
    }
}
