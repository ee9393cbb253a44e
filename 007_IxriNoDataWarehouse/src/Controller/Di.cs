/*
 * Keeps one process-wide map from a requested type to a DiBinding and resolves requests through
 * it. Get hands each lookup to the binding, which returns a stored instance or builds a new one.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public static class Di
    {
        private static Dictionary<Type, DiBinding> bindings = new Dictionary<Type, DiBinding>();

        public static DiBinding BindAsPrototype<T>(Type strongType)
        {
            var binding = new DiBinding
            {
                StrongType = strongType
            };
            // Dictionary.Add throws if T is already bound, whereas BindAsSingleton replaces an
            // existing binding.
            bindings.Add(typeof(T), binding);
            return binding;
        }
        public static DiBinding BindAsSingleton<T>(object singleton)
        {
            var binding = new DiBinding
            {
                Singleton = singleton
            };
            if(bindings.ContainsKey(typeof(T)))
            {
                bindings.Remove(typeof(T));
            }
            bindings.Add(typeof(T), binding);
            return binding;
        }

        public static T Get<T>()
        {
            if (bindings.ContainsKey(typeof(T)))
            {
                return bindings[typeof(T)].Get<T>();
            }
            // An unbound type yields null or zero rather than an error.
            return default;
        }
    }
}
