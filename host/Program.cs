// Part of the start: the console program that does Unity's part for the game.
using System;
using UnityEngine.SceneManagement;

namespace WarWings.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            HostSettings.Parse(args).Apply();
            HostTables.Fill();
            SceneManager.LoadScene(HostTables.FirstScene);
            new CommandRunner(Console.Out).Run(Console.In);
        }
    }
}
