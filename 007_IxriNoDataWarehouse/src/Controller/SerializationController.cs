/*
 * Converts objects to and from byte arrays with BinaryFormatter; ByteArrayToObject<T> reverses
 * ObjectToByteArray and returns default(T) for null, empty or unreadable input.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using CyraRex.DataWarehouse.Config;

namespace IxriNo.DataWarehouse.Controller
{
    public class SerializationController
    {
        public static byte[] ObjectToByteArray(object obj)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Converts an byte array into an object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arrBytes"></param>
        /// <returns>Converted object or default(T) in case of failure.</returns>
        public static T ByteArrayToObject<T>(byte[] arrBytes)
        {
            try
            {
                if (arrBytes == null || arrBytes.Length == 0)
                    return default(T);

                using (var memStream = new MemoryStream())
                {
                    // Type resolution during deserialization goes through a KnownTypesBinder built
                    // from the requested type T.
                    var binForm = new BinaryFormatter { Binder = new KnownTypesBinder(typeof(T)) };
                    memStream.Write(arrBytes, 0, arrBytes.Length);
                    // Writing left the position at the end, and Deserialize reads from the current
                    // position, so the stream must be rewound first.
                    memStream.Seek(0, SeekOrigin.Begin);

                    return (T)binForm.Deserialize(memStream);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a payload that cannot be cast to T, is logged and turned
                // into default(T).
                ex.Log();
                return default(T);
            }
        }
    }
}
