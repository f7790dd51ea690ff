/*
 * Keeps a bot inside the level's vertical bounds by predicting where its target heading would take
 * it. Near the bottom or top border it adds a High priority command to climb (90 degrees) or dive
 * (270 degrees) for _time. The bottom check comes first, so each call adds at most one command.
 */
using WarWings.Levels;
using WarWings.PlaneControllers;
using UnityEngine;


namespace planeControllers.BotControllers.aiActions
{
    public class PreventBorderCrash : IAiAction
    {
        private readonly BotController _botController;
        private readonly float _time;

        public PreventBorderCrash(BotController botController, float time)
        {
            _botController = botController;
            _time = time;
        }

        public void Execute()
        {
            TryPreventCrash();
        }

        private void TryPreventCrash()
        {
            if (CheckBottomBorder(_botController.BotPlaneController.MovementController.targetDirection, _botController.BotPlaneController))
            {
                RotatePlaneToPreventCrash(90f);
            }
            else if (CheckTopBorder(_botController.BotPlaneController.MovementController.targetDirection, _botController.BotPlaneController))
            {
                RotatePlaneToPreventCrash(270f);
            }
        }

        /// <summary>
        /// Looks ahead along the target heading by velosity multiplied by 90 / currentAngularSpeed.
        /// Example: velosity 20 and angular speed 90 give 20 units. At y 10 heading straight down,
        /// the point is at y -10, below a border at 0 plus the 15 margin, so the bot climbs.
        /// </summary>
        private bool CheckBottomBorder(Vector3 direction, PlaneController planeController)
        {
            var unitDirection = direction.normalized;
            var currentPosition = planeController.MovementController.currentPosition;
            var currentAngularSpeed = planeController.MovementController.currentAngularSpeed;
            float rationAngleSpeed = 90.0f / currentAngularSpeed;
            float speedRadius = planeController.MovementController.velosity * rationAngleSpeed;
            float bottomBorder = LevelBorders.instance.GetBottomBorder();
            
            return (currentPosition + speedRadius * unitDirection).y <= bottomBorder + 15f;
        }

        /// <summary>
        /// Uses the same look-ahead, but with a 5 unit margin under the top border instead of 15
        /// above the bottom one.
        /// </summary>
        private bool CheckTopBorder(Vector3 direction, PlaneController planeController)
        {
            var unitDirection = direction.normalized;
            var currentPosition = planeController.MovementController.currentPosition;
            var currentAngularSpeed = planeController.MovementController.currentAngularSpeed;
            float rationAngleSpeed = 90.0f / currentAngularSpeed;
            float speedRadius = planeController.MovementController.velosity * rationAngleSpeed;
            float topBorder = LevelBorders.instance.GetTopBorder();

            return (currentPosition + speedRadius * unitDirection).y >= topBorder - 5f;
        }

        private void RotatePlaneToPreventCrash(float angle)
        {
            _botController.AddMovement(angle, _time, MovementQueue.MovementPriority.High);
        }
    }
}
