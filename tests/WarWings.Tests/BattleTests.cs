using System;
using System.Linq;
using GameServer;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;
using Xunit;

namespace WarWings.Tests
{
    public class BattleTests : IDisposable
    {
        private readonly GameStart _game = new GameStart();
        private Player _player;

        public void Dispose()
        {
            GameContext.Instance.GameMode = GameMode.Tdm;
            GameContext.Instance.MapName = "desert";
            _game.Dispose();
        }

        [Fact]
        public void Explore()
        {
            EnterTheMatch();
            Tap("GamePlayScreenControllerBase.OnSpawnClick");
            _game.Runner.Execute("wait 3");
            System.IO.File.WriteAllText("/tmp/h11/screen.txt", Screen());
            System.IO.File.WriteAllText("/tmp/h11/log.txt", _game.Printed);
        }

        private void EnterTheMatch(GameMode mode = GameMode.Tdm)
        {
            GameContext.Instance.GameMode = mode;
            GameContext.Instance.MapName = mode == GameMode.Tdm ? "desert" : "desertdm";
            _player = _game.Server.Players.GetOrCreate(GameStart.PresetGuest).Player;
            _player.TutorialStatus = (TutorialStep)uint.MaxValue;
            _game.Launch(GameStart.PresetGuest);
            Assert.True(_game.WaitUntil(() => GameStart.ActiveScene == "MainScreen", 20));
            _game.Runner.RunFrame();
            Tap("MainMenuController.onGoClicked");
            Tap("PlanesCollectionItem#1.OnClick");
            Tap("PlanesCollectionItem#2.OnClick");
            Tap("SquadPanelScript.OnGoClick");
            Assert.True(_game.WaitUntil(() => Screen().Contains("Canvas/SpawnGUI/SpawnPlanePanel/SpawnPlaneItem(Clone)/PlaneNamePanel/"), 30));
        }

        private void Tap(string line)
        {
            _game.Runner.Execute("tap " + line);
            _game.Runner.RunFrame();
        }

        private string Screen()
        {
            int start = _game.Printed.Length;
            _game.Runner.Execute("screen");
            return _game.Printed.Substring(start);
        }
    }
}
