/*
 * Stores a setting's name and text value and converts that text to int, float or bool on demand.
 * Serialize writes both strings and Deserialize reads them back in the same order.
 */
using System;
using System.Globalization;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// A named game setting (names in ParameterNames), kept as text and read through the typed
    /// getters; numbers use the invariant culture.
    /// </summary>
    [Serializable]
    public class GlobalParameter : SerializableEntity
    {
        public string Name { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Throws FormatException when Value is not a whole number, for example "2.5", and
        /// OverflowException beyond the Int32 range.
        /// </summary>
        public int GetIntValue()
        {
            return int.Parse(Value, CultureInfo.InvariantCulture);
        }

        public string GetStringValue()
        {
            return Value;
        }

        /// <summary>
        /// For example, "2.5" parses to 2.5 even where the local decimal separator is a comma.
        /// </summary>
        public float GetFloatValue()
        {
            return float.Parse(Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Accepts "True" or "false" in any letter case, with surrounding spaces. Values such as
        /// "1" or "yes" throw FormatException.
        /// </summary>
        public bool GetBoolValue()
        {
            return bool.Parse(Value);
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // Both strings must be non-null, since BinaryWriter throws on a null string.
                writer.Write(Name);
                writer.Write(Value);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static GlobalParameter Deserialize(byte[] param)
        {
            try
            {
                GlobalParameter target = new GlobalParameter();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Name = reader.ReadString();
                    target.Value = reader.ReadString();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("GlobalParameter deserialization error", e);
            }
        }
    }
}
