using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MS.Data.Entity;

namespace MS.Data.Extensions
{
    /// <summary>
    /// The list framing the entities use: an Int32 count (0 for a null or empty list), then each
    /// item as an Int32 length and its bytes. A null item is written as length 0 and skipped on
    /// read.
    /// </summary>
    public static class BinaryListExtensions
    {
        public static void WriteList<T>(this BinaryWriter writer, List<T> list) where T : SerializableEntity
        {
            if (list == null || list.Count == 0)
            {
                writer.Write(0);
                return;
            }

            writer.Write(list.Count);
            foreach (T item in list)
            {
                if (item == null)
                {
                    writer.Write(0);
                    continue;
                }

                byte[] bytes = item.Serialize();
                writer.Write(bytes.Length);
                writer.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Always returns a new list, never null. Items are read with T's own static Deserialize.
        /// </summary>
        public static List<T> ReadList<T>(this BinaryReader reader) where T : SerializableEntity
        {
            var list = new List<T>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int length = reader.ReadInt32();
                if (length > 0)
                    list.Add((T)DeserializeEntity(typeof(T), reader.ReadBytes(length)));
            }

            return list;
        }

        internal static object DeserializeEntity(Type type, byte[] bytes)
        {
            MethodInfo method = type.GetMethod("Deserialize", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(byte[]) }, null);
            if (method == null) throw new Exception($"{type} has no static Deserialize(byte[])");
            return method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { bytes }, null);
        }
    }
}
