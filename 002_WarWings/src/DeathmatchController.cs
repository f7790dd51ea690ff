/*
 * Handles deathmatch rules for the gameplay screen. When the room goes from lobby to countdown, it
 * sizes the two remaining-plane counters; as destroy events arrive, it lowers the right counter
 * before passing the event on to the base class. The local side counts only the planes this player
 * selected, and the enemy side counts every other enemy player times the mode's MaxPlanesCount.
 * Destroyed buildings need no extra handling here, and opponent health is TotalPlayersHealth.
 */
using System.Linq;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Context;
using WarWings.Controllers;
using WarWings.Extensions;
using WarWings.Helpers;

public class DeathmatchController : GamePlayScreenControllerBase
{
        protected override void RoomData(byte[] data)
        {
            var eve = RoomDataEvent.Deserialize(data);
            // Counts are set only on the step from InLobby into Countdown.
            // CurrentGameStatus is checked before base.RoomData runs, so repeated countdown
            // packets do not reset them.
            if (eve.GameParameters.GameStatus == GameStatus.Countdown && eve.GameParameters.PrevGameStatus == GameStatus.InLobby && CurrentGameStatus != GameStatus.Countdown)
            {
                // The byte casts keep only the low eight bits, so totals above 255 wrap around.
                byte myNumberOfPlanes = (byte)GameContext.Instance.MatchContext.PlanesSelectedForFight.Count();
                var gameParameters = Mediator.NetworkManager.Storage.GameParameters.FirstOrDefault(g => g.Id == eve.GameParameters.Id);
                if (gameParameters == null)
                {
                    // If no matching parameters are stored, the method returns before
                    // base.RoomData, so the base class never handles this event.
                    MyLogger.LogError($"Can not find gameparamneters {eve.GameParameters.Id} in storage");
                    return;
                }
                Mediator.MyTeamPlanes.Initialize(myNumberOfPlanes);
                // For example, three other enemy players with MaxPlanesCount 4 give an enemy
                // counter of 12.
                Mediator.EnemyTeamPlanes.Initialize((byte)((eve.GameParameters.Players.Count(p=>p.PlayerUniqueIndex != GameContext.Instance.MatchContext.MyUniqueIndex && GameContext.Instance.MatchContext.IsEnemy(p.Team)))*gameParameters.MaxPlanesCount));
            }
            base.RoomData(data);
        }

        protected override void PlaneDestroyed(byte[] data)
        {
            var eve = DestroyEvent.Deserialize(data);
            if (GetPlaneGameObject(eve.TargetUniqueIndex)==null)
            {
                // Events for planes with no known object stop here and are not passed to the base
                // class.
                return;
            }

            // An enemy's destroyed plane lowers the enemy count by one, as only enemies were counted.
            if (eve.TargetUniqueIndex == GameContext.Instance.MatchContext.MyUniqueIndex)
            {
                // Only this player's own losses lower the local counter, matching how it was
                // sized; teammates' planes change neither counter.
                Mediator.MyTeamPlanes.DecreaseNumber(1);
            }
            else if (GameContext.Instance.MatchContext.IsEnemy(GetPlaneGameObject(eve.TargetUniqueIndex).GetPlaneController().Team))
            {
                Mediator.EnemyTeamPlanes.DecreaseNumber(1);
            }
            base.PlaneDestroyed(data);
        }

        protected override void BuildingDestroyedModeRelated(DestructibleObjectDestroyEvent eve, HangarController hangar)
        {
        }

        protected override int GetOpponentTotalHealth()
        {
            return GameContext.Instance.MatchContext.GameParameters.TotalPlayersHealth;
        }

        protected override void AdditionalAwake()
        {
            base.AdditionalAwake();
            if (GameContext.Instance.GameMode != GameMode.Tutorial)
            {
                // Outside the tutorial, this runs after the base setup and overrides its
                // AutoSpawnSeconds value.
                Mediator.SpawnPlanePanel.AutoSpawnSeconds = 0;
            }
        }
}
