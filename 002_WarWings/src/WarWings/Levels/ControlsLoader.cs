/*
 * On Awake, loads the control scene that matches the current match's game mode additively, on top
 * of the scene already open. Team modes get the team match screen and free-for-all modes get the
 * death match screen.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using WarWings.Context;

namespace WarWings.Levels
{
    public class ControlsLoader : MonoBehaviour
    {
        
        private void Awake()
        {
            switch (GameContext.Instance.MatchContext.GameParameters.Mode)
            {
                case MS.Data.Entity.GameMode.TeamPlay:
                case MS.Data.Entity.GameMode.OnlineDuel:
                case MS.Data.Entity.GameMode.SpaceTeam:
                    // Reading these SceneController properties also records the scene as current
                    // in SceneController's back history.
                    SceneManager.LoadScene(SceneController.TeamMatchScene, LoadSceneMode.Additive);
                    break;

                case MS.Data.Entity.GameMode.DeathMatch:
                case MS.Data.Entity.GameMode.SpaceDeath:
                case MS.Data.Entity.GameMode.SpaceLimitedRespawn:
                    SceneManager.LoadScene(SceneController.DeathMatchScene, LoadSceneMode.Additive);
                    break;

                default:
                    // Unlisted modes throw, so a new mode needs a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
