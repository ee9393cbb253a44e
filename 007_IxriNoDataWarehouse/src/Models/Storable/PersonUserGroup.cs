using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "personusergroups")]
	public class PersonUserGroup : StorableBase, IComparable, ICloneable<PersonUserGroup>
	{
		private string _name;
		/// <summary>
		/// Rights are stored as strings, not numeric masks.
		/// </summary>
		private string _rightsBitMask;
		private string _additionalRightsBitMask;

		[StorableProperty]
		public string Name 
		{ 
			get => _name; 
			set => SetPropertyField(ref _name, value); 
		}

		[StorableProperty]
		public string RightsBitMask
		{
			get => _rightsBitMask;
			set => SetPropertyField(ref _rightsBitMask, value);
		}

		[StorableProperty]
		public string AdditionalRightsBitMask
		{
			get => _additionalRightsBitMask;
			set => SetPropertyField(ref _additionalRightsBitMask, value);
		}

		/// <summary>
		/// The price lists the group's users may use, linked in personusergrouppricelists.
		/// </summary>
		[StorableProperty(CollectionType = StorableProperty.CollectionDataType.ReferenceCollection, TableName = "personusergrouppricelists", Type = StorableProperty.StorableType.Reference)]
		public List<PriceList> AuthorizedPriceLists { get; set; } = new List<PriceList>();

		/// <summary>
		/// The remunerations the group's users may use, linked in personusergroupremunerations.
		/// </summary>
		[StorableProperty(CollectionType = StorableProperty.CollectionDataType.ReferenceCollection, TableName = "personusergroupremunerations", Type = StorableProperty.StorableType.Reference)]
		public List<Remuneration> AuthorizedRemunerations { get; set; } = new List<Remuneration>();

		/// <summary>
		/// Copies name, both rights masks and the authorized price lists and remunerations into
		/// the existing target group; the masks are copied as they are, the lists as new lists of
		/// the same entries.
		/// </summary>
		public void Clone(ref PersonUserGroup clonedGroup)
		{
			clonedGroup.Name = Name;
			clonedGroup.RightsBitMask = RightsBitMask;
			clonedGroup.AdditionalRightsBitMask = AdditionalRightsBitMask;
			clonedGroup.AuthorizedPriceLists = AuthorizedPriceLists.ToList();
			clonedGroup.AuthorizedRemunerations = AuthorizedRemunerations.ToList();
		}

		public override string ToString()
		{
			return Name;
		}

		int IComparable.CompareTo(object obj)
		{
			// Throws InvalidCastException for a non-group argument. Ordering uses String.Compare
			// on the names, and null names sort first.
			var otherGroup = (PersonUserGroup) obj;
			return String.Compare(Name, otherGroup.Name);
		}
	}
}
