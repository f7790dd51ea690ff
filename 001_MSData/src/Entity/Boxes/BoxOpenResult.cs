/*
 * Holds the items found by one box opening and the OpenId string for it. Serialize writes the item
 * list through the shared list helpers, then OpenId; Deserialize reads them back in that order and
 * wraps any failure in an exception naming BoxOpenResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.Extensions;

namespace MS.Data.Entity.Boxes
{
    /// <summary>
    /// The items of a box opening. OpenId names the opening for ClaimBoxItemsRequest.
    /// </summary>
    [Serializable]
    public class BoxOpenResult : SerializableEntity
    {
        /// <summary>
        /// Empty by default, so an opening with no items still writes an empty list.
        /// </summary>
        public List<BoxItem> Items { get; set; } = new List<BoxItem>();
        public string OpenId { get; set; } = "";

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.WriteList(Items);
                writer.Write(OpenId);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static BoxOpenResult Deserialize(byte[] param)
        {
            try
            {
                BoxOpenResult target = new BoxOpenResult();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Items = reader.ReadList<BoxItem>();
                    // Read after the list, so the list must be consumed in full first.
                    target.OpenId = reader.ReadString();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("BoxOpenResult deserialization error", e);
            }
        }
    }
}
