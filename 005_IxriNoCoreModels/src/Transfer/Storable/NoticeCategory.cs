/*
 * Stores a named row of the noticecategories table; Name is virtual, so a subclass can override
 * it.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "noticecategories")]
    public class NoticeCategory : TransferStorableBase
    {
		private string _name;
		
		[StorableProperty]
		public virtual string Name
        {
			get => _name;

			set => SetPropertyField(ref _name, value);
		}
	}
}
