/*
 * A serializable named filter preset that keeps arbitrary filter values under string names in a
 * public dictionary.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    [Serializable]
    public class FilterTemplate : INamedObject
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public void SetData(string name, object data)
        {
            // Overwrites any value already stored under the name.
            FilterData[name] = data;
        }

        public object GetData(string name)
        {
            // A missing name and a name stored with null both yield null, so callers cannot tell
            // them apart here.
            if(FilterData.ContainsKey(name)) {
                return FilterData[name];
            } else
            {
                return null;
            }
        }

        public Dictionary<string, object> FilterData = new Dictionary<string, object>();
    }
}
