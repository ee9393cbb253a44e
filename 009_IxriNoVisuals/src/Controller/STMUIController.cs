using System;
using System.Collections.Generic;

namespace IxriNo.Visuals.Controller
{
  public class STMUIController
    {
        private static readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();

        /// <summary>
        /// A type that is already registered is ignored, so the first mapping for a type stays
        /// until it is unregistered.
        /// </summary>
        public static void RegisterUI(Type forType, Type uIType)
        {
            if (!_types.ContainsKey(forType))
            {
                _types.Add(forType, uIType);
            }
        }

        public static void UnRegisterUI(Type forType)
        {
            if (_types.ContainsKey(forType))
            {
                _types.Remove(forType);
            }
        }

        /// <summary>
        /// Returns the view of the first registered key that forType is assignable to (itself, a
        /// base type or an interface), in dictionary enumeration order, or null if none matches.
        /// </summary>
        public static Type GetUITypeForType(Type forType)
        {
            Type uiType = null;

            foreach (KeyValuePair<Type, Type> current in _types)
            {
                if (current.Key.IsAssignableFrom(forType))
                {
                    uiType = current.Value;
                    break;
                }
            }
            return uiType;
        }
    }
}
