using System;
using System.Diagnostics;

namespace IxriNo.DataWarehouse.Controller
{
    public class WebAddressController
    {
        public static void OpenWebAddress(string webAddress)
        {
            Uri newUri;
            if (!Uri.TryCreate(webAddress, UriKind.Absolute, out newUri) && !webAddress.StartsWith("http://") && !webAddress.StartsWith("https://"))
            {
                webAddress = string.Format("http://{0}", webAddress);
            }

            if (Uri.TryCreate(webAddress, UriKind.Absolute, out newUri))
            {
                // Other absolute schemes, such as "file:", parse but are silently skipped.
                if (newUri.Scheme == Uri.UriSchemeHttp || newUri.Scheme == Uri.UriSchemeHttps)
                {
                    Process.Start(new ProcessStartInfo(webAddress) { UseShellExecute = true });
                }
            }
        }

        public static void OpenEmailAddress(string emailAddress)
        {
            // Null or empty input does nothing; otherwise a mailto: address reaches the default
            // mail client.
            if (!string.IsNullOrEmpty(emailAddress))
                Process.Start(new ProcessStartInfo(string.Format("mailto:{0}", emailAddress)) { UseShellExecute = true });
        }
    }


    
    public class PatternCommand
    {
        public string Command { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
