/*
 * Registers confirmation revision statuses with a number-to-status lookup on the shared storable
 * controller; Regular and the two revision types are registered, with no Undefined value among
 * them.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultConfirmationRevisionStatusCollection : StaticTranslatableEnumCollection<ConfirmationRevisionStatus>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ConfirmationRevisionStatus), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(ConfirmationRevisionStatus.Regular);
			RegisterObject(ConfirmationRevisionStatus.RevisionType1);
			RegisterObject(ConfirmationRevisionStatus.RevisionType2);
		}
	}
}
