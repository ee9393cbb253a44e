/*
 * Holds how one type is resolved, with a stored instance taking precedence over a type to
 * construct.
 */
using System;

namespace IxriNo.DataWarehouse.Controller
{
    public class DiBinding
    {
        public object Singleton;
        public Type StrongType;

        public void AsSingleton(object obj)
        {
            Singleton = obj;
        }

        public T Get<T>()
        {
            if(Singleton != null)
            {
                return (T)Singleton;
            }

            if(StrongType != null)
            {
                // Needs a public parameterless constructor, and each call creates a new instance.
                return (T)Activator.CreateInstance(StrongType);
            }

            ExceptionLog.Log(string.Format("Tried to get DI of type '{0}', no type assigned", typeof(T).FullName), null);

            return default;

        }
    }
}
