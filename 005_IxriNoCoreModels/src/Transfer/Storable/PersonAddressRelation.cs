/*
 * Links two Person objects as Parent and Child and stores them in the personaddressrelations
 * table. It uses the same DateCreated, DateChanged and Deleted column mapping that Person uses,
 * and its ToString shows the child.
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
	[StorableClass(TableName="personaddressrelations", CreatedDateFlag="DateCreated", ChangedDateFlag="DateChanged", DeletedFlag="Deleted")]
    public class PersonAddressRelation: TransferStorableBase
    {
		private Person _parent;

		[StorableProperty]
		public Person Parent
		{
			get
			{
				return _parent;
			}

			set
			{
				SetPropertyField(ref _parent, value);
			}
		}

		private Person _child;

	    [StorableProperty]
	    public Person Child
	    {
		    get
			{
				return _child;
			}

		    set
			{
				SetPropertyField(ref _child, value);
			}
	    }

	    [StorableProperty(ColumnOverrideName = "DateCreated")]
	    public new DateTime Created
	    {
		    get
			{
				return base.Created;
			}
		    set
			{
				base.Created = value;
			}
	    }

	    [StorableProperty(ColumnOverrideName = "DateChanged")]
	    public new DateTime Changed
	    {
		    get
			{
				return base.Changed;
			}
		    set
			{
				base.Changed = value;
			}
	    }

	    [StorableProperty(ColumnOverrideName = "Deleted")]
	    public new Boolean IsDeleted
	    {
		    get
			{
				return base.IsDeleted;
			}
		    set
			{
				base.IsDeleted = value;
			}
	    }


	    /// <summary>
	    /// Returns an empty string when no Child is set, so the relation can be shown before it is
	    /// filled in. Otherwise it returns whatever Child.ToString gives.
	    /// </summary>
	    public override string ToString()
	    {
		    if(Child == null)
		    {
			    return String.Empty;
			}

		    return Child.ToString();
	    }
	}
}
