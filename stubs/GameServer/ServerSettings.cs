// Part of the stand-in for the game's server: its settings, read from settings.json.
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// Ports on 127.0.0.1 (0 picks a free port, which the server prints), the game version the
    /// router accepts, and the guest id that signs in as the preset player.
    /// </summary>
    public class ServerSettings
    {
        public int HttpPort { get; set; }
        public int PhotonPort { get; set; }
        public string GameVersion { get; set; }
        public string PresetGuestId { get; set; }

        public static ServerSettings Load(string path)
        {
            return JsonSerializer.Deserialize<ServerSettings>(File.ReadAllText(path), GameData.JsonOptions);
        }
    }
}
