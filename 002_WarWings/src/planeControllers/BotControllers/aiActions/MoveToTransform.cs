/*
 * Each Execute queues a low-priority movement from the bot's plane toward its current target,
 * lasting _time. If the bot has no target, nothing is queued.
 */
using UnityEngine;

namespace planeControllers.BotControllers.aiActions {
    public class MoveToTransform : IAiAction {
        private readonly Transform _transform;
        private readonly BotController _botController;
        private readonly float _time;
        private bool _locked;

        public MoveToTransform(BotController botController, float time) {
            _transform = botController.BotTransform;
            _botController = botController;
            _time = time;
        }

        public void Execute() {
            MoveTo();
        }

        private void MoveTo() {
            if(_botController.GetTarget() != null) {
                // The offset is not normalized, so it carries the distance to the target as well
                // as the direction.
                Vector3 toTarget = _botController.GetTarget().transform.position - _transform.position;
                _botController.AddMovement(toTarget, _time, MovementQueue.MovementPriority.Low);               
            }
        }
    }
}
