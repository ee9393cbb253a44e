/*
 * Plain data shape for a process with a hashcode, two commission strings, an optional FirstDayVA
 * to LastDayVA date span and its positions; it holds no logic.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class JsonProcess
    {
        public string Hashcode { get; set; }

        public string Commission { get; set; }

        public string Commission2 { get; set; }


        public DateTimeOffset? FirstDayVA { get; set; }

        public DateTimeOffset? LastDayVA { get; set; }
        
        public List<JsonPosition> Positions { get; set; }
        
    }

}
