/*
 * Holds a plane body's identifier, health, stealth range and four armor values, and converts them
 * to and from a fixed 26-byte little-endian record. GetArmor picks the armor value for a weapon
 * class, and Serialize and Deserialize must keep the same field order for a record to round-trip.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class BodyParameters: PlaneParametersBase
    {
        public int Id { get; set; }
        public ushort Health { get; set; }
        public int StealthRange { get; set; }
        public float MachineGunArmor { get; set; }
        public float CannonArmor { get; set; }
        public float ExplosionArmor { get; set; }
        public float CloudArmor { get; set; }
        
        /// <summary>
        /// Bomb and Rocket share ExplosionArmor, and any weapon class not listed gets 0 armor.
        /// </summary>
        public float GetArmor(WeaponClass weaponClass)
        {
            switch (weaponClass)
            {
                case WeaponClass.MachineGun:
                    return MachineGunArmor;
                case WeaponClass.Bomb:
                case WeaponClass.Rocket:
                    return ExplosionArmor;
                case WeaponClass.Cloud:
                    return CloudArmor;
                case WeaponClass.Cannon:
                    return CannonArmor;
                default:
                    return 0;
            }
        }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                // Writes 4 + 2 + 4 + 4×4 = 26 bytes, with Health taking two bytes as an unsigned
                // short.
                bw.Write(Id);
                bw.Write(Health);
                bw.Write(StealthRange);
                bw.Write(MachineGunArmor);
                bw.Write(CannonArmor);
                bw.Write(ExplosionArmor);
                bw.Write(CloudArmor);

                // Pushes any buffered bytes into the stream before ToArray copies them out.
                bw.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize wrote them; a shorter buffer throws
        /// EndOfStreamException, and extra trailing bytes are ignored.
        /// </summary>
        public static BodyParameters Deserialize(byte[] param)
        {
            BodyParameters ItemParam = new BodyParameters();
            using (var ms = new MemoryStream(param))
            using (BinaryReader br = new BinaryReader(ms))
            {
                ItemParam.Id = br.ReadInt32();
                // The two bytes are read as a signed short and then cast, so 40000 comes back as
                // -25536 and is restored to 40000.
                ItemParam.Health = (ushort) br.ReadInt16();
                ItemParam.StealthRange = br.ReadInt32();
                ItemParam.MachineGunArmor = br.ReadSingle();
                ItemParam.CannonArmor = br.ReadSingle();
                ItemParam.ExplosionArmor = br.ReadSingle();
                ItemParam.CloudArmor = br.ReadSingle();
                return ItemParam;
            }
        }
    }
}
