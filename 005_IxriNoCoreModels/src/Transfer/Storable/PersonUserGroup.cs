/*
 * A named group with two string rights masks, stored in the personusergroups table with no deleted
 * or date flags given, and sortable by name.
 */
using System;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
	[StorableClass(TableName="personusergroups")]
    public class PersonUserGroup: TransferStorableBase, IComparable
    {
		private string _name;

		[StorableProperty]
		public string Name
		{
			get
			{
				return _name;
			}

			set
			{
				SetPropertyField(ref _name, value);
			}
		}

		private string _rightsBitMask;

		[StorableProperty]
		public string RightsBitMask
		{
			get
			{
				return _rightsBitMask;
			}

			set
			{
				SetPropertyField(ref _rightsBitMask, value);
			}
		}


		private string _additionalRightsBitMask;

		[StorableProperty]
		public string AdditionalRightsBitMask
		{
			get
			{
				return _additionalRightsBitMask;
			}

			set
			{
				SetPropertyField(ref _additionalRightsBitMask, value);
			}
		}


	    /// <summary>
	    /// Returns Name as is, so it is null for an unnamed group.
	    /// </summary>
	    public override string ToString()
	    {
		    return Name;
	    }

        /// <summary>
        /// Compares names with String.Compare, which is culture-sensitive and orders a null Name
        /// before any other. Passing an object that is not a PersonUserGroup throws
        /// InvalidCastException, and passing null throws when toCompare.Name is read.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
	        PersonUserGroup toCompare = (PersonUserGroup) obj;
	        return String.Compare(Name, toCompare.Name);
        }
    }
}
