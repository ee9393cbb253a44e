/*
 * Builds three service URLs from a key=value file whose only entry must be "url", appending a
 * handler name to that base. A missing file, a line that does not split into exactly two parts, or
 * any key set other than a single "url" throws.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IxriNo.DataWarehouse.Webservice.Controller
{
	/// <summary>
	/// Controller für Web-Service-Url.
	/// </summary>
	public class ServiceUrlController
	{
		private const String REGISTRATION_SERVICE = "RegistrationService.ashx";
		private const String CONNECTION_SERVICE = "ConnectionService.ashx";
		private const String UPDATE_SERVICE = "UpdateService.ashx";

		/// <summary>
		/// Service Url initialisieren.
		/// </summary>
		public static void InitializeServiceUrl(String filePath, out String registrationServiceUrl, out String connectionServiceUrl, out String updateServiceUrl)
		{
			// Initialisiere Service-Urls
			// Datei vorhanden?
			if (File.Exists(filePath))
			{
				// Datei lesen
				Dictionary<String, String> properties = new Dictionary<String, String>();
				using (TextReader reader = new StreamReader(filePath))
				{
					// Daten mit KeyValue-Zerlegung
					String line = String.Empty;
					while ((line = reader.ReadLine()) != null)
					{
						// Splitting on every '=' means a value containing '=' gives more than two
						// parts and throws, as does an empty line.
						String[] data = line.Split('=');
						if (data.Length == 2)
						{
							// Add throws on a repeated key, so a second "url" line fails here.
							properties.Add(data[0], data[1]);
						}
						else
						{
							throw new System.Exception("Service Url ungültig.");
						}
					}
				}

				// Url vorhanden?
				if (properties.Count == 1 && properties.ContainsKey("url"))
				{
					// Abschließenden Slash sicherstellen
					if (properties["url"].Substring(properties["url"].Length - 1, 1) != "/")
					{
						properties["url"] = (properties["url"] + "/");
					}
					registrationServiceUrl = (properties["url"] + REGISTRATION_SERVICE);
					connectionServiceUrl = (properties["url"] + CONNECTION_SERVICE);
					updateServiceUrl = (properties["url"] + UPDATE_SERVICE);
				}
				else
				{
					throw new System.Exception("Service Url ungültig.");
				}
			}
			else
			{
				throw new System.Exception("Service Url fehlt.");
			}
			// End Service-Url
		}
	}
}
