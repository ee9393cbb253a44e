/*
 * Links one object property and one person user group to an interface restriction.
 * AlreadyExistsInDataCollection searches the current data collection for an entry with the same
 * three values, and Clone copies those three values into an existing instance.
 */
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "userinterfacepersonusergrouprestrictions")]
	public class UserInterfacePersonUserGroupRestriction : StorableBase,ICloneable<UserInterfacePersonUserGroupRestriction>
	{
		private ObjectProperty _objectProperty;
		private PersonUserGroup _personUserGroup;
		private InterfaceRestriction _restriction;


		[StorableProperty]
		public ObjectProperty ObjectProperty
		{
			get { return _objectProperty; }
			set { base.SetPropertyField<ObjectProperty>(ref _objectProperty, value); }
		}

		[StorableProperty]
		public PersonUserGroup PersonUserGroup
		{
			get { return _personUserGroup; }
			set { base.SetPropertyField<PersonUserGroup>(ref _personUserGroup, value); }
		}


		[StorableProperty(ColumnOverrideName = "Restriction")]
		public InterfaceRestriction Restriction { get => _restriction; set => SetPropertyField(ref _restriction, value); }

		/// <summary>
		/// Compares with ==, so the property and the group match by reference unless their types
		/// overload the operator. This instance counts as a match if it is already in the
		/// collection.
		/// </summary>
		public bool AlreadyExistsInDataCollection()
        {
			return DataCollection.CurrentInstance.UserInterfacePersonUserGroupRestrictions.Where(u => u.ObjectProperty == ObjectProperty &&
			u.PersonUserGroup == PersonUserGroup && u.Restriction == Restriction).ToList().Count > 0;
        }

		public void Clone(ref UserInterfacePersonUserGroupRestriction restriction) {
			restriction.ObjectProperty = ObjectProperty;
			restriction.PersonUserGroup = PersonUserGroup;
			restriction.Restriction = Restriction;


		}

		/// <summary>
		/// Returns an empty string rather than a description of the restriction.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}
	}
}
