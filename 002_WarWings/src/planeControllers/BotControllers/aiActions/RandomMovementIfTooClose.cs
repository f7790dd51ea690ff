/*
 * Each Execute scans the alive planes, skipping the bot's own, for one within _minRadius. For the
 * first such plane it queues a mid-priority movement with a random direction value that is a
 * multiple of 30, lasting _time. This outranks the Low priority used for chasing a target.
 */
using UnityEngine;
using WarWings.PlaneControllers;

namespace planeControllers.BotControllers.aiActions
{
    public class RandomMovementIfTooClose : IAiAction
    {
        private readonly PlaneController _planeController;
        private readonly Transform _transform;      
        private readonly float _minRadius;
        private readonly float _time;
        private readonly BotController _botController;
        private bool _locked;

        public RandomMovementIfTooClose(BotController botController, float minRadius, float time)
        {
            _planeController = botController.BotPlaneController;
            _transform = botController.BotTransform;
            _minRadius = minRadius;
            _botController = botController;
            _time = time;
        }

        public void Execute()
        {
            RandomMovement();
        }

        private void RandomMovement()
        {
            foreach (var plane in _botController.GetAllAlivePlanes())
            {
                // The bot's own plane is in the list too.
                if(plane == null || plane.transform == _transform) continue;
                // Squared lengths are compared, so no square root is needed. A plane exactly at
                // _minRadius counts as too close.
                bool isTooClose = (plane.transform.position - _transform.position).sqrMagnitude <= _minRadius * _minRadius;
                if (isTooClose)
                {
                    // The int overload of Random.Range excludes its upper bound, so the factor is
                    // 1 to 11 and dir is 30 to 330 in steps of 30. 0 is never chosen.
                    float dir = Random.Range(1,12) * 30;
                    _botController.AddMovement(dir, _time, MovementQueue.MovementPriority.Mid); 
                    // One evasive movement a tick, for the first plane too close.
                    break;
                }
            }
        }
    }
}
