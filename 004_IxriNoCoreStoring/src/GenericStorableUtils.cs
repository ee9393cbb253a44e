/*
 * Reads the StorableClass, StorableProperty and ReferencableClass attributes by reflection and
 * turns them into the metadata behind MySQL queries: column lists, json_arrayagg subqueries for
 * collection properties, and the chain of tables for derived classes. GetPropertiesWithAttributes
 * is the hub: it classifies each property with GetTypeForProperty and compiles a setter, and its
 * list feeds GetFieldInfos, GetCollectionSubQueries and the column-name lookups. Results are
 * cached per type in concurrent dictionaries, and the attribute objects are mutated in place
 * (ForType, Parent, Type). LoadingOptions filter a cached list per call without changing it.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace IxriNo.Core.Storing
{
    public static class GenericStorableUtils
    {
        /// <summary>
        /// Only types that carry the attribute are stored, with their Parent links; non-storable
        /// types are reflected again on every call.
        /// </summary>
        private static ConcurrentDictionary<Type, StorableClass> _storableClassCache = new ConcurrentDictionary<Type, StorableClass>();
        /// <summary>
        /// Null results are stored too, so a type without ReferencableClass is reflected only once.
        /// </summary>
        private static ConcurrentDictionary<Type, ReferencableClass> _referencableClassCache = new ConcurrentDictionary<Type, ReferencableClass>();
        /// <summary>
        /// Unfiltered lists; callers given no options receive this same list instance, so it must
        /// not be modified.
        /// </summary>
        private static ConcurrentDictionary<Type, List<PropertyWithAttribute>> _storablePropertyCache = new ConcurrentDictionary<Type, List<PropertyWithAttribute>>();


        /// <summary>
        /// Because GetClassInfo looks up the attribute with inheritance, a type counts as storable
        /// when it or any ancestor carries StorableClass.
        /// </summary>
        public static bool IsGenericStorable(Type t)
        {
            return GetClassInfo(t) != null;
        }

        /// <summary>
        /// Gets all the field infos. Returns a List of QueryFieldInfo
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<QueryFieldInfo> GetFieldInfos(Type type, List<PropertyWithAttribute> pwas = null)
        {
            List<QueryFieldInfo> fieldInfos = new List<QueryFieldInfo>();

            var classInfo = GetClassInfo(type);

            if (pwas == null)
                pwas = GetPropertiesWithAttributes(type);

            foreach (var pwa in pwas)
            {
                if (pwa.SPAttribute != null)
                {
                    // The mode filter is repeated here because pwas may come from the caller.
                    // Exclusive keeps only properties declared on this very type and drops
                    // inherited ones; All keeps both.
                    if (classInfo.PropertyMode == StorableClass.GetPropertyMode.All
                        || (classInfo.PropertyMode == StorableClass.GetPropertyMode.Exclusive && pwa.PropertyInfo.DeclaringType == type))
                    {
                        // Collection properties are left out here; GetCollectionSubQueries
                        // produces their columns.
                        if (pwa.SPAttribute.Type == StorableProperty.StorableType.Direct
                            || pwa.SPAttribute.Type == StorableProperty.StorableType.Reference)
                        {
                            fieldInfos.Add(new QueryFieldInfo()
                            {
                                SourcePWA = pwa,
                                FieldName = GetPropertyColumnName(pwa.PropertyInfo, pwa.SPAttribute),
                                FromType = pwa.PropertyInfo.DeclaringType
                            });

                        }
                    }
                }
            }

            // Sorting by column name gives a stable order that does not depend on the order
            // reflection returns properties in.
            return fieldInfos.OrderBy((fn) => fn.FieldName).ToList();
        }

        /// <summary>
        /// Builds the sub queries that aggregate the collection properties. Returns a List of query strings
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<string> GetCollectionSubQueries(Type type, List<PropertyWithAttribute> pwas = null)
        {
            List<string> fieldInfos = new List<string>();

            var classInfo = GetClassInfo(type);

            if (pwas == null)
                pwas = GetPropertiesWithAttributes(type);

            int index = 0;

            foreach (var pwa in pwas.Where((pwa) => pwa.SPAttribute.Type == StorableProperty.StorableType.Collection))
            {
                if (pwa.SPAttribute != null)
                {
                    if (classInfo.PropertyMode == StorableClass.GetPropertyMode.All
                        || (classInfo.PropertyMode == StorableClass.GetPropertyMode.Exclusive && pwa.PropertyInfo.DeclaringType == type))
                    {
                        ReferencableClass rc = null;
                        // The element type is the first generic argument, or the array element type;
                        // a non-generic collection gives null here and s_class becomes null.
                        Type object_type = pwa.PropertyInfo.PropertyType.GetGenericArguments().FirstOrDefault() ?? pwa.PropertyInfo.PropertyType.GetElementType();
                        var s_class = GetClassInfo(object_type);


                        string fieldName = pwa.PropertyInfo.Name;
                        // The back-reference column defaults to the owner type's name plus its
                        // identifier: type Order with identifier Id gives OrderId.
                        string columnName = !string.IsNullOrEmpty(pwa.SPAttribute.ColumnOverrideName) ? pwa.SPAttribute.ColumnOverrideName : type.Name + classInfo.Identifier;
                        string selectField;
                        string tableName, whereCondition1;

                        // CrossTable reads child ids from the link table named on the attribute;
                        // otherwise the child's own table is queried.
                        if (pwa.SPAttribute.CollectionType == StorableProperty.CollectionDataType.CrossTable)
                        {
                            tableName = pwa.SPAttribute.TableName;
                            // A DeletedFlag of Deleted adds " AND Deleted = 0", so rows with the
                            // flag set are left out of the aggregate.
                            whereCondition1 = string.IsNullOrEmpty(pwa.SPAttribute.DeletedFlag) ? "" : " AND " + pwa.SPAttribute.DeletedFlag + " = 0";

                            if (s_class != null)
                            {
                                selectField = !string.IsNullOrEmpty(pwa.SPAttribute.ChildColumnOverrideName) ? pwa.SPAttribute.ChildColumnOverrideName : object_type.Name + s_class.Identifier;

                            }
                            else
                            {
                                rc = object_type?.GetCustomAttribute<ReferencableClass>();
                                // A child type with neither StorableClass nor ReferencableClass
                                // and no explicit child column emits no subquery, and index is not
                                // advanced.
                                if (rc == null && string.IsNullOrEmpty(pwa.SPAttribute.ChildColumnOverrideName))
                                    continue;
                                selectField = !string.IsNullOrEmpty(pwa.SPAttribute.ChildColumnOverrideName) ? pwa.SPAttribute.ChildColumnOverrideName : object_type.Name + rc.Identifier;
                            }
                        }
                        else
                        {
                            // Without a link table, the child's own table holds the back-reference
                            // column, and the child's identifier is aggregated.
                            tableName = s_class.TableName;
                            selectField = s_class.Identifier;
                            whereCondition1 = string.IsNullOrEmpty(s_class.DeletedFlag) ? "" : " AND " + s_class.DeletedFlag + " = 0";
                        }

                        // For Order (identifier Id) with a Lines collection of Line (table lines,
                        // identifier LineId) at index 0, this yields "(SELECT
                        // json_arrayagg(LineId) FROM lines T0 WHERE c0.Id=T0.OrderId  AND
                        // T0.OrderId IS NOT NULL ) AS Lines". The enclosing query must alias the
                        // owner's table as c0.
                        fieldInfos.Add($"(SELECT json_arrayagg({selectField}) FROM {tableName} T{index} " +
                            $"WHERE c0.{classInfo.Identifier}=T{index}.{columnName} {whereCondition1} " +
                            $"AND T{index}.{columnName} IS NOT NULL ) AS {fieldName}");

                        index = index + 1;
                    }
                }
            }

            // The sort compares whole strings that share the same prefix, so the order follows the
            // aggregated column name rather than the property name.
            return fieldInfos.OrderBy((fn) => fn).ToList();
        }

        /// <summary>
        /// Gets the Storable Class Information for a given type. Looks for inhertited classes as well as cached results
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static StorableClass GetClassInfo(Type type)
        {
            if (type == null)
                return null;

            if (_storableClassCache.ContainsKey(type))
                return _storableClassCache[type];

            // With inherit true, a type without its own attribute takes one from an ancestor, so
            // derived types are treated as storable.
            var classInfo = type.GetCustomAttribute<StorableClass>(true);

            if (classInfo != null)
            {
                // The attribute object is modified to remember its type; once cached, every later
                // caller sees this same object.
                classInfo.ForType = type;

                Type baseType = type.BaseType;

                // Parent is the direct base type's info. Because the lookup inherits, it is found
                // whenever any ancestor is storable, and the recursion stops at object.
                if (baseType != null && baseType != typeof(object))
                {
                    var parentClassInfo = GetClassInfo(baseType);

                    if (parentClassInfo != null)
                    {
                        classInfo.Parent = parentClassInfo;
                    }
                }

                // TryAdd keeps whichever entry lands first if two threads resolve the same type at
                // once.
                _storableClassCache.TryAdd(type, classInfo);
            }

            return classInfo;
        }

        /// <summary>
        /// Gets the Storable Class Information for a given object's type. Looks for inhertited classes as well as cached results
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static StorableClass GetClassInfo(object obj)
        {
            // A null obj passes a null Type, which returns null.
            return GetClassInfo(obj?.GetType());
        }


        public static ReferencableClass GetReferencableClass(Type type)
        {
            if (_referencableClassCache.ContainsKey(type))
                return _referencableClassCache[type];

            var referencable_class_attribute = type.GetCustomAttribute<ReferencableClass>(true);
            _referencableClassCache.TryAdd(type, referencable_class_attribute);

            return referencable_class_attribute;
        }

        public static ReferencableClass GetReferencableClass(object obj)
        {
            // obj must not be null, since GetType is called on it directly.
            return GetReferencableClass(obj.GetType());
        }


        /// <summary>
        /// Takes a list of child objects and sets the value of a given property by path to a specific hashcode.
        /// </summary>
        /// <param name="children"></param>
        /// <param name="parentFieldName"></param>
        /// <param name="parentHashcode"></param>
        public static void SetParentHashcodeForSubStorables(IEnumerable<object> children, string parentFieldName, string parentHashcode)
        {
            // The sequence itself must not be null; null entries inside it are skipped by the
            // single-child overload.
            foreach (var child in children)
            {
                SetParentHashcodeForSubStorable(child, parentFieldName, parentHashcode);
            }
        }

        /// <summary>
        /// Takes a child object and sets the value of a given property by path to a specific hashcode.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="parentFieldName"></param>
        /// <param name="parentHashcode"></param>
        public static void SetParentHashcodeForSubStorable(object child, string parentFieldName, string parentHashcode)
        {
            if (child != null)
            {
                // This goes through SetPropertyByPath, so parentFieldName must name a property
                // directly on the child; an unknown name sets nothing.
                child.SetPropertyByPath(parentFieldName, parentHashcode);
            }
        }

        /// <summary>
        /// Gets the name of the column a given property.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="spAttribute"></param>
        /// <returns></returns>
        public static string GetPropertyColumnName(PropertyInfo property, StorableProperty spAttribute)
        {
            // The column name is resolved in this order: the explicit override, then for
            // references the property name plus the referenced type's identifier, otherwise the
            // bare property name.
            if (spAttribute != null && !string.IsNullOrEmpty(spAttribute.ColumnOverrideName))
                return spAttribute.ColumnOverrideName;

            if (spAttribute != null && spAttribute.Type == StorableProperty.StorableType.Reference)
            {
                var referencableType = GetReferencableClass(property.PropertyType);

                // Property Customer whose type declares identifier Id gives CustomerId. If the
                // type has no ReferencableClass, the ?. yields null and the column is just
                // Customer.
                return property.Name + referencableType?.Identifier;
            }

            return property.Name;
        }

        /// <summary>
        /// Gets all of the properties on a given object that have the StorableProperty attribute.
        /// </summary>
        /// <param name="objectToFill"></param>
        /// <returns></returns>
        public static List<PropertyWithAttribute> GetPropertiesWithAttributes(object objectToFill, LoadingOptions options = null)
        {
            return GetPropertiesWithAttributes(objectToFill.GetType(), options);
        }

        /// <summary>
        /// Gets all of the properties on a given type that have the StorableProperty attribute.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<PropertyWithAttribute> GetPropertiesWithAttributes(Type type, LoadingOptions options = null)
        {
            List<PropertyWithAttribute> storableProperties;

            // A cache hit skips reflection; options filter into a new list and leave the cached
            // one intact.
            if (_storablePropertyCache.TryGetValue(type, out storableProperties))
            {
                if (options == null)
                {
                    return storableProperties;
                }
                return storableProperties.Where(pwa => PropertyIncluded(pwa.PropertyInfo.Name, options)).ToList(); // Apply filtering
            }

            var classInfo = GetClassInfo(type);

            // Non-storable types return null rather than an empty list, and nothing is cached for
            // them.
            if (classInfo == null)
                return null;

            var propertiesWithAttribute = new List<PropertyWithAttribute>();

            foreach (var prop in type.GetProperties())
            {
                var attribute = prop.GetCustomAttribute<StorableProperty>();

                if (attribute != null)
                {
                    // Type is recomputed from the CLR property type, so any value set on the
                    // attribute declaration is replaced.
                    attribute.Type = GetTypeForProperty(prop);

                    if (classInfo.PropertyMode == StorableClass.GetPropertyMode.All
                        || (classInfo.PropertyMode == StorableClass.GetPropertyMode.Exclusive && prop.DeclaringType == type))
                    {
                        // Properties without a set accessor get a null Setter, so callers must
                        // check it before invoking.
                        Action<object, object> setter = prop.SetMethod != null ? BuildSetAccessor(prop.SetMethod) : null;

                        propertiesWithAttribute.Add(new PropertyWithAttribute()
                        {
                            PropertyInfo = prop,
                            SPAttribute = attribute,
                            Setter = setter
                        });
                    }
                }
            }

            // Cache the full list of properties (without filtering)
            _storablePropertyCache.TryAdd(type, propertiesWithAttribute);

            if (options == null)
            {
                return propertiesWithAttribute;
            }
            return propertiesWithAttribute.Where(pwa => PropertyIncluded(pwa.PropertyInfo.Name, options)).ToList(); // Apply filtering
        }

        public static object GetPropertyByColumnName(object obj, string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
                return null;

            // The result starts as obj itself, so an unmatched column or a non-storable object
            // returns the object passed in, not null.
            object retObj = obj;

            var properties = GetPropertiesWithAttributes(obj);

            if (properties != null)
            {
                foreach (var property in properties)
                {
                    // A property with an override matches only by that override. A reference
                    // property matches on its bare name here, not on the name-plus-identifier that
                    // GetPropertyColumnName produces.
                    if ((string.IsNullOrEmpty(property.SPAttribute.ColumnOverrideName) && property.PropertyInfo.Name == columnName)
                        || (!string.IsNullOrEmpty(property.SPAttribute.ColumnOverrideName) && property.SPAttribute.ColumnOverrideName == columnName))
                    {
                        retObj = property.PropertyInfo.GetValue(obj);
                        break;
                    }
                }
            }

            return retObj;
        }

        public static void SetPropertyByColumnName(object obj, string columnName, object value)
        {
            if (string.IsNullOrEmpty(columnName))
                return;

            var properties = GetPropertiesWithAttributes(obj);

            if (properties != null)
            {
                foreach (var property in properties)
                {
                    if ((string.IsNullOrEmpty(property.SPAttribute.ColumnOverrideName) && property.PropertyInfo.Name == columnName)
                        || (!string.IsNullOrEmpty(property.SPAttribute.ColumnOverrideName) && property.SPAttribute.ColumnOverrideName == columnName))
                    {
                        // The compiled setter casts value to the property type, so value must
                        // already have that type; null fails for a value-type property.
                        property.Setter(obj, value);
                        break;
                    }
                }
            }
        }

        private static Action<object, object> BuildSetAccessor(MethodInfo method)
        {
            // This compiles (o, v) => ((DeclaringType)o).setter((PropertyType)v) once, so later
            // assignments are direct calls rather than reflection Invoke.
            var obj = Expression.Parameter(typeof(object), "o");
            var value = Expression.Parameter(typeof(object));

            var expr =
                Expression.Lambda<Action<object, object>>(
                    Expression.Call(
                        Expression.Convert(obj, method.DeclaringType),
                        method,
                        Expression.Convert(value, method.GetParameters()[0].ParameterType)),
                    obj,
                    value);

            return expr.Compile();
        }

        public static bool PropertyIncluded(string name, LoadingOptions options)
        {
            if (options == null)
                return true;

            // A null or empty LoadProperties means every name is included; a name in
            // SkipLoadProperties is excluded even when it is also listed. Load [A, B] with Skip
            // [B] keeps only A.
            bool include = options.LoadProperties == null || options.LoadProperties.Count == 0 || options.LoadProperties.Contains(name);
            bool skip = options.SkipLoadProperties == null || options.SkipLoadProperties.Count == 0 || !options.SkipLoadProperties.Contains(name);

            return include && skip;
        }

        /// <summary>
        /// Returns the type of a property.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static StorableProperty.StorableType GetTypeForProperty(PropertyInfo property)
        {
            // byte[] implements ICollection, so it must be matched here first to be treated as a
            // Direct column. Unlisted scalars such as Guid or short fall through to Reference.
            if (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?) ||
                property.PropertyType == typeof(int) || property.PropertyType == typeof(int?) ||
                property.PropertyType == typeof(float) || property.PropertyType == typeof(float?) ||
                property.PropertyType == typeof(decimal) || property.PropertyType == typeof(decimal?) ||
                property.PropertyType == typeof(double) || property.PropertyType == typeof(double?) ||
                property.PropertyType == typeof(long) || property.PropertyType == typeof(long?) || property.PropertyType == typeof(string) ||
                property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?) ||
                property.PropertyType == typeof(byte[]) || property.PropertyType.IsEnum ||
                property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) && property.PropertyType.GenericTypeArguments[0].IsEnum || property.PropertyType == typeof(System.Drawing.Color))
            {
                return StorableProperty.StorableType.Direct;
            }
            else if (property.PropertyType.GetInterfaces().Contains(typeof(ICollection)))
            {
                return StorableProperty.StorableType.Collection;
            }
            else
            {
                return StorableProperty.StorableType.Reference;
            }
        }

        public static List<TableInfo> GetTableInfos(StorableClass storableClass)
        {
            List<TableInfo> tableInfos = new List<TableInfo>();

            // The recursion collects the class first and then its ancestors. Reversing puts the
            // root first, so Manager : Employee : Person becomes [Person, Employee, Manager],
            // numbered 0, 1 and 2.
            BuildTableInfos(storableClass, tableInfos);

            tableInfos.Reverse();

            for (int i = 0; i < tableInfos.Count; i++)
            {
                tableInfos[i].TableNumber = i;
            }

            return tableInfos;
        }

        private static void BuildTableInfos(StorableClass storableClass, List<TableInfo> tableInfos)
        {
            if (storableClass == null)
                return;

            tableInfos.Add(new TableInfo()
            {
                ForType = storableClass.ForType,
                StorableClass = storableClass,
                TableName = storableClass.TableName,
                Identifier = storableClass.Identifier,
                BaseIdentifier = storableClass.BaseIdentifier
            });

            // A SingleTable class ends the walk, so its ancestors add no entries; other table
            // types continue up Parent until it is null.
            if (storableClass.TableType != StorableClass.DatabaseTableType.SingleTable)
            {
                BuildTableInfos(storableClass.Parent, tableInfos);
            }
        }
    }
}
