using System;
using System.Collections.Generic;
using System.IO;

namespace MS.Data.Entity.Stats
{
    /// <summary>
    /// An analytics event that the server hands to the client along with a response. Each
    /// parameter is written as its key, an EventParameterType byte and the value.
    /// </summary>
    [Serializable]
    public class Stat : SerializableEntity
    {
        public string Name { get; set; } = "";
        public string AdjustToken { get; set; } = "";
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Throws for a value of a type that EventParameterType does not list.
        /// </summary>
        public EventParameterType GetParameterType(string key)
        {
            object value = Parameters[key];
            if (value is string) return EventParameterType.String;
            if (value is float) return EventParameterType.Float;
            if (value is int) return EventParameterType.Int;
            if (value is ushort) return EventParameterType.Ushort;
            if (value is DateTime) return EventParameterType.DateTime;
            if (value is byte) return EventParameterType.Byte;
            throw new Exception($"Stat parameter {key} has unsupported type {value?.GetType()}");
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Name);
                writer.Write(AdjustToken);
                writer.Write(Parameters.Count);
                foreach (KeyValuePair<string, object> parameter in Parameters)
                {
                    EventParameterType type = GetParameterType(parameter.Key);
                    writer.Write(parameter.Key);
                    writer.Write((byte)type);
                    switch (type)
                    {
                        case EventParameterType.String:
                            writer.Write((string)parameter.Value);
                            break;
                        case EventParameterType.Float:
                            writer.Write((float)parameter.Value);
                            break;
                        case EventParameterType.Int:
                            writer.Write((int)parameter.Value);
                            break;
                        case EventParameterType.Ushort:
                            writer.Write((ushort)parameter.Value);
                            break;
                        case EventParameterType.DateTime:
                            writer.Write(((DateTime)parameter.Value).ToBinary());
                            break;
                        case EventParameterType.Byte:
                            writer.Write((byte)parameter.Value);
                            break;
                    }
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static Stat Deserialize(byte[] param)
        {
            try
            {
                Stat target = new Stat();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Name = reader.ReadString();
                    target.AdjustToken = reader.ReadString();
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string key = reader.ReadString();
                        switch ((EventParameterType)reader.ReadByte())
                        {
                            case EventParameterType.String:
                                target.Parameters[key] = reader.ReadString();
                                break;
                            case EventParameterType.Float:
                                target.Parameters[key] = reader.ReadSingle();
                                break;
                            case EventParameterType.Int:
                                target.Parameters[key] = reader.ReadInt32();
                                break;
                            case EventParameterType.Ushort:
                                target.Parameters[key] = reader.ReadUInt16();
                                break;
                            case EventParameterType.DateTime:
                                target.Parameters[key] = DateTime.FromBinary(reader.ReadInt64());
                                break;
                            case EventParameterType.Byte:
                                target.Parameters[key] = reader.ReadByte();
                                break;
                        }
                    }

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Stat deserialization error", e);
            }
        }
    }
}
