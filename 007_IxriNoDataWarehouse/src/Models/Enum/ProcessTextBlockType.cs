/*
 * Defines four text block kinds for a process as shared translatable enum instances: Undefined,
 * PreText, PostText and EmailText. Each has a code string, a number from 0 to 3 and translated
 * long and short names. GetTypes fills a static list once, in numeric order, and both GetType
 * overloads scan that list and return null when nothing matches. The list includes Undefined, so
 * number 0 resolves to it. Translations are fixed when the class is first used.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessTextBlockType : TranslatableEnum, System.IComparable
    {
        public const string UNDEFINED = "UNDEFINED";
        public const string PRETEXT = "PRETEXT";
        public const string POSTTEXT = "POSTTEXT";
        public const string EMAILTEXT = "EMAILTEXT";

        /// <summary>
        /// Shared cache that stays null until GetTypes first runs.
        /// </summary>
        private static List<ProcessTextBlockType> _types;
        private string _value;

        /// <summary>
        /// Only Undefined uses a separate key for its short name; the others reuse the long-name
        /// key.
        /// </summary>
        public static ProcessTextBlockType Undefined = new ProcessTextBlockType()
        {
            _value = ProcessTextBlockType.UNDEFINED,
            NumericValue = 0,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("UndefinedShort")
        };

        public static ProcessTextBlockType PreText = new ProcessTextBlockType()
        {
            _value = ProcessTextBlockType.PRETEXT,
            NumericValue = 1,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PreText"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PreText")
        };

        public static ProcessTextBlockType PostText = new ProcessTextBlockType()
        {
            _value = ProcessTextBlockType.POSTTEXT,
            NumericValue = 2,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PostText"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PostText")
        };

        public static ProcessTextBlockType EmailText = new ProcessTextBlockType()
        {
            _value = ProcessTextBlockType.EMAILTEXT,
            NumericValue = 3,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("EmailText"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("EmailText")
        };

        /// <summary>
        /// All four instances are listed, so every number from 0 to 3 and every code constant
        /// resolves to an instance.
        /// </summary>
        public static List<ProcessTextBlockType> GetTypes(Configuration configuration)
        {
            if (_types == null)
            {
                _types = new List<ProcessTextBlockType>();
                _types.Add(ProcessTextBlockType.Undefined);
                _types.Add(ProcessTextBlockType.PreText);
                _types.Add(ProcessTextBlockType.PostText);
                _types.Add(ProcessTextBlockType.EmailText);
            }
            return _types;
        }

        /// <summary>
        /// For example, numericValue 3 walks to the last entry and returns EmailText, while 4
        /// returns null.
        /// </summary>
        public static ProcessTextBlockType GetType(Configuration configuration, int numericValue)
        {
            ProcessTextBlockType type = null;
            List<ProcessTextBlockType> types = GetTypes(configuration);

            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    type = types[i];
                    break;
                }
            }

            return type;
        }

        /// <summary>
        /// The == string match is ordinal and case-sensitive, so "pretext" returns null.
        /// </summary>
        public static ProcessTextBlockType GetType(Configuration configuration, string value)
        {
            ProcessTextBlockType type = null;
            List<ProcessTextBlockType> types = GetTypes(configuration);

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

        private ProcessTextBlockType()
        {
        }

        public string Value { get { return _value; } }
        public string ShortDisplayName { get; private set; }

        /// <summary>
        /// Sorts by the translated DisplayName using a culture-sensitive comparison. Passing an
        /// object that is not a ProcessTextBlockType throws InvalidCastException, and passing null
        /// throws when DisplayName is read.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            ProcessTextBlockType toCompare = (ProcessTextBlockType)obj;
            return string.Compare(DisplayName, toCompare.DisplayName);
        }
    }
}
