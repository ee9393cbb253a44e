/*
 * One named, typed stored-procedure parameter; the name and datatype are serialized as XML
 * attributes.
 */
using System;
using System.Xml.Serialization;

namespace DatabaseApi.StoredProcedures.Procedure
{
    [Serializable]
    public class Parameter
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("datatype")]
        public string DataType { get; set; }

        public object Value { get; set; }
    }
}
