/*
 * Turns the bot's guns on while any alive enemy plane is under 45 units away and within 15 degrees
 * either side of the bot's local x axis, and off otherwise. The check is redone on every Execute
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

using WarWings.Extensions;

namespace planeControllers.BotControllers.aiActions
{
    public class ManageGunFIre : IAiAction
    {
        public ManageGunFIre(BotController botController)
        {
            _plane = botController.gameObject;
            _botController = botController;
        }

        public void Execute()
        {
            if (FindTargetInRange(_botController.GetAliveEnemyWarplanes(), _plane))
            {
                _plane.GetPlaneController().StartFire();
            }
            else
            {
                _plane.GetPlaneController().StopFire();
            }
        }

        /// <summary>
        /// Returns on the first enemy that passes both checks. Example: a local offset of (10, 2)
        /// is about 11.3 degrees at about 10.2 units and passes, while (10, 5) is about 26.6
        /// degrees and fails.
        /// </summary>
        private bool FindTargetInRange(List<GameObject> aliveEnemyPlanes, GameObject gameObject)
        {
            foreach (var enemy in aliveEnemyPlanes)
            {
                var toEnemyVector = enemy.transform.position - gameObject.transform.position;
                // The offset is turned into the bot's local axes before the angle is taken.
                toEnemyVector = gameObject.transform.InverseTransformDirection(toEnemyVector);
                float angle = Mathf.Atan2(toEnemyVector.y, toEnemyVector.x) * Mathf.Rad2Deg;
                float distance = Vector3.Distance(gameObject.transform.position, enemy.transform.position);
                if (IsAngleInRange(angle) && IsDistanceInRange(distance))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsDistanceInRange(float distance)
        {
            return distance < 45f;
        }

        /// <summary>
        /// Both bounds are exclusive. An enemy behind the bot gives an angle near 180 or -180 and
        /// fails.
        /// </summary>
        private bool IsAngleInRange(float angle)
        {
            return angle < 15f && angle > -15f;
        }

        private readonly GameObject _plane;
        private readonly BotController _botController;
    }
}
