using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace CyraRex.DataWarehouse.Config
{
    /// <summary>
    /// Set as a BinaryFormatter's Binder, lets it build only the types that an object of the given
    /// type is written with: that type, the types of its serialized fields, element and generic
    /// argument types, and the pairs and default comparer a Dictionary writes, all found
    /// recursively. Any other type in the data throws a SerializationException. Types are matched
    /// by name without their assembly, so data written under another runtime still reads.
    /// </summary>
    public class KnownTypesBinder : SerializationBinder
    {
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public KnownTypesBinder(Type writtenType)
        {
            Add(writtenType);
        }

        private void Add(Type type)
        {
            if (!_types.TryAdd(NameWithoutAssemblies(type.FullName), type))
                return;
            if (type.HasElementType)
                Add(type.GetElementType());
            if (type.IsGenericType)
            {
                Type[] arguments = type.GetGenericArguments();
                foreach (Type argument in arguments)
                    Add(argument);
                if (type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    Add(typeof(KeyValuePair<,>).MakeGenericType(arguments).MakeArrayType());
                    string comparer = typeof(IEquatable<>).MakeGenericType(arguments[0]).IsAssignableFrom(arguments[0]) ? "GenericEqualityComparer`1" : "ObjectEqualityComparer`1";
                    Add(typeof(object).Assembly.GetType("System.Collections.Generic." + comparer).MakeGenericType(arguments[0]));
                }
            }
            // The runtime's own types are followed only through their element and generic
            // argument types above; their fields are not what they write.
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
                for (Type declaring = type; declaring != null; declaring = declaring.BaseType)
                    foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsNotSerialized)
                            Add(field.FieldType);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (_types.TryGetValue(NameWithoutAssemblies(typeName), out Type type))
                return type;
            throw new SerializationException(string.Format("Type {0} ({1}) is not expected here.", typeName, assemblyName));
        }

        /// <summary>
        /// "List`1[[System.String, mscorlib, Version=...]]" becomes "List`1[[System.String]]".
        /// </summary>
        private static string NameWithoutAssemblies(string typeName)
        {
            return Regex.Replace(typeName, @", [^\[\]]*", string.Empty);
        }
    }
}
