/*
 * Steers a bomber toward its land target by adding a Low priority command on each Execute call;
 * with no target it adds nothing.
 */
using UnityEngine;

namespace planeControllers.BotControllers.aiActions
{
    public class MoveToBombingLocation : IAiAction
    {
        public MoveToBombingLocation(BotController botController, float time)
        {
            _transform = botController.BotTransform;
            _botConfig = botController.BotCfg;
            _botController = botController;
            _time = time;
        }

        public void Execute()
        {
            MoveToBombingPoint();
        }

        /// <summary>
        /// x is the horizontal part of the unit vector to the target. y is a fixed 0.25 climb while
        /// the plane is below BombingHeight, else 0. With the target level and to the right and the
        /// plane too low, (1, 0.25) gives about 14 degrees. A Time of 0 makes the command last one
        /// tick.
        /// </summary>
        private void MoveToBombingPoint()
        {
            if (_botController.GetLandTarget() == null)
            {
                return;
            }
            var target = _botController.GetLandTarget().transform.position;
            float climbBias = _botConfig.BombingHeight > _transform.position.y ? 0.25f : 0;
            Vector3 direction = new Vector3((target - _transform.position).normalized.x, climbBias, 0.0f);
            _botController.AddMovement(direction, 0f, MovementQueue.MovementPriority.Low);
        }

        private readonly Transform _transform;
        private readonly MS.Data.Entity.BotConfig _botConfig;
        private readonly BotController _botController;
        private readonly float _time;
        private bool _locked;
    }
}
