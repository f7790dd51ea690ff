/*
 * Holds scene references for a bomb tutorial screen: spawn point, NPC dialogue UI, bomb obstacles
 * with their panel and prefabs, and a status text. Its setup hook throws when no Joystick is
 * assigned, so CameraController.Init only runs with one present.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Mediators
{
    public class BombTutorialMediator : GamePlayScreenMediator
    {
        public Transform Spawn;
        public GameObject NpcTalkingArea;
        public Text NpcText;
        public GameObject BombObstacles;
        public GameObject BombTutorialPanel;
        public GameObject BombObstaclePrefab;
        public GameObject ObstaclesGroup;
        public Text StatusText;
        public GameObject BombMarkerPrefab;
        
        

        protected override void AdditionalAwake()
        {
            if (Joystick == null)
            {
                throw new Exception("Joystick was not referenced by Mediator");
            }

            CameraController.Init();
        }
    }
}
