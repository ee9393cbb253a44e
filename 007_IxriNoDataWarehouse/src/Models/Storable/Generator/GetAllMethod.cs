/*
 * Marker attribute that can be placed at most once on a method and carries no data.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple=false)]
	public class GetAllMethod : Attribute
	{
		public GetAllMethod()
		{
		}
	}
}
