/*
 * Reflection and ADO.NET helpers. GetPropertyByPath reads a dot-separated chain of properties,
 * SetPropertyByPath assigns a single named property, and CreateParameter builds a named, valued
 * command parameter.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using System.Reflection;

namespace IxriNo.Core.Storing.Controller
{
    public static class Extensions
    {
        public static object GetPropertyByPath(this object obj, string path)
        {
            if (string.IsNullOrEmpty(path) || obj == null)
                return null;

            var splitPath = path.Split('.');
            var currentObject = obj;

            foreach (var part in splitPath)
            {
                // GetProperty finds public properties only, so a step naming a non-public property
                // ends the walk with null.
                var property = currentObject.GetType().GetProperty(part);
                if (property != null)
                {
                    currentObject = property.GetGetMethod(true).Invoke(currentObject, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, null, null);
                }
                else
                    return null;

                // A null midway stops the walk, so "Owner.Name" with Owner null returns null
                // rather than throwing.
                if (currentObject == null)
                    return null;
            }

            return currentObject;
        }

        public static void SetPropertyByPath(this object obj, string path, object value)
        {
            var type = obj.GetType();
            // The path is matched as one property name, so a dotted string finds nothing; an
            // unknown name sets nothing and raises no error.
            var property = type.GetProperty(path);
            if (property != null)
            {
                property.SetValue(obj, value);
            }
        }

        public static IDbDataParameter CreateParameter(this IDbCommand command, string name, object value)
        {
            // IDbCommand.CreateParameter does not add the parameter to command.Parameters; the
            // caller must add the returned object.
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;

            return parameter;
        }
    }

}
