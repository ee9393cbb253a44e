/*
 * Registers the contact kinds Undefined, Email and Phone, and a delegate so the shared storable
 * controller can turn a stored int back into one.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultContactCollection : StaticTranslatableEnumCollection<Contact>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(Contact), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(Contact.Undefined);
			RegisterObject(Contact.Email);
			RegisterObject(Contact.Phone);

		}
	}
}
