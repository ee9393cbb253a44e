/*
 * Links a parent and a child Person in the personcontactrelations table. Next to each object
 * reference it keeps a copy of that person's Hashcode in a separate stored string property.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
	[StorableClass(TableName="personcontactrelations", DeletedFlag="Deleted", CreatedDateFlag="DateCreated", ChangedDateFlag="DateChanged")]
	[JsonSchemaFlatten]
    public class PersonContactRelation: TransferStorableBase
    {
	    private Person _parent;

	    /// <summary>
	    /// These have public setters of their own, so they can hold values that were never taken
	    /// from Parent or Child.
	    /// </summary>
	    [StorableProperty]
	    public string ParentHashcode { get; set; }

	    [StorableProperty]
	    public string ChildHashcode { get; set; }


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

				// The hashcode is copied only for a non-null person, so assigning null leaves the
				// earlier ParentHashcode in place. The copy is taken at assignment time, so a
				// later change to the person's Hashcode is not picked up.
				if(value != null)
				{
					ParentHashcode = value.Hashcode;
				}

				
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

				// Same rule as Parent: assigning null leaves ChildHashcode unchanged.
				if(value != null)
				{
					ChildHashcode = value.Hashcode;
				}
				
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
	}
}
