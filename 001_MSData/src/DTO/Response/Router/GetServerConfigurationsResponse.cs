/*
 * Returns the router's region configurations to the client. Serialize writes the base layout, then
 * the configurations through the shared list helpers; Deserialize reads the same parts in the same
 * order and replaces the default list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using MS.Data.Extensions;

namespace MS.Data.DTO.Response.Router
{
    /// <summary>
    /// The router's answer; an empty list means that the client's version is not served. Layout: the
    /// base layout, then the configurations as a list.
    /// </summary>
    [Serializable]
    public class GetServerConfigurationsResponse : MsOperationResponse
    {
        /// <summary>
        /// Starts empty, so a response built from a request and left unchanged serializes with no
        /// configurations.
        /// </summary>
        public List<RegionConfiguration> Configurations { get; set; } = new List<RegionConfiguration>();

        public GetServerConfigurationsResponse()
        {
        }

        public GetServerConfigurationsResponse(MsOperationRequest request) : base(request)
        {
        }

        public override byte[] Serialize()
        {
            using (var memory = new MemoryStream())
            {
                var writer = new BinaryWriter(memory);
                WriteBase(writer);
                writer.WriteList(Configurations);

                writer.Flush();
                return memory.ToArray();
            }
        }

        public static GetServerConfigurationsResponse Deserialize(byte[] param)
        {
            var r = new GetServerConfigurationsResponse();
            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                // The base fields come first in the buffer, so they must be read before the list.
                r.ReadBase(reader);
                r.Configurations = reader.ReadList<RegionConfiguration>();

                return r;
            }
        }
    }
}
