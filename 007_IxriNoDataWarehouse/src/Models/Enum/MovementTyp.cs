/*
 * Defines the stock movement filters All, Incoming and Outgoing as a closed set. The constructor
 * is private, so only the three static instances exist, and each fixes its string Value, its
 * NumericValue and a DisplayName translated once when the type is initialized. The two GetType
 * overloads search the list from GetTypes by number or by string and return null when nothing
 * matches.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using IxriNo.DataWarehouse.Models.Config;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Stock movement type
    /// </summary>
    public class MovementTyp
    {
        public const string ALL = "ALL";
        public const string INCOMING = "INCOMING";
        public const string OUTGOING = "OUTGOING";



        /// <summary>
        /// Returns a fresh list on every call, so each lookup builds and scans a new three-entry
        /// list.
        /// </summary>
        public static List<MovementTyp> GetTypes()
        {
            var movementTypes = new List<MovementTyp>
            {
                All,
                Incoming,
                Outgoing
            };

            return movementTypes;
        }

        public static MovementTyp GetType(int value)
        {
            // For example, GetType(2) yields Outgoing and GetType(5) yields null.
            var movementTyp = GetTypes().FirstOrDefault(t => t.NumericValue == value);

            return movementTyp;
        }

        public static MovementTyp GetType(string value)
        {
            var movementTyp = GetTypes().FirstOrDefault(t => t.Value == value);

            return movementTyp;
        }

        private string _value;
        private int _numericValue;
        private string _displayName;

        private MovementTyp() { }

        public string Value
        {
            get { return _value; }
        }

        public int NumericValue
        {
            get { return _numericValue; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// ToString yields the translated DisplayName rather than the code in Value.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }


        public static MovementTyp All = new MovementTyp
        {
            _value = ALL,
            _numericValue = 0,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("All")
        };

        public static MovementTyp Incoming = new MovementTyp
        {
            _value = INCOMING,
            _numericValue = 1,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("Incoming")
        };

        public static MovementTyp Outgoing = new MovementTyp
        {
            _value = OUTGOING,
            _numericValue = 2,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("Outgoing")
        };
    }
}
