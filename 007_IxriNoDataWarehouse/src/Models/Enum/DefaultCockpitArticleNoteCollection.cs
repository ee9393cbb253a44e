/*
 * Registers the lookup delegate for cockpit article notes and the single note value, Maintenance;
 * no Undefined entry is registered here.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
	public class DefaultCockpitArticleNoteCollection : StaticTranslatableEnumCollection<CockpitArticleNote>
	{
		public static void Setup()
		{
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(CockpitArticleNote), delegate (object numericValue)
			{
				return GetObject((int)numericValue);
			});

			RegisterObject(CockpitArticleNote.Maintenance);
		}
	}
}
