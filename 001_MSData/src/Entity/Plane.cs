/*
 * Holds a plane record and turns it into a flat byte array and back. Serialize writes a short
 * header, then the four parameter objects as length-prefixed blobs, then the remaining scalar
 * fields. Deserialize reads exactly that sequence back, so the two methods must always change
 * together. Enums are sent as single bytes, and strings use BinaryWriter's length-prefixed form. A
 * small extension method lets callers require that a parameter object is present.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class Plane : SerializableEntity
    {
        public int Id { get; set; }
        public byte Tier { get; set; }
        public Manufacturer Manufacturer { get; set; }
        public PlaneClass PlaneClass { get; set; }
        public string UiName { get; set; }
        public string ServiceName { get; set; }
        public int ModelId { get; set; }
        public byte PlaneLevel { get; set; }
        public int BodyParametersId { get; set; }
        public int FlightParametersId { get; set; }
        public int WeaponParametersId { get; set; }
        public int AbilityParametersId { get; set; }
        public byte UpgradeSlots { get; set; }
        /// <summary>
        /// Sent as two bytes; Deserialize shows how a value above 32767 survives the signed read.
        /// </summary>
        public UInt16 EvolveCards { get; set; }
        public Currency EvolveCurrency { get; set; }
        public int EvolvePrice { get; set; }
        public Currency RepairCurrency { get; set; }
        public int RepairPrice { get; set; }
        public int RepairSeconds { get; set; }
        public Rarity Rarity { get; set; }
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Nested parameter objects. Each may be null, and Serialize records a null one as a zero
        /// length.
        /// </summary>
        public BodyParameters BodyParameters { get; set; }
        public FlightParameters FlightParameters { get; set; }
        public WeaponParameters WeaponParameters { get; set; }
        public AbilityParameters AbilityParameters { get; set; }


        /// <summary>
        /// The write order is the wire format and does not follow the order the properties are
        /// declared in; for example, Manufacturer goes near the end. UiName and ServiceName must
        /// not be null, because BinaryWriter rejects null strings.
        /// </summary>
        public override byte[] Serialize()
        {
            using(var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Id);
                writer.Write(Tier);
                writer.Write((byte)PlaneClass);
                writer.Write(UiName);
                writer.Write(ServiceName);

                // Each parameter block is an Int32 byte count followed by that many bytes, and a
                // null object is written as count 0 with no body. For example, a 24-byte body
                // takes 28 bytes in the stream.
                if(BodyParameters != null)
                {
                    var bytes = BodyParameters.Serialize();
                    writer.Write(bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    writer.Write(0);
                }

                if (FlightParameters != null)
                {
                    var bytes = FlightParameters.Serialize();
                    writer.Write(bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    writer.Write(0);
                }

                if (WeaponParameters != null)
                {
                    var bytes = WeaponParameters.Serialize();
                    writer.Write(bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    writer.Write(0);
                }

                if (AbilityParameters != null)
                {
                    var bytes = AbilityParameters.Serialize();
                    writer.Write(bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    writer.Write(0);
                }

                // Scalar tail. Each enum is cast to a byte, so its value must stay within 0 to 255
                // to come back unchanged.
                writer.Write(ModelId);
                writer.Write(PlaneLevel);                
                writer.Write(BodyParametersId);
                writer.Write(FlightParametersId);
                writer.Write(WeaponParametersId);
                writer.Write(AbilityParametersId);
                writer.Write(UpgradeSlots);
                writer.Write(EvolveCards);
                writer.Write((byte)EvolveCurrency);
                writer.Write(EvolvePrice);
                writer.Write((byte)RepairCurrency);
                writer.Write(RepairPrice);
                writer.Write(RepairSeconds);
                writer.Write((byte)Manufacturer);
                writer.Write((byte)Rarity);               
                writer.Write(IsEnabled);

                writer.Flush();
                return stream.ToArray();
            }
            
        }

        /// <summary>
        /// Rebuilds a plane by reading fields in the order Serialize wrote them. If the array is
        /// too short, one of the fixed-size reads throws EndOfStreamException.
        /// </summary>
        public static Plane Deserialize(byte[] param)
        {
            var plane = new Plane();

            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                plane.Id = reader.ReadInt32();
                plane.Tier = reader.ReadByte();
                plane.PlaneClass = (PlaneClass) reader.ReadByte();
                plane.UiName = reader.ReadString();
                plane.ServiceName = reader.ReadString();

                // Only a positive count is read as a body. A count of zero leaves the property
                // null, so a parameter object that serialized to zero bytes also comes back null.
                var length = reader.ReadInt32();
                if (length > 0)
                {
                    var bytes = reader.ReadBytes(length);
                    plane.BodyParameters = BodyParameters.Deserialize(bytes);
                }

                length = reader.ReadInt32();
                if (length > 0)
                {
                    var bytes = reader.ReadBytes(length);
                    plane.FlightParameters = FlightParameters.Deserialize(bytes);
                }

                length = reader.ReadInt32();
                if (length > 0)
                {
                    var bytes = reader.ReadBytes(length);
                    plane.WeaponParameters = WeaponParameters.Deserialize(bytes);
                }

                length = reader.ReadInt32();
                if (length > 0)
                {
                    var bytes = reader.ReadBytes(length);
                    plane.AbilityParameters = AbilityParameters.Deserialize(bytes);
                }

                plane.ModelId = reader.ReadInt32();
                plane.PlaneLevel = reader.ReadByte();                
                plane.BodyParametersId = reader.ReadInt32();
                plane.FlightParametersId = reader.ReadInt32();
                plane.WeaponParametersId = reader.ReadInt32();
                plane.AbilityParametersId = reader.ReadInt32();
                plane.UpgradeSlots = reader.ReadByte();
                // The two bytes are read as signed and cast back in an unchecked context. For
                // example, 40000 is stored as 0x9C40, read as -25536, then cast back to 40000.
                plane.EvolveCards = (ushort)reader.ReadInt16();
                plane.EvolveCurrency = (Currency)reader.ReadByte();
                plane.EvolvePrice = reader.ReadInt32();
                plane.RepairCurrency = (Currency) reader.ReadByte();
                plane.RepairPrice = reader.ReadInt32();
                plane.RepairSeconds = reader.ReadInt32();
                plane.Manufacturer = (Manufacturer) reader.ReadByte();
                plane.Rarity = (Rarity)reader.ReadByte();
                plane.IsEnabled = reader.ReadBoolean();
                    
            }

            return plane;
        }
    }

	public static class PlaneParametersExtension
    {
	    /// <summary>
	    /// Returns the argument unchanged so it can be used inline, as in var p =
	    /// plane.FlightParameters.AssertNotNull(). A null argument throws a plain Exception whose
	    /// message names the type T.
	    /// </summary>
	    public  static T AssertNotNull<T>(this T parameters)
	    {
	        if (parameters == null)
	            throw new Exception(string.Format("Parameters ({0}) not set for plane", typeof(T)));

	        return parameters;
	    }
    }
}
