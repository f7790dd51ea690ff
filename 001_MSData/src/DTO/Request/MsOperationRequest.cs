/*
 * Turns any request into bytes and back by reflection, so a subclass only declares properties.
 * Serialize and Deserialize both walk GetWireProperties, and WriteValue and ReadValue mirror each
 * other field by field, recursing into list items. The layout comes from the property names, so
 * renaming, adding or removing a property moves every later byte, and sender and receiver must
 * hold matching classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MS.Data.Entity;
using MS.Data.Extensions;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Base of every request. The requests only set properties, so the base writes them all: every
    /// public instance property with a getter and a setter, in ordinal name order, with the
    /// BinaryWriter encoding of its type. Strings, lists, entities and nullable values are led by
    /// a presence flag, so null round-trips. Enums are written as their underlying type, an
    /// entity as an Int32 length and its bytes, a list as an Int32 count and its items.
    /// </summary>
    [Serializable]
    public class MsOperationRequest
    {
        /// <summary>
        /// These codes are serialized like any other property, so a deserialized request gets them
        /// from the bytes rather than from a constructor.
        /// </summary>
        public byte OperationCode { get; set; }
        public short OperationSubCode { get; set; }
        public RequestDestination Destination { get; set; }
        /// <summary>
        /// Gameplay events leave this null, which costs them one false flag byte.
        /// </summary>
        public string EndPoint { get; set; }

        /// <summary>
        /// This is virtual, so a subclass may replace the reflected layout. The writer is flushed
        /// before ToArray so that every written byte is in the array.
        /// </summary>
        public virtual byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                foreach (PropertyInfo property in GetWireProperties(GetType()))
                    WriteValue(writer, property.PropertyType, property.GetValue(this));

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Each subclass's static Deserialize calls this with its own type.
        /// </summary>
        public static T Deserialize<T>(byte[] param) where T : MsOperationRequest
        {
            return (T)Deserialize(typeof(T), param);
        }

        /// <summary>
        /// Builds the request without running a constructor, then sets every written property.
        /// </summary>
        public static MsOperationRequest Deserialize(Type type, byte[] param)
        {
            // No constructor runs here, so property initializers are skipped too; FireteamMembers,
            // for example, holds only what the bytes say, null included. Every wire property is
            // assigned below, so none keeps its default value.
            MsOperationRequest request = (MsOperationRequest)RuntimeHelpers.GetUninitializedObject(type);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                // Properties are read in the order Serialize wrote them, so a short array throws
                // EndOfStreamException partway through.
                foreach (PropertyInfo property in GetWireProperties(type))
                    property.SetValue(request, ReadValue(reader, property.PropertyType));
            }

            return request;
        }

        /// <summary>
        /// Ordinal order keeps the layout independent of culture and of the order in which
        /// reflection returns properties. Get-only properties such as IsPositionSet, and indexers,
        /// are skipped.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetWireProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.Name, StringComparer.Ordinal);
        }

        private static void WriteValue(BinaryWriter writer, Type type, object value)
        {
            // Reference types and Nullable<T> get a one-byte presence flag. Plain value types,
            // enums and Guid included, are always written without one.
            if (!type.IsValueType || Nullable.GetUnderlyingType(type) != null)
            {
                writer.Write(value != null);
                if (value == null) return;
                // From here on, type is the non-nullable type, so an int? is written after its
                // flag as a plain Int32.
                type = Nullable.GetUnderlyingType(type) ?? type;
            }

            // An entity is framed with its length because only the entity knows its own layout; a
            // Position, for example, writes the length 12 and then its 12 bytes.
            if (value is SerializableEntity entity)
            {
                byte[] bytes = entity.Serialize();
                writer.Write(bytes.Length);
                writer.Write(bytes, 0, bytes.Length);
                return;
            }

            if (value is IList list)
            {
                // For a List<T>, the count is followed by each item written as T, so
                // reference-type items carry their own presence flag.
                writer.Write(list.Count);
                foreach (object item in list)
                    WriteValue(writer, type.GetGenericArguments()[0], item);
                return;
            }

            if (value is Guid guid)
            {
                // A Guid is always 16 bytes, so no length is written.
                writer.Write(guid.ToByteArray());
                return;
            }

            // An enum reports the type code of its underlying type, and a boxed enum unboxes to it.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: writer.Write((bool)value); break;
                case TypeCode.Byte: writer.Write((byte)value); break;
                case TypeCode.Int16: writer.Write((short)value); break;
                case TypeCode.UInt16: writer.Write((ushort)value); break;
                case TypeCode.Int32: writer.Write((int)value); break;
                case TypeCode.UInt32: writer.Write((uint)value); break;
                case TypeCode.Single: writer.Write((float)value); break;
                case TypeCode.String: writer.Write((string)value); break;
                // Anything else, such as long, double, DateTime or an enum backed by long, throws
                // NotSupportedException during serialization.
                default: throw new NotSupportedException($"Request property type {type} is not supported");
            }
        }

        private static object ReadValue(BinaryReader reader, Type type)
        {
            if (!type.IsValueType || Nullable.GetUnderlyingType(type) != null)
            {
                // A false flag yields null, which SetValue stores in the reference or nullable
                // property.
                if (!reader.ReadBoolean()) return null;
                type = Nullable.GetUnderlyingType(type) ?? type;
            }

            // The Int32 length is read first, then exactly that many bytes, and building the
            // entity is left to BinaryListExtensions.DeserializeEntity.
            if (typeof(SerializableEntity).IsAssignableFrom(type))
                return BinaryListExtensions.DeserializeEntity(type, reader.ReadBytes(reader.ReadInt32()));

            if (typeof(IList).IsAssignableFrom(type))
            {
                // Activator.CreateInstance needs a public parameterless constructor, which List<T>
                // has; the list is then filled item by item in written order.
                IList list = (IList)Activator.CreateInstance(type);
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    list.Add(ReadValue(reader, type.GetGenericArguments()[0]));
                return list;
            }

            if (type == typeof(Guid)) return new Guid(reader.ReadBytes(16));

            object value;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: value = reader.ReadBoolean(); break;
                case TypeCode.Byte: value = reader.ReadByte(); break;
                case TypeCode.Int16: value = reader.ReadInt16(); break;
                case TypeCode.UInt16: value = reader.ReadUInt16(); break;
                case TypeCode.Int32: value = reader.ReadInt32(); break;
                case TypeCode.UInt32: value = reader.ReadUInt32(); break;
                case TypeCode.Single: value = reader.ReadSingle(); break;
                case TypeCode.String: value = reader.ReadString(); break;
                default: throw new NotSupportedException($"Request property type {type} is not supported");
            }

            // For an enum property, the switch read the underlying integer, and Enum.ToObject
            // turns it back into the enum so that SetValue accepts it; a byte-backed enum read as
            // 3 becomes that enum's value 3.
            return type.IsEnum ? Enum.ToObject(type, value) : value;
        }
    }
}
