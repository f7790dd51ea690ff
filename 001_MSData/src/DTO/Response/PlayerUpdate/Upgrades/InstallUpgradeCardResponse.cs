/*
 * Response to fitting an upgrade card that adds nothing to its base: the inherited Serialize
 * writes it, and Deserialize reads back only the base layout.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace MS.Data.DTO.Response.PlayerUpdate.Upgrades
{
    /// <summary>
    /// The player with the card fitted to the plane's slot. Layout: the base layout.
    /// </summary>
    [Serializable]
    public class InstallUpgradeCardResponse : WwOperationWithPlayerResponse
    {
        public InstallUpgradeCardResponse()
        {
        }

        public InstallUpgradeCardResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
        {
        }

        /// <summary>
        /// Uses the parameterless constructor and lets ReadBase fill every field from the buffer.
        /// </summary>
        public static InstallUpgradeCardResponse Deserialize(byte[] param)
        {
            var r = new InstallUpgradeCardResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);

                return r;
            }
        }
    }
}
