/*
 * Gameplay event with no fields of its own, so its bytes hold only the base's Destination,
 * EndPoint flag, OperationCode and OperationSubCode.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A projectile was fired; it has no payload.
    /// </summary>
    [Serializable]
    public class ProjectileSpawnedEvent : MsOperationRequest
    {

        public ProjectileSpawnedEvent()
        {
            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.ProjectileSpawnedEvent;
        }

        public static ProjectileSpawnedEvent Deserialize(byte[] param)
        {
            return Deserialize<ProjectileSpawnedEvent>(param);
        }
    }
}
