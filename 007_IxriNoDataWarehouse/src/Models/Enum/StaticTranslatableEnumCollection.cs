using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Static front for one shared TranslatableEnumCollection per T. All callers of the same T see
    /// the same registry.
    /// </summary>
    public class StaticTranslatableEnumCollection<T> : SingletonBase<TranslatableEnumCollection<T>> where T : TranslatableEnum
    {
        /// <summary>
        /// Register a static object in the Collection
        /// </summary>
        /// <param name="type">the new static object</param>
        public static void RegisterObject(T type)
        {
            Instance.RegisterObject(type);
        }


        /// <summary>
        /// Unregister the static object
        /// </summary>
        /// <param name="type"></param>
        public static void UnregisterObject(T type)
        {
            Instance.UnregisterObject(type);
        }


        /// <summary>
        /// get static object by value
        /// </summary>
        /// <param name="i">number value</param>
        /// <returns>static object</returns>
        public static T GetObject(int i)
        {
            return Instance.GetObject(i);
        }

        /// <summary>
        /// returns the static objects
        /// </summary>
        /// <returns>the static objects</returns>
        public static List<T> GetObjects(List<T> exclude = null)
        {
            // Copies the list, so callers can change the result without touching the registry.
            var list = Instance.Objects.ToList();

            if (exclude != null)
            {
                // Exclusion compares by equality, which is reference equality unless T overrides
                // Equals.
                list.RemoveAll(o => exclude.Contains(o));
            }

            return list;
        }

        /// <summary>
        /// The setter does nothing, so assignments are silently ignored.
        /// </summary>
        public static List<T> Objects { get => Instance.Objects; set { } }
    }
}
