/*
 * Gameplay event with one plane's movement. The base writes Direction, Position, Rotation and
 * WeaponRotation each as a presence flag and, when present, a length and the entity's own bytes,
 * so a null "unchanged" value costs one byte.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    /// <summary>
    /// A plane's movement. Direction, Position and the rotations are null when unchanged.
    /// </summary>
    [Serializable]
    public class PlaneDataEvent : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }
        public Position Direction { get; set; }
        public Position Position { get; set; }
        public Rotation Rotation { get; set; }
        public Rotation WeaponRotation { get; set; }
        public byte PlaneType { get; set; }
        public byte PlaneLevel { get; set; }
        /// <summary>
        /// The constructor doesn't set this; it stays zero unless the sender assigns it, and the
        /// same holds for Velocity.
        /// </summary>
        public float TargetAngle { get; set; }
        public float Velocity { get; set; }

        /// <summary>
        /// This is get-only, so the base leaves it and IsRotationSet off the wire; both are worked
        /// out from the properties after reading.
        /// </summary>
        public bool IsPositionSet => Position != null;

        public bool IsRotationSet => Rotation != null;

        /// <summary>
        /// Returns Position as it is, which may be null, so check IsPositionSet first.
        /// </summary>
        public Position GetPosition()
        {
            return Position;
        }

        public Position GetDirection()
        {
            return Direction;
        }

        public Rotation GetRotation()
        {
            return Rotation;
        }

        public PlaneDataEvent(byte playerUniqueIndex, Position direction, Position position, Rotation rotation, byte planeType, byte planeLevel, Rotation weaponRotation)
        {
            PlayerUniqueIndex = playerUniqueIndex;
            Direction = direction;
            Position = position;
            Rotation = rotation;
            PlaneType = planeType;
            PlaneLevel = planeLevel;
            WeaponRotation = weaponRotation;

            OperationCode = MsOperationCode.GameplayEvent;
            OperationSubCode = WwGameOperationSubCode.PlaneDataEvent;
        }

        public static PlaneDataEvent Deserialize(byte[] param)
        {
            return Deserialize<PlaneDataEvent>(param);
        }
    }
}
