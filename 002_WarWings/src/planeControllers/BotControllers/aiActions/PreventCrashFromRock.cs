/*
 * Turns the bot away from obstacles on physics layer 16. A sphere of radius 4 is cast up to 15
 * units ahead, and the hit object's ColliderObjectController decides whether the bot climbs or
 * dives, using a High priority command that lasts _time.
 */
using UnityEngine;

using WarWings.BuildingsControllers;

namespace planeControllers.BotControllers.aiActions
{
    public class PreventCrashFromRock : IAiAction
    {
        public PreventCrashFromRock(BotController botController, float time)
        {
            _plane = botController.gameObject;
            _botController = botController;
            _time = time;
        }

        public void Execute()
        {
            CheckBlock();
        }

        private void CheckBlock()
        {
            // Only layer index 16 is tested.
            int layerMask = 1 << 16;
            RaycastHit hit;
            // The current flight direction is cast first. The target direction is cast only if
            // that first cast hits nothing, so a first hit without the component adds no command.
            if (Physics.SphereCast(_plane.transform.position, 4, _botController.BotPlaneController.MovementController.direction, out hit, 15f, layerMask))
            {
                if (hit.collider != null && hit.collider.gameObject != null && hit.collider.gameObject.GetComponent<ColliderObjectController>() != null)
                {
                    RotatePlaneToPreventCrash(hit.collider.gameObject.GetComponent<ColliderObjectController>()._Direction);
                }
            }
            else if (Physics.SphereCast(_plane.transform.position, 4, _botController.BotPlaneController.MovementController.targetDirection, out hit, 15f, layerMask))
            {
                var block = hit.collider.gameObject.GetComponent<ColliderObjectController>();
                if (block != null)
                {
                    RotatePlaneToPreventCrash(block._Direction);
                }
            }
        }

        /// <summary>
        /// Top sends the bot to 90 degrees; any other value sends it to 270.
        /// </summary>
        private void RotatePlaneToPreventCrash(ColliderObjectController.Direction direction)
        {
            if(direction == ColliderObjectController.Direction.Top)
            {
                _botController.AddMovement(90f, _time, MovementQueue.MovementPriority.High);
            }
            else
            {
                _botController.AddMovement(270f, _time, MovementQueue.MovementPriority.High);
            }
        }

        private readonly GameObject _plane;
        private readonly BotController _botController;
        private readonly float _time;
    }
}
