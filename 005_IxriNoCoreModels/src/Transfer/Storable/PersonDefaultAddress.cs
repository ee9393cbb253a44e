/*
 * Records which address or contact relation a Person uses by default for a given ProcessType and
 * ProcessVariation, stored in the persondefaultaddresses table. GetForProcess picks one entry from
 * a list by trying an exact type-and-variation match first. It then falls back to entries that fix
 * only one of the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
	[StorableClass(TableName="persondefaultaddresses", CreatedDateFlag="DateCreated", ChangedDateFlag="DateChanged", DeletedFlag="Deleted")]
    public class PersonDefaultAddress: TransferStorableBase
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

		
		private ProcessType _processType;
        
		[StorableProperty(ColumnOverrideName="ProcessType")]
		public ProcessType ProcessType
		{
			get
			{
				return _processType;
			}
			set
			{
				SetPropertyField(ref _processType, value);
			}
		}


		private ProcessVariation _processVariation;

        [StorableProperty(ColumnOverrideName="ProcessVariation")]
		public ProcessVariation ProcessVariation
		{
			get
			{
				return _processVariation;
			}
			set
			{
				SetPropertyField(ref _processVariation, value);
			}
		}


		private PersonAddressRelation _address;

		[StorableProperty]
		public PersonAddressRelation Address
		{
			get
			{
				return _address;
			}
			set
			{
				SetPropertyField(ref _address, value);
			}
		}


		/// <summary>
		/// Stored separately from Address and not updated when Address is set, unlike the Parent
		/// and ParentHashcode pair in PersonContactRelation.
		/// </summary>
		private string _addressHashcode;

		[StorableProperty]
		public string AddressHashcode
		{
			get
			{
				return _addressHashcode;
			}
			set
			{
				SetPropertyField(ref _addressHashcode, value);
			}
		}


		private PersonContactRelation _contact;

		[StorableProperty]
		public PersonContactRelation Contact
		{
			get
			{
				return _contact;
			}
			set
			{
				SetPropertyField(ref _contact, value);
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
		/// Returns null when nothing matches, including for an empty list. When several entries
		/// qualify at one step, the first in list order wins.
		/// </summary>
		public static PersonDefaultAddress GetForProcess(List<PersonDefaultAddress> list, ProcessType processType, ProcessVariation processVariation)
		{
			PersonDefaultAddress result = null;

			// Step one needs both arguments and looks for an entry with exactly that type and
			// variation.
			if(processVariation != null && processType != null)
			{
				result = (from pda in list
					     where pda.ProcessType == processType && pda.ProcessVariation == processVariation
					     select pda).FirstOrDefault();
			}


			// Step two runs only if step one found nothing and the type is not Undefined; it
			// accepts an entry for the same type whose variation is null. Example: with entries
			// (T, null) and (T, V2), a call for (T, V1) misses in step one and returns (T, null).
			if(result == null && processType != null && processType != ProcessType.Undefined)
			{
				result = (from pda in list
					     where pda.ProcessType == processType && pda.ProcessVariation == null
					     select pda).FirstOrDefault();
			}

			// Step three mirrors step two with the roles swapped: same variation, no type. An
			// entry whose type and variation both differ from the arguments is never returned.
			if(result == null && processVariation != null && processVariation != ProcessVariation.Undefined)
			{
				result = (from pda in list
					     where pda.ProcessVariation == processVariation && pda.ProcessType == null
					     select pda).FirstOrDefault();
			}

			return result;
		}


	

    }
}
