using IxriNo.DataWarehouse.Webservice.Models;

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace IxriNo.DataWarehouse.Webservice.Controller
{
	/// <summary>
	/// Controller für Serialisierung der Webservice-Objekte.
	/// </summary>
	public class HttpXmlController
	{
		/// <summary>
		/// Transformation XmlDocument in POCO.
		/// </summary>
		/// <param name="document"></param>
		/// <param name="request"></param>
		public static void FromXML(XmlDocument document, out HttpXmlRequest request)
		{
			// The document is reparsed from its InnerXml string, so the XML declaration and any
			// encoding stated in the source are not carried over.
			using (XmlReader reader = XmlReader.Create(new StringReader(document.InnerXml)))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(HttpXmlRequest));
				object result = serializer.Deserialize(reader);
				request = (HttpXmlRequest)result;
			}
		}

		/// <summary>
		/// Transformation POCO in XmlDocument.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public static XmlDocument ToXML(HttpXmlRequest request)
		{
			XmlDocument document = new XmlDocument();

			// Writing through the navigator lets the serializer output go straight into the
			// document, without a string or stream copy.
			XPathNavigator navigator = document.CreateNavigator();
			if (navigator != null)
			{
				using (XmlWriter writer = navigator.AppendChild())
				{
					// The serializer is built from the runtime type, so a subclass of the request
					// is written with its own members.
					XmlSerializer serializer = new XmlSerializer(request.GetType());
					serializer.Serialize(writer, request);
				}
			}
			return document;
		}

		/// <summary>
		/// Transformation XmlDocument in POCO.
		/// </summary>
		/// <param name="document"></param>
		/// <returns></returns>
		public static void FromXML(XmlDocument document, out HttpXmlResponse response)
		{
			// Throws InvalidOperationException if the root element does not match HttpXmlResponse.
			using (XmlReader reader = XmlReader.Create(new StringReader(document.InnerXml)))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(HttpXmlResponse));
				object result = serializer.Deserialize(reader);
				response = (HttpXmlResponse)result;
			}
		}

		/// <summary>
		/// Transformation POCO in XmlDocument.
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		public static XmlDocument ToXML(HttpXmlResponse response)
		{
			XmlDocument document = new XmlDocument();

			XPathNavigator navigator = document.CreateNavigator();
			if (navigator != null)
			{
				using (XmlWriter writer = navigator.AppendChild())
				{
					XmlSerializer serializer = new XmlSerializer(response.GetType());
					serializer.Serialize(writer, response);
				}
			}
			return document;
		}

		/// <summary>
		/// XML-Datenübertragung.
		/// </summary>
		/// <param name="serviceURL">URL der Web-Service-Funktion</param>
		/// <param name="requestDocument">Request-Dokument</param>
		/// <returns>Response-Dokument</returns>
		public static XmlDocument PostXMLTransaction(string serviceURL, XmlDocument requestDocument)
		{
			// Variablendeklaration
			XmlDocument result = null;	// Antwort aus dem Web-Service
			HttpWebRequest httpWebRequest = null;   // Datenquelle
			HttpWebResponse httpWebResponse = null; // Ziel
			Stream requestStream = null;    // Stream zur Übertragung Datenanfrage zum WebService
			Stream resultsStream = null;    // Stream zur Übertragung Datenantwort vom WebService

			// Only http and https addresses give an HttpWebRequest; any other scheme fails this
			// cast before the try block.
			httpWebRequest = (HttpWebRequest)WebRequest.Create(serviceURL);
			try
			{
				// Senden der POST-Nachricht
				byte[] postArray = System.Text.Encoding.UTF8.GetBytes(requestDocument.InnerXml);

				httpWebRequest.Method = "POST";				// POST-Request Nachrichtentyp POST
				httpWebRequest.ContentLength = postArray.Length;	// POST-Nachrichtenlänge
				httpWebRequest.ContentType = "text/xml; encoding='utf-8'";	// POST-Nachrichtenkopftyp

				// POST-Nachrichtendaten in Request-Stream schreiben
				requestStream = httpWebRequest.GetRequestStream();
				requestStream.Write(postArray, 0, postArray.Length);
				requestStream.Close();

				// POST-Response als Web-Response
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

				// Web-Response nur auswerten falls es keinen Fehler gegeben hat
				if (httpWebResponse.StatusCode == HttpStatusCode.OK)
				{
					// Auslesen des Empfangenen Datenstream
					resultsStream = httpWebResponse.GetResponseStream();

					XmlTextReader loXmlTextReader = new XmlTextReader(resultsStream);
					// With no resolver, external DTDs and entities in the response are not
					// fetched.
					loXmlTextReader.XmlResolver = null;
					XmlDocument document = new XmlDocument();

					document.Load(loXmlTextReader);
					result = document;
					loXmlTextReader.Close();
				}
				httpWebResponse.Close();
			}
			catch (WebException e)
			{
				if (e.Response != null)
				{
					e.Response.Close();
				}
				// Only the message is kept; the status, response body and stack trace are lost to
				// the caller.
				throw new System.Exception(e.Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(ex.Message);
			}
			finally
			{
				// Closing again here is harmless, and covers the cases where an exception skipped
				// the earlier Close calls.
				if (requestStream != null)
				{
					requestStream.Close();
				}
				if (resultsStream != null)
				{
					resultsStream.Close();
				}
				if (httpWebResponse != null)
				{
					httpWebResponse.Close();
				}

				httpWebRequest = null;
				requestStream = null;
				resultsStream = null;
				httpWebResponse = null;
			}

			return result;
		}
	}
}
