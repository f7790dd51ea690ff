using System.Text.Json;

namespace WarWings.Helpers
{
    /// <summary>
    /// Turns an object graph into bytes and back, as JSON of its public properties.
    /// </summary>
    public static class SerializationHelper
    {
        public static byte[] Serialize<T>(T obj)
        {
            return JsonSerializer.SerializeToUtf8Bytes(obj);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return JsonSerializer.Deserialize<T>(data);
        }
    }
}
