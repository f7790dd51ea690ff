// Part of the stand-in for the game's server: the console program's start.
using System;
using System.IO;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// The settings file is the first argument, or settings.json beside the program. Runs until
        /// killed or until standard input closes.
        /// </summary>
        public static void Main(string[] args)
        {
            ServerSettings settings = ServerSettings.Load(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "settings.json"));
            Server server = Server.Start(settings);
            Console.WriteLine($"Game data version {server.Data.StorageVersion}: {server.Data.Storage.Planes.Count} planes, {server.Data.StorageBlob.Length} bytes; game version {settings.GameVersion}");
            Console.WriteLine($"HTTP 127.0.0.1:{server.HttpPort}");
            Console.WriteLine($"Photon 127.0.0.1:{server.PhotonPort}");
            while (Console.ReadLine() != null)
            {
            }

            server.Stop();
        }
    }
}
