/*
 * Each Execute queues one mid-priority movement with a small random direction value, lasting
 * _time.
 */
using UnityEngine;

namespace planeControllers.BotControllers.aiActions
{
    public class RandomMovementOnStart : IAiAction
    {
        private readonly BotController _botController;
        private readonly float _time;

        public RandomMovementOnStart(BotController botController, float time)
        {
            _botController = botController;
            _time = time;
        }

        public void Execute()
        {
            RandomMovement();
        }

        private void RandomMovement()
        {
            // The upper bound 6 is excluded, so the factor is -5 to 5 and dir is one of -50, -40 …
            // 50, which includes 0.
            var dir =Random.Range(-5,6) * 10;
            _botController.AddMovement(dir, _time, MovementQueue.MovementPriority.Mid);
        }
    }
}
