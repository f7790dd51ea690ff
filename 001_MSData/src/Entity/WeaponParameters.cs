/*
 * Packs a weapon's id, class, damage, critical-hit, range, clip, timing and projectile values into
 * a fixed record and reads it back field by field. Nothing marks the fields, so the write order in
 * Serialize and the read order in Deserialize must stay identical. A new field must go in at the
 * same place in both.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// Gun of a plane, or the weapon an ability fires. FireRate is shots per second.
    /// </summary>
    [Serializable]
    public class WeaponParameters : PlaneParametersBase
    {
        public int Id { get; set; }
        public WeaponClass WeaponClass { get; set; }
        public int Damage { get; set; }
        public byte CriticalHitChance { get; set; }
        public byte CriticalHitValue { get; set; }
        public int Range { get; set; }
        public ushort ClipSize { get; set; }
        public float FireRate { get; set; }
        public float ReloadTime { get; set; }
        public byte ProjectileCone { get; set; }
        public float ProjectileSpeed { get; set; }
        public float ProjectileGravity { get; set; }
        public float ProjectileExplosionRadius { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Only the properties declared here are written. There are eight four-byte fields
                // (Id, Damage, Range and the five floats), four one-byte fields and the two-byte
                // ClipSize, 38 bytes in all.
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                // Only the low byte of WeaponClass's value is written, and Deserialize casts it
                // back.
                writer.Write((byte)WeaponClass);
                writer.Write(Damage);
                writer.Write(CriticalHitChance);
                writer.Write(CriticalHitValue);
                writer.Write(Range);
                writer.Write(ClipSize);
                writer.Write(FireRate);
                writer.Write(ReloadTime);
                writer.Write(ProjectileCone);
                writer.Write(ProjectileSpeed);
                writer.Write(ProjectileGravity);
                writer.Write(ProjectileExplosionRadius);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static WeaponParameters Deserialize(byte[] param)
        {
            // A buffer under 38 bytes makes a read throw EndOfStreamException, which this method
            // does not wrap; bytes after the last field are ignored.
            WeaponParameters target = new WeaponParameters();

            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                target.Id = reader.ReadInt32();
                target.WeaponClass = (WeaponClass)reader.ReadByte();
                target.Damage = reader.ReadInt32();
                target.CriticalHitChance = reader.ReadByte();
                target.CriticalHitValue = reader.ReadByte();
                target.Range = reader.ReadInt32();
                target.ClipSize = reader.ReadUInt16();
                target.FireRate = reader.ReadSingle();
                target.ReloadTime = reader.ReadSingle();
                target.ProjectileCone = reader.ReadByte();
                target.ProjectileSpeed = reader.ReadSingle();
                target.ProjectileGravity = reader.ReadSingle();
                target.ProjectileExplosionRadius = reader.ReadSingle();

                return target;
            }
        }
    }
}
