/*
 * Returns one player plane together with its PlanePosition. Both are written as length-prefixed
 * blocks through WriteEntity. Deserialize reads the plane first and then stores the position on
 * it, so the position block can only be applied once a plane has been read.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;

namespace MS.Data.DTO.Response
{
    /// <summary>
    /// Layout: the base layout, then the plane and its PlanePosition, each length-prefixed (0 for
    /// none).
    /// </summary>
    [Serializable]
    public class GetPlayerPlaneResponse : MsOperationResponse
    {
        public PlayerPlane PlayerPlane { get; set; }

        public GetPlayerPlaneResponse()
        {
        }

        public GetPlayerPlaneResponse(MsOperationRequest request) : base(request)
        {
        }

        /// <summary>
        /// Where the plane is now; null when the match did not say.
        /// </summary>
        public Position GetPosition()
        {
            return PlayerPlane?.PlanePosition;
        }

        /// <summary>
        /// A null entity writes only a 0 length, which Deserialize reads as absent.
        /// </summary>
        private static void WriteEntity(BinaryWriter writer, SerializableEntity entity)
        {
            var bytes = entity?.Serialize() ?? new byte[0];
            writer.Write(bytes.Length);
            writer.Write(bytes, 0, bytes.Length);
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                WriteEntity(writer, PlayerPlane);
                // When PlayerPlane is null this is null too, so a missing plane always writes two
                // zero lengths.
                WriteEntity(writer, PlayerPlane?.PlanePosition);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetPlayerPlaneResponse Deserialize(byte[] param)
        {
            var r = new GetPlayerPlaneResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);
                var length = reader.ReadInt32();
                // The plane comes before the position, because the position is stored on the plane
                // just read.
                if (length != 0) r.PlayerPlane = PlayerPlane.Deserialize(reader.ReadBytes(length));
                length = reader.ReadInt32();
                if (length != 0) r.PlayerPlane.PlanePosition = Position.Deserialize(reader.ReadBytes(length));

                return r;
            }
        }
    }
}
