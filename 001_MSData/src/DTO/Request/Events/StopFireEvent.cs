/*
 * Gameplay event that stops a player's fire for one weapon class. Unlike StartFireEvent it carries
 * no weapon parameters, only the player's index and WeaponClass, which name order writes last.
 */
using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request.Events
{
    [Serializable]
    public class StopFireEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public WeaponClass WeaponClass { get; set; }

        public StopFireEvent(byte playerUniqueIndex, WeaponClass weaponClass)
        {
            PlayerUniqueIndex = playerUniqueIndex;
            WeaponClass = weaponClass;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.StopFireEvent;
        }

        public static StopFireEvent Deserialize(byte[] param)
        {
            return Deserialize<StopFireEvent>(param);
        }
    }
}
