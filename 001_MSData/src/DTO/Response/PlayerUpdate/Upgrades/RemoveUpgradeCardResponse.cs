/*
 * Response to taking an upgrade card off its plane that adds nothing to its base: the inherited
 * Serialize writes it, and Deserialize reads back only the base layout.
 */
using System;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;

namespace MS.Data.DTO.Response.PlayerUpdate.Upgrades
{
    /// <summary>
    /// The player with the card taken off its plane. Layout: the base layout.
    /// </summary>
    [Serializable]
    public class RemoveUpgradeCardResponse : WwOperationWithPlayerResponse
    {
        public RemoveUpgradeCardResponse()
        {
        }

        public RemoveUpgradeCardResponse(MsOperationRequest request, SerializationRules serializationRules, Player player) : base(request, serializationRules, player)
        {
        }

        /// <summary>
        /// Uses the parameterless constructor and lets ReadBase fill every field from the buffer.
        /// </summary>
        public static RemoveUpgradeCardResponse Deserialize(byte[] param)
        {
            var r = new RemoveUpgradeCardResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                r.ReadBase(reader);

                return r;
            }
        }
    }
}
