using System;
using UnityEngine;
using WarWings.PlaneControllers;

namespace planeControllers.BotControllers.aiActions
{
    public class OpenBombFire : IAiAction
    {
        public OpenBombFire(BotController botController)
        {
            _botGameObject = botController.gameObject;
            _planeController = botController.BotPlaneController;
            _transform = botController.BotTransform;
            _botConfig = botController.BotCfg;
            _botController = botController;
        }

        public void Execute()
        {
            DropBomb();
        }
        
        private void DropBomb()
        {
            // With no enemy hangar, nothing is dropped.
            if (_botController.GetLandTarget() == null) return;
            var target = _botController.GetLandTarget().transform.position;
            float botVelocity = _planeController.MovementController.velosity;
            float currentBotPlaneY = _transform.position.y;
            float gravity = _planeController.PlaneParameters.AbilityProjectileGravity;
            float botCurrentX = _transform.position.x;
            // The signed angle from the x axis, so a dive gives a negative sine and a climb a
            // positive one.
            float botCurrentAngle = Mathf.Atan2(_planeController.MovementController.direction.y, _planeController.MovementController.direction.x);

            /*                  (v^2 * sin(a) * cos(a) + v * cos(a) * корень(v^2 * sin(a)^2 + 2 * g * h))
             *         x3 =   --------------------------------------- + x2                               - где х3 и есть
             x3 - координата бомбы, х2 - координата цели.
             v - скорость бомбы, g - ускорение свободного падения, h - высота бомбера, a - угол между полом и бомбой, 
             полетит бомба под углом углом самолета.
             */
            double xCoordinate = (Math.Pow(botVelocity, 2) * Math.Sin(botCurrentAngle) * Math.Cos(botCurrentAngle) +
                botVelocity * Math.Cos(botCurrentAngle) * Math.Sqrt(Math.Pow(botVelocity * Math.Sin(botCurrentAngle), 2) + 2 * gravity * currentBotPlaneY)) / gravity + target.x;


            // The release window is 20 units either side of the computed point.
            if (Math.Abs(botCurrentX - xCoordinate) < 20d)
            {
                _planeController.StartAbility();
            }
        }

        private readonly GameObject _botGameObject;
        private readonly PlaneController _planeController;
        private readonly Transform _transform;
        private readonly MS.Data.Entity.BotConfig _botConfig;
        private readonly BotController _botController;
        private bool _locked;
    }
}
