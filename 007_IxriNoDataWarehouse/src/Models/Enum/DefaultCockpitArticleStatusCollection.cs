/*
 * Registers the cockpit article statuses Free, Comissioned and Out, plus a delegate through which
 * the shared storable controller maps a stored int to the matching status.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultCockpitArticleStatusCollection : StaticTranslatableEnumCollection<CockpitArticleStatus>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(CockpitArticleStatus), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(CockpitArticleStatus.Free);
			RegisterObject(CockpitArticleStatus.Comissioned);
			RegisterObject(CockpitArticleStatus.Out);
		}
	}
}
