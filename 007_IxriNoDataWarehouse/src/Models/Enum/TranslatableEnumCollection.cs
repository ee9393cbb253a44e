using System.Collections.Generic;
using System.Linq;
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TranslatableEnumCollection<T> where T : TranslatableEnum
    {

        public List<T> Objects { get; set; }

        public TranslatableEnumCollection()
        {
            Objects = new List<T>();
        }

        /// <summary>
        /// returns an object from the collection by value
        /// </summary>
        /// <param name="numericValue">the objects value</param>
        /// <returns>the object with the given value or null if value doesn't exist</returns>
        public T GetObject(int numericValue)
        {
            // Null entries are skipped. If two entries share a number, the first one registered
            // wins.
            return Objects.FirstOrDefault(obj => obj != null && obj.NumericValue == numericValue);
        }

        /// <summary>
        /// Register a static object in the Collection
        /// </summary>
        /// <param name="type">the new static object</param>
        public void RegisterObject(T type)
        {
            // The Objects setter is public, so Objects may have been set to null from outside. In
            // that case it is recreated here.
            if (Objects == null)
            {
                Objects = new List<T>();
            }

            // Duplicates are ignored, so registering the same object twice keeps a single entry.
            if (!Objects.Contains(type))
            {
                Objects.Add(type);
            }
        }

        /// <summary>
        /// Unregister the static object
        /// </summary>
        /// <param name="type"></param>
        public void UnregisterObject(T type)
        {
            // Unregistering an object that is absent, or when Objects is null, does nothing.
            if (Objects != null && Objects.Contains(type))
            {
                Objects.Remove(type);
            }
        }

    }
}
