/*
 * Carries a request as an Action string plus a list of Parameter entries.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace IxriNo.DataWarehouse.Webservice.Models
{
    [Serializable]
    public class HttpXmlRequest
    {
        public HttpXmlRequest()
        {
            // Starts empty so callers can add entries without creating the list first.
            Parameters = new List<Parameter>();
        }

        public String Action { get; set; }

        public List<Parameter> Parameters { get; set; }
    }
}
