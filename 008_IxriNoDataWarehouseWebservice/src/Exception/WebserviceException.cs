using System;

namespace IxriNo.DataWarehouse.Webservice.Exception
{
	/// <summary>
	/// Fehlermeldungen der Webservice-Schnittstelle.
	/// </summary>
	public class WebserviceException : System.Exception
	{
		/// <summary>
		/// Standard-Konstruktor.
		/// </summary>
		public WebserviceException() : base()
		{ }

		/// <summary>
		/// Spezifischer Konstruktor.
		/// </summary>
		/// <param name="message">Nachricht</param>
		public WebserviceException(String message) : base(message)
		{ }
	}
}
