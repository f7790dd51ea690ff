// Part of the stand-in for the game's server: the console program's start.
using System;
using System.IO;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServerSettings settings = ServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            GameData data = GameData.Load(Path.Combine(AppContext.BaseDirectory, "gamedata.json"));
            Console.WriteLine($"Game data version {data.StorageVersion}: {data.Storage.Planes.Count} planes, {data.StorageBlob.Length} bytes; game version {settings.GameVersion}");
        }
    }
}
