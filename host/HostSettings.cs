// Part of the start: the settings it takes from the command line and the environment.
using System;
using System.IO;
using UnityEngine;
using WarWings.Context;

namespace WarWings.Host
{
    /// <summary>
    /// --router URL (or WARWINGS_ROUTER), --data DIR, --version V and --guest ID.
    /// </summary>
    public class HostSettings
    {
        public string Router { get; set; } = Environment.GetEnvironmentVariable("WARWINGS_ROUTER") ?? "http://127.0.0.1:7200";

        public string DataPath { get; set; } = "hostdata";

        public string Version { get; set; } = "1.0";

        /// <summary>
        /// Kept in PlayerPrefs "GuestId", where NetworkManager looks for a known player.
        /// </summary>
        public string GuestId { get; set; }

        public static HostSettings Parse(string[] args)
        {
            var settings = new HostSettings();
            for (int i = 0; i < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--router":
                        settings.Router = args[i + 1];
                        break;
                    case "--data":
                        settings.DataPath = args[i + 1];
                        break;
                    case "--version":
                        settings.Version = args[i + 1];
                        break;
                    case "--guest":
                        settings.GuestId = args[i + 1];
                        break;
                    default:
                        throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            return settings;
        }

        /// <summary>
        /// Sets the engine's statics and the router address. The data path comes first, as the
        /// game context reads PlayerPrefs when it is made.
        /// </summary>
        public void Apply()
        {
            Application.version = Version;
            Application.persistentDataPath = Path.GetFullPath(DataPath);
            if (GuestId != null)
                PlayerPrefs.SetString("GuestId", GuestId);
            GameContext.Instance.ROUTER_IP_ADDRESS = Router;
        }
    }
}
