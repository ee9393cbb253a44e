/*
 * Makes call directions resolvable from stored numbers: the controller gets a lookup delegate, and
 * Undefined, Incoming and Outgoing are registered into the inherited collection.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultCallDirectionCollection : StaticTranslatableEnumCollection<CallDirection>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(CallDirection), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(CallDirection.Undefined);
			RegisterObject(CallDirection.Incoming);
			RegisterObject(CallDirection.Outgoing);
		}
	}
}
