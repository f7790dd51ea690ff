/*
 * GZip helpers for byte arrays. Compress writes the input through a GZipStream into memory;
 * Decompress reads a GZipStream over the input back out.
 */
using System.IO;
using System.IO.Compression;

namespace MS.Data.Helpers
{
    /// <summary>
    /// GZip, used for the storage blob.
    /// </summary>
    public static class CompressionExtensions
    {
        public static byte[] Compress(this byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
                {
                    gzip.Write(data, 0, data.Length);
                }

                // Read only after the GZipStream is disposed, because disposal writes the final
                // block; the closed MemoryStream still allows ToArray.
                return output.ToArray();
            }
        }

        public static byte[] Decompress(this byte[] data)
        {
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                // Input that is not GZip data makes this throw InvalidDataException.
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
