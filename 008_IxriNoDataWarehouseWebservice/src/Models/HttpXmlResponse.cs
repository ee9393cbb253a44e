/*
 * Carries a response as an Action string plus a Parameter list, the same shape as the request.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace IxriNo.DataWarehouse.Webservice.Models
{
    [Serializable]
    public class HttpXmlResponse
    {
        public HttpXmlResponse()
        {
            // Starts empty so entries can be added at once.
            Parameters = new List<Parameter>();
        }

        public String Action { get; set; }

        public List<Parameter> Parameters { get; set; }
    }
}
