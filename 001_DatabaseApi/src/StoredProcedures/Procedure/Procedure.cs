/*
 * Describes one XML-defined procedure: a name, an optional parameter array and a statement text.
 * Parameters are found by name through a lookup that is built once and then cached. CreateCommand
 * turns the procedure into an IDbCommand on a caller-supplied connection.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace DatabaseApi.StoredProcedures.Procedure
{
    [Serializable]
    public class Procedure
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlArray("Parameters"), XmlArrayItem("Parameter", typeof(Parameter))]
        public Parameter[] Parameters { get; set; }

        [XmlElement("Statement")]
        public string Statement { get; set; }

        /// <summary>
        /// Built on the first GetParameter call; later changes to the Parameters array are not
        /// reflected.
        /// </summary>
        private ILookup<string, Parameter> _parameterLookup;

        public void SetParameter(string name, object value)
        {
            // GetParameter returns null for a missing or duplicated name, so in those cases this
            // assignment throws NullReferenceException.
            GetParameter(name).Value = value;
        }

        public Parameter GetParameter(string name)
        {
            var lookup = GetLookup();

            Parameter parameter = null;

            // Only an exact single match is returned. A name used by two parameters counts as 2
            // here, so the method returns null, just as it does for an unknown name.
            if (lookup[name].Count() == 1)
            {
                parameter = lookup[name].First();
            }

            return parameter;
        }

        private ILookup<string, Parameter> GetLookup()
        {
            if (_parameterLookup == null)
            {
                _parameterLookup = Parameters.ToLookup(p => p.Name, p => p);
            }

            return _parameterLookup;
        }

        public IDbCommand CreateCommand(IDbConnection connection)
        {
            var command = connection.CreateCommand();
            command.CommandTimeout = 2147483;
            // Both branches yield the Statement text unchanged, because GetParsedStatement returns
            // Statement as it is.
            command.CommandText = Parameters != null ? GetParsedStatement() : Statement;
            return command;
        }

        /// <summary>
        /// Returns the statement of the procedure; parameter values are not inserted into it.
        /// </summary>
        private string GetParsedStatement()
        {
            var output = Statement;

            return output;
        }

    }
}
