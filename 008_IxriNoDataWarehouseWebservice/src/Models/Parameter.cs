using System;

namespace IxriNo.DataWarehouse.Webservice.Models
{
	/// <summary>
	/// Transportobjekt für Parameter der Webservice-Schnittstelle.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		/// <summary>
		/// Key des Parameters, welcher gesetzt wird.
		/// </summary>
		public String Key { get; set; }

		/// <summary>
		/// Value des Parameters, welcher gesetzt wird.
		/// </summary>
		public String Value { get; set; }
	}
}
