/*
 * Sends and fetches JSON over HTTP with HttpWebRequest and can add a Basic Authorization header
 * built from a username and password. ExportJson writes an already serialized string, such as one
 * from ConvertToJson, as the request body and discards the reply. GetJson issues a GET and returns
 * the reply body. Both log the status or the exception message through ExceptionLog at the
 * configured log path. On failure they show a warning message box and do not rethrow, so callers
 * never see the exception.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;
using System.Windows;

namespace IxriNo.DataWarehouse.Controller
{
    public class JsonController
    {
        public string ConvertToJson(object file)
        {
            return JsonConvert.SerializeObject(file);
        }
        /// <summary>
        /// The method defaults to POST. A header is sent only when both credentials are non-empty.
        /// </summary>
        public void ExportJson(string export,string target,string username=null,string password=null,string method="POST")
        {
            //AuthToken
            string auth=GenerateHttpBasicAuthenticationHeaderValue(username,password);
            try
            {
                HttpWebRequest httpWebRequest;
                HttpWebResponse httpWebResponse;
                httpWebRequest = (HttpWebRequest)WebRequest.Create(target);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = method;
                if(!string.IsNullOrEmpty(auth))
                {
                    httpWebRequest.Headers["Authorization"] = auth;
                }            
                // Disposing the writer closes the request stream, which has to happen before
                // GetResponse sends the request.
                using (var streamWriter = new System.IO.StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    string json =export;

                    streamWriter.Write(json);
                    streamWriter.Flush();
                    streamWriter.Close();                        
                }

                // GetResponse throws a WebException for error status codes such as 404 or 500, so
                // those cases reach the catch block rather than the status log line.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new System.IO.StreamReader(httpWebResponse.GetResponseStream()))
                {                      
                   // The body is read to the end and thrown away. Only the status code and
                   // description are logged.
                   streamReader.ReadToEnd();
                }
                new ExceptionLog("JSON: " + target + " " + httpWebResponse.StatusCode.ToString() + " " + httpWebResponse.StatusDescription, DataCollection.CurrentInstance.Configuration.LogPath);
            }
            catch (Exception ex)
            {
                new ExceptionLog(target + "\n" + ex.Message, DataCollection.CurrentInstance.Configuration.LogPath);
                MessageBox.Show(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ToolTipExportError")+" "+ target + "\n " + ex.Message, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageDomainURLErrorCaption"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public string GetJson(string target, string username = null, string password = null)
        {
            string auth = GenerateHttpBasicAuthenticationHeaderValue(username, password);
            // This stays empty if any step throws, so an empty return can mean either a failure or
            // an empty body.
            string result = "";
            try
            {
                HttpWebRequest httpWebRequest;
                HttpWebResponse httpWebResponse;
                httpWebRequest = (HttpWebRequest)WebRequest.Create(target);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = "GET";
                if (!string.IsNullOrEmpty(auth))
                {
                    httpWebRequest.Headers["Authorization"] = auth;
                }

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new System.IO.StreamReader(httpWebResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                new ExceptionLog("JSON: " + target + " " + httpWebResponse.StatusCode.ToString() + " " + httpWebResponse.StatusDescription, DataCollection.CurrentInstance.Configuration.LogPath);
            }
            catch (Exception ex)
            {
                new ExceptionLog(target + "\n" + ex.Message, DataCollection.CurrentInstance.Configuration.LogPath);
                MessageBox.Show(target + "\n " + ex.Message, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageDomainURLErrorCaption"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
            return result;
        }
        private string GenerateHttpBasicAuthenticationHeaderValue(string username, string password)
        {
            // Returning null makes both callers skip the Authorization header.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return null;
            }

            string headerName = "Basic";
            // For example, "user" and "pw" become "user:pw", which encodes to the value "Basic
            // dXNlcjpwdw==". Characters outside ASCII depend on the Encoding.Default code page.
            string encoded = string.Format("{0}:{1}", username, password);

            string base64encoded = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(encoded));
            return string.Format("{0} {1}", headerName, base64encoded);
        }
    }
}
