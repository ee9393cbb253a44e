/*
 * Import sources are modelled as a closed class with five static instances. Each instance holds a
 * string key, a numeric key and translated display names. The instances are built during static
 * initialization and read translations from the configuration singleton, so that singleton must be
 * ready before this type is first touched. GetTypes lazily builds one shared list of the
 * instances, and both GetType overloads scan that list and return null for an unknown key.
 * ProcessImportHelper is a separate row model for one import candidate and its article choices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Import
{
    public class ProcessImportType : IComparable
    {
        public const string REALIZZER = "REALIZZER";
        public const string PYTHA = "PYTHA";
        public const string EASYRAUM = "EASYRAUM";
        public const string SKETCHUP = "SKETCHUP";
        public const string LINEAR = "LINEAR";

        /// <summary>
        /// Display name and short display name are read from the same translation key, so they are
        /// equal. The numeric values 0 to 4 follow declaration order.
        /// </summary>
        public static ProcessImportType Realizzer = new ProcessImportType
        {
            _value = REALIZZER, _numericValue = 0, _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("Realizzer"),
            ShortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("Realizzer")
        };

        public static ProcessImportType Pytha = new ProcessImportType
        {
            _value = PYTHA, _numericValue = 1, _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("Pytha"),
            ShortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("Pytha")
        };

        public static ProcessImportType EasyRaum = new ProcessImportType
        {
            _value = EASYRAUM, _numericValue = 2, _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("EasyRaum"),
            ShortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("EasyRaum")
        };

        public static ProcessImportType SketchUp = new ProcessImportType
        {
            _value = SKETCHUP, _numericValue = 3, _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("SketchUp"),
            ShortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("SketchUp")
        };

        public static ProcessImportType LiNear = new ProcessImportType
        {
            _value = LINEAR, _numericValue = 4, _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("LiNear"),
            ShortDisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("LiNear")
        };

        /// <summary>
        /// Cache shared by every caller and never cleared, so the list built on the first call is
        /// the one returned afterwards.
        /// </summary>
        private static List<ProcessImportType> _types;

        /// <summary>
        /// The configuration argument is not read, so any argument, null included, gives the same
        /// list. A caller that modifies the returned list changes it for every later caller.
        /// </summary>
        public static List<ProcessImportType> GetTypes(Configuration configuration)
        {
            if (_types == null)
            {
                _types = new List<ProcessImportType>
                {
                    Realizzer,
                    Pytha,
                    EasyRaum,
                    SketchUp,
                    LiNear
                };

            }

            return _types;
        }

        /// <summary>
        /// Returns the first type whose NumericValue matches, or null. For example, 2 gives the
        /// third instance and 7 gives null.
        /// </summary>
        public static ProcessImportType GetType(Configuration configuration, int numericValue)
        {
            ProcessImportType result = null;
            var types = GetTypes(configuration);
            for (var i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    result = types[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Keys are matched with case-sensitive equality, so a key constant passed in a different
        /// case returns null.
        /// </summary>
        public static ProcessImportType GetType(Configuration configuration, string value)
        {
            ProcessImportType result = null;
            var types = GetTypes(configuration);
            for (var i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    result = types[i];
                    break;
                }
            }

            return result;
        }

        private string _value;
        private int _numericValue;
        private string _displayName;

        private ProcessImportType()
        {
        }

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

        public string ShortDisplayName { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Orders by translated DisplayName using culture-sensitive String.Compare. The cast throws
        /// InvalidCastException when the argument is of another type.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            var other = (ProcessImportType)obj;
            return String.Compare(this.DisplayName, other.DisplayName);
        }
    }

    /// <summary>
    /// Row model for one imported device line: whether to import it, its name, article number,
    /// quantity, the chosen article and the candidate articles.
    /// </summary>
    public class ProcessImportHelper
    {
        public ProcessImportHelper()
        {
            AssignedIxrinoArticles = new List<ArticleSummary>();
        }

        public bool Import { get; set; }
        public string DeviceName { get; set; }
        public string ArticleNumber { get; set; }
        public decimal Count { get; set; }
        public ArticleSummary SelectedIxrinoArticle { get; set; }

        public List<ArticleSummary> AssignedIxrinoArticles { get; set; }
    }
}
