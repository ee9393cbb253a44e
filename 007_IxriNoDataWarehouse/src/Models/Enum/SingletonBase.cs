/*
 * Keeps one lazily built instance for each type argument T, created on the first read of Instance.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public abstract class SingletonBase<T> where T : class
    {
        private static readonly Lazy<T> sInstance = new Lazy<T>(CreateInstance);

        public static T Instance {
            get { return sInstance.Value; }
        }

        private static T CreateInstance()
        {
            // Passing true allows a non-public parameterless constructor.
            return Activator.CreateInstance(typeof(T), true) as T;
        }
    }
}
