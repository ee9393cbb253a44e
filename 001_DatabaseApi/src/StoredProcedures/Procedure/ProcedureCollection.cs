/*
 * XML root holding the array of procedures. A name lookup is built over this array on the first
 * GetProcedure call and cached, and that lookup answers every later call.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace DatabaseApi.StoredProcedures.Procedure
{
    [Serializable]
    [XmlRoot("ProcedureCollection")]
    public class ProcedureCollection
    {
        private Procedure[] _procedures;

        [XmlArray("Procedures"), XmlArrayItem("Procedure", typeof(Procedure))]
        public Procedure[] Procedure
        {
            get
            {
                return _procedures;
            }
            set
            {
                _procedures = value;
            }
        }

        /// <summary>
        /// The setter does not clear this field, so assigning a new array after the first lookup
        /// leaves the lookup on the old procedures.
        /// </summary>
        private ILookup<string, Procedure> _proceduresLookup;

        private ILookup<string, Procedure> GetLookup()
        {
            if (_proceduresLookup == null)
            {
                _proceduresLookup = _procedures.ToLookup(p => p.Name, p => p);
            }

            return _proceduresLookup;
        }

        public Procedure GetProcedure(string name)
        {
            var lookup = GetLookup();

            Procedure procedure = null;

            // Only a unique name returns a procedure; an unknown name or a name defined twice
            // returns null.
            if (lookup[name].Count() == 1)
            {
                procedure = lookup[name].First();
            }
            
            return procedure;
        }
    }
}
