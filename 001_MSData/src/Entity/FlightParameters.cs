/*
 * Holds the flight tuning values for a plane: speeds, gravity compensation, friction, pull, roll,
 * stalling and collision damage. Serialize writes the Id followed by fifteen floats into a packed
 * 64-byte little-endian record, and Deserialize reads them back in the same order. The record
 * carries no field names or version marker, so adding, removing or reordering a property means
 * changing both methods together, or older records will be read into the wrong fields.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// Marked Serializable for runtime serialization, while the game's own binary format comes from
    /// overriding the base Serialize.
    /// </summary>
    [Serializable]
    public class FlightParameters: PlaneParametersBase
    {
        public int Id { get; set; }
        public float RotationSpeed { get; set; }
        public float MaxSpeed { get; set; }
        public float MinSpeed { get; set; }
        public float CompensatedGravity { get; set; }
        public float UpDirectionGravityCompensation { get; set; }
        public float AirFriction { get; set; }
        public float HorizontalPull { get; set; }
        public float BarrelRollSpeed { get; set; }
        public float StallingHeight { get; set; }
        public float CollisionDamageSelfFoe { get; set; }
        public float CollisionDamageSelfBuilding { get; set; }
        public float CollisionDamageFoeMin { get; set; }
        public float CollisionDamageFoeMax { get; set; }
        public float CollisionDamageBuilding { get; set; }
        public float StallingAngleModifier { get; set; }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                // The Id takes 4 bytes and each of the 15 float fields takes 4 more, giving 4 +
                // 15×4 = 64 bytes.
                bw.Write(Id);
                bw.Write(RotationSpeed);
                bw.Write(MaxSpeed);
                bw.Write(MinSpeed);
                bw.Write(CompensatedGravity);
                bw.Write(UpDirectionGravityCompensation);
                bw.Write(AirFriction);
                bw.Write(HorizontalPull);
                bw.Write(BarrelRollSpeed);
                bw.Write(StallingHeight);
                bw.Write(CollisionDamageSelfFoe);
                bw.Write(CollisionDamageSelfBuilding);
                bw.Write(CollisionDamageFoeMin);
                bw.Write(CollisionDamageFoeMax);
                bw.Write(CollisionDamageBuilding);
                bw.Write(StallingAngleModifier);

                // Pushes any buffered bytes into the stream before ToArray copies them out.
                bw.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads the 64-byte record in exactly the order Serialize wrote it; a shorter buffer
        /// throws EndOfStreamException and bytes after the last float are ignored.
        /// </summary>
        public static FlightParameters Deserialize(byte[] param)
        {
            FlightParameters ItemParam = new FlightParameters();
            using (var ms = new MemoryStream(param))
            using (BinaryReader br = new BinaryReader(ms))
            {
                // The Id must come first because every later field's offset depends on it taking 4
                // bytes.
                ItemParam.Id = br.ReadInt32();
                ItemParam.RotationSpeed = br.ReadSingle();
                ItemParam.MaxSpeed = br.ReadSingle();
                ItemParam.MinSpeed = br.ReadSingle();
                ItemParam.CompensatedGravity = br.ReadSingle();
                ItemParam.UpDirectionGravityCompensation = br.ReadSingle();
                ItemParam.AirFriction = br.ReadSingle();
                ItemParam.HorizontalPull = br.ReadSingle();
                ItemParam.BarrelRollSpeed = br.ReadSingle();
                ItemParam.StallingHeight = br.ReadSingle();
                ItemParam.CollisionDamageSelfFoe = br.ReadSingle();
                ItemParam.CollisionDamageSelfBuilding = br.ReadSingle();
                // The minimum and maximum foe collision damage are read separately, and no check
                // here ensures the minimum is not larger.
                ItemParam.CollisionDamageFoeMin = br.ReadSingle();
                ItemParam.CollisionDamageFoeMax = br.ReadSingle();
                ItemParam.CollisionDamageBuilding = br.ReadSingle();
                ItemParam.StallingAngleModifier = br.ReadSingle();
                return ItemParam;
            }
        }
    }
}
