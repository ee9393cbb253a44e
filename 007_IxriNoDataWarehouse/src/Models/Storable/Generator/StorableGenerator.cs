/*
 * Reflection-based loading and saving of storable objects through stored procedures. Load queues a
 * procedure called with the object's Hashcode and fills the object from each returned row. Filling
 * uses the object's own reader method when it implements IStorableAutomatic<T1>, otherwise
 * DefinitionReadDataReader. ExecuteNonQuery turns every StorableProperty-marked property into a
 * command parameter, lets an optional callback add to the command, then executes it.
 */
using System;
using System.Data;
using System.Reflection;
using DatabaseApi.Adapter;                           
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
    public class StorableGenerator<T1> where T1 : IStorable
    {
        public static void Load(Database client, string procedureName, T1 objectToLoad)
        {
            client.QueueDbStoredProcCommand(procedureName, delegate(IDbCommand command)
             {
                 // The object's Hashcode is the only parameter sent.
                 command.Parameters.Add(client.CreateParameter("@hashcode", objectToLoad.Hashcode));
                 // The reader is disposed when the delegate finishes. Every row is applied to the
                 // same object, so with several rows the last row's values win.
                 using var sentenceReader = command.ExecuteReader();
                 while (sentenceReader.Read())
                 {
                     if (objectToLoad is IStorableAutomatic<T1> activityCategory)
                         activityCategory.DefinitionReadDataReader(sentenceReader);
                     else
                         DefinitionReadDataReader(sentenceReader, objectToLoad);
                 }

             }
            );
        }
        /// <summary>
        /// Reads public properties of the static type T1, not the runtime type, and only those
        /// marked StorableProperty. Each property reads the column whose name equals the property
        /// name. Only bool, string, DateTime, DateTime?, byte[], decimal, int, float and long are
        /// handled, and at most one branch matches a property. Properties of any other type are
        /// left unchanged.
        /// </summary>
        public static void DefinitionReadDataReader(IDataReader reader, T1 objectToFill)
        {
            foreach (var prop in typeof(T1).GetProperties())
            {
                StorableProperty? ssProperty = prop.GetCustomAttribute<StorableProperty>();

                if (ssProperty != null) //Taking considering that the property is boolean
                {
                    if (prop.PropertyType == typeof(bool))
                    {
                        prop.SetValue(objectToFill, reader.ToBool(prop.Name));
                    }
                }
                if (ssProperty != null) //Taking considering that the property is string
                {
                    if (prop.PropertyType == typeof(string))
                    {
                        prop.SetValue(objectToFill, reader.ToString(prop.Name));
                    }
                }
                if (ssProperty != null) //Taking considering that the property is DateTime
                {
                    if (prop.PropertyType == typeof(DateTime))
                    {
                        prop.SetValue(objectToFill, reader.ToDateTime(prop.Name));
                    }
                }
                if (ssProperty != null) //Taking considering that the property is nullable DateTime
                {
                    if (prop.PropertyType == typeof(DateTime?))
                    {
                        prop.SetValue(objectToFill, reader.ToNullableDateTime(prop.Name));
                    }
                }
                if (ssProperty != null) //Taking considering that the property is byte[]
                {
                    if (prop.PropertyType == typeof(byte[]))
                    {
                        prop.SetValue(objectToFill, reader.ToByteArray(prop.Name));
                    }
                }
                if (ssProperty != null) //Taking considering that the property is decimal
                {
                    if (prop.PropertyType == typeof(decimal))
                    {
                        prop.SetValue(objectToFill, reader.ToDecimal(prop.Name));
                    }
                }
                if (ssProperty != null) //Taking considering that the property is int
                {
                    if (prop.PropertyType == typeof(int))
                    {
                        prop.SetValue(objectToFill, reader.ToInt32(prop.Name));
                    }
                }

                
                if (ssProperty != null) //Taking considering that the property is float
                {
                    if (prop.PropertyType == typeof(float))
                    {
                        prop.SetValue(objectToFill, reader.ToFloat(prop.Name));
                    }
                }
                if (ssProperty != null) //Taking considering that the property is long
                {
                    if (prop.PropertyType == typeof(long))
                    {
                        prop.SetValue(objectToFill, reader.ToLong(prop.Name));
                    }
                }

            }
        }

        /// <summary>
        /// Parameter names are "@" followed by prop.Name.FirstToLower(), with the raw property
        /// value passed as-is.
        /// </summary>
        public static void ExecuteNonQuery(Database client, string procedureName, T1 objectToSend, Action<Database, IDbCommand, T1> CustomFill=null)
        {
            client.QueueDbStoredProcCommand(procedureName, delegate(IDbCommand command)
             {
                 foreach (var prop in typeof(T1).GetProperties())
                 {
                     {
                         StorableProperty? sentenceProperty = prop.GetCustomAttribute<StorableProperty>();
                         if (sentenceProperty != null)
                             command.Parameters.Add(client.CreateParameter(string.Format("@{0}", prop.Name.FirstToLower()), prop.GetValue(objectToSend)));
                     }
                 }
                 // CustomFill runs after the automatic parameters are added, so it can add more
                 // parameters or change the command just before it executes.
                 if(CustomFill != null)
                     CustomFill(client, command, objectToSend);
                 command.ExecuteNonQuery();
             }
            );
        }
    }
}
