/*
 * Defines three call directions as fixed instances, each with a string code and a numeric value of
 * 0, 1 or 2, and resolves either form back to the shared instance. The list is built on first
 * request and reused. Lookups scan it in order and return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class CallDirection : TranslatableEnum
    {
        private static List<CallDirection> _types;
        private string _value;

        /// <summary>
        /// No DisplayName is assigned to these instances here.
        /// </summary>
        public static CallDirection Undefined = new CallDirection { _value = UNDEFINED, NumericValue = 0};

        public static CallDirection Incoming = new CallDirection { _value = INCOMING, NumericValue = 1};

        public static CallDirection Outgoing = new CallDirection { _value = OUTGOING, NumericValue = 2};

        public const string UNDEFINED = "UNDEFINED";
        public const string INCOMING = "INCOMING";
        public const string OUTGOING = "OUTGOING";

        private CallDirection( ) { }

        public static List<CallDirection> GetDirections(Configuration configuration)
        {
            // The list order Undefined, Incoming, Outgoing follows the numeric values 0 to 2. The
            // configuration argument is not read.
            if (_types == null)
            {
                _types = new List<CallDirection>();
                _types.Add(Undefined);
                _types.Add(Incoming);
                _types.Add(Outgoing);
            }
            return _types;
        }
        
        public static CallDirection GetDirection(Configuration configuration, int numericValue)
        {
            CallDirection type = null;
            // A numeric value of 2 reaches Outgoing on the third iteration, while 3 or a negative
            // value returns null.
            List<CallDirection> types = GetDirections(configuration);
            for (int i = 0; i < types.Count; i++)
            {
                if(types[i].NumericValue == numericValue)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "INCOMING" returns Incoming, while "incoming"
        /// or null returns null.
        /// </summary>
        public static CallDirection GetDirection(Configuration configuration, string value)
        {
            CallDirection type = null;
            List<CallDirection> types = GetDirections(configuration);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
