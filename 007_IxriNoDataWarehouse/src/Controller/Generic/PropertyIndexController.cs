/*
 * Builds a two-way map per type between public instance property names and their positions in the
 * array GetProperties returns. The static constructor fills both caches for every loaded type
 * assignable to GenericBase, including GenericBase itself. Types from assemblies loaded later are
 * present only after RegisterType is called for them.
 */
using System.Collections.Generic;
using System.Reflection;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Controller.Generic
{
    public static class PropertyIndexController
    {
        public static readonly Dictionary<System.Type, Dictionary<string, int>> PropertyNameToIndexCache;
        public static readonly Dictionary<System.Type, Dictionary<int, string>> PropertyIndexToNameCache;

        static PropertyIndexController()
        {
            PropertyNameToIndexCache = new Dictionary<System.Type, Dictionary<string, int>>();
            PropertyIndexToNameCache = new Dictionary<System.Type, Dictionary<int, string>>();

            // Initialisiere zum Start für alle relevanten Typen
            RegisterAllTypes();
        }

        /// <summary>
        /// Registering a type again replaces both of its maps. If two properties share a name, the
        /// name maps to the later index, while both indexes keep an entry.
        /// </summary>
        public static void RegisterType(System.Type type)
        {
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var nameToIndex = new Dictionary<string, int>();
            var indexToName = new Dictionary<int, string>();

            for (int i = 0; i < properties.Length; i++)
            {
                nameToIndex[properties[i].Name] = i;
                indexToName[i] = properties[i].Name;
            }

            PropertyNameToIndexCache[type] = nameToIndex;
            PropertyIndexToNameCache[type] = indexToName;
        }

        public static void RegisterAllTypes()
        {
            // Registriere alle Typen aller geladenen Assemblies
            foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                // GetTypes can throw for an assembly whose types fail to load; the empty catch
                // skips that whole assembly and goes on with the next one.
                try
                {
                    foreach (var type in assembly.GetTypes())
                    {
                        if (typeof(GenericBase).IsAssignableFrom(type))  // Nur Typen registrieren, die von GenericBase abgeleitet sind
                        {
                            RegisterType(type);
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
