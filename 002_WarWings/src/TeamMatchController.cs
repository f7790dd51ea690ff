/*
 * Handles team-match rules for the gameplay screen. When the room goes from lobby to countdown,
 * each side's plane counter starts at three per player on that side. On each destroy event, the
 * server's remaining TeamA or TeamB count is copied into whichever counter stands for that team.
 * Hangar counters are updated the same way from building events, and opponent health is the other
 * team's total.
 */
using System.Linq;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Context;
using WarWings.Controllers;
using WarWings.Extensions;

public class TeamMatchController : GamePlayScreenControllerBase
{
    protected override void RoomData(byte[] data)
    {
        var eve = RoomDataEvent.Deserialize(data);
        if (eve.GameParameters.GameStatus == GameStatus.Countdown && eve.GameParameters.PrevGameStatus == GameStatus.InLobby && CurrentGameStatus != GameStatus.Countdown)
        {
            // The non-enemy count includes the local player; for example, two allies plus this
            // player and three enemies give 9 and 9, while two players on this side give 6.
            Mediator.MyTeamPlanes.Initialize((byte)(eve.GameParameters.Players.Count(p=>!GameContext.Instance.MatchContext.IsEnemy(p.Team)) * 3));
            Mediator.EnemyTeamPlanes.Initialize((byte)(eve.GameParameters.Players.Count(p=>GameContext.Instance.MatchContext.IsEnemy(p.Team)) * 3));
        }
        base.RoomData(data);
    }

    protected override void PlaneDestroyed(byte[] data)
    {
        var eve = DestroyEvent.Deserialize(data);
        var destroyedPlane = GetPlaneGameObject(eve.TargetUniqueIndex);
        if (destroyedPlane == null)
        {
            return;
        }

        // Counts are set from the event, not decremented, so each event alone decides what the
        // counters show.
        if (GameContext.Instance.MatchContext.MyTeam == Team.TeamA)
        {
            if (destroyedPlane.GetPlaneController().Team == Team.TeamA)
            {
                // As TeamA, TeamA totals go to the local counter and TeamB totals to the enemy
                // counter; the next branch swaps this.
                Mediator.MyTeamPlanes.SetNumberOfRemainingPlanes(eve.TeamAPlanes);
            }
            else
            {
                Mediator.EnemyTeamPlanes.SetNumberOfRemainingPlanes(eve.TeamBPlanes);
            }
        }
        else
        {
            if (destroyedPlane.GetPlaneController().Team == Team.TeamA)
            {
                Mediator.EnemyTeamPlanes.SetNumberOfRemainingPlanes(eve.TeamAPlanes);
            }
            else
            {
                Mediator.MyTeamPlanes.SetNumberOfRemainingPlanes(eve.TeamBPlanes);
            }
        }
        base.PlaneDestroyed(data);
    }

    protected override void BuildingDestroyedModeRelated(DestructibleObjectDestroyEvent eve, HangarController hangar)
    {
        // The hangar's own team picks both the counter (mine or enemy) and which team total from
        // the event is shown.
        var targetTeam = hangar.Team;
        if (targetTeam == GameContext.Instance.MatchContext.MyTeam)
        {
            if (targetTeam == Team.TeamA)
            {
                Mediator.MyTeamHangars.SetNumberOfHangarsRemaining(eve.TeamABuildings);
            }
            else
            {
                Mediator.MyTeamHangars.SetNumberOfHangarsRemaining(eve.TeamBBuildings);
            }
        }
        else
        {
            if (targetTeam == Team.TeamA)
            {
                Mediator.EnemyTeamHangars.SetNumberOfHangarsRemaining(eve.TeamABuildings);
            }
            else
            {
                Mediator.EnemyTeamHangars.SetNumberOfHangarsRemaining(eve.TeamBBuildings);
            }
        }
    }

    protected override int GetOpponentTotalHealth()
    {
        // The opponent is whichever team the local player is not on.
        return GameContext.Instance.MatchContext.MyTeam == Team.TeamA 
            ? GameContext.Instance.MatchContext.GameParameters.TeamBHealth 
            : GameContext.Instance.MatchContext.GameParameters.TeamAHealth;
    }

    protected override void AdditionalAwake()
    {
        base.AdditionalAwake();
    }

}
