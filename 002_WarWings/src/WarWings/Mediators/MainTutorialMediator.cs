/*
 * Holds scene references for a tutorial screen with two speakers' dialogue areas, flight and shot
 * obstacle groups with their tutorial panels, and a comic panel. Its setup hook throws without a
 * Joystick before initializing the camera controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Mediators
{
    public class MainTutorialMediator : GamePlayScreenMediator
    {
        public Transform Spawn;
        public GameObject NpcTalkingArea;
        public Text NpcText;
        
        public GameObject MeTalkingArea;
        public Text MeText;
        public GameObject FlightObstacles;
        public GameObject ShotObstacles;
        public GameObject FlightTutorialPanel;
        public GameObject ShotTutorialPanel;
        public GameObject ComixPanel;
        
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
