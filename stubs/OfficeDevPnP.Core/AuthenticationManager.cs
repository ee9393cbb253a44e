// Stand-in for OfficeDevPnP.Core: hands out a CSOM client context for a site (the real web login shows a browser window; no SharePoint server can be had here).
using System;
using Microsoft.SharePoint.Client;

namespace OfficeDevPnP.Core
{
    public class AuthenticationManager
    {
        public ClientContext GetWebLoginClientContext(string siteUrl)
        {
            if (string.IsNullOrEmpty(siteUrl))
            {
                throw new ArgumentException("No site URL given.", nameof(siteUrl));
            }
            return new ClientContext(siteUrl);
        }
    }
}
