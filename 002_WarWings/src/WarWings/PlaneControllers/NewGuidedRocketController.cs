/*
 * Fires a "SharkRocket" from the Gun transform each time the ability activates. The rocket is put
 * on its owner's team layer and aimed along the gun's forward vector with the gun's rotation. Its
 * speed comes from the plane's AbilityProjectileSpeed parameter rather than from the plane's
 * current speed. Init is called only after every field has been set.
 */
using MS.Data.Entity;
using System;
using WarWings.Extensions;
using WarWings.Weapons;
using UnityEngine;

namespace WarWings.PlaneControllers
{
    public class NewGuidedRocketController : NewAbilityController
    {
        public Transform Gun;

        System.Random rand;


        private void SpawnProjectile(float speed, Quaternion rotation, float range, bool isReflectionProjectile)
        {
            
        }

        protected override void ActivateParticularAbility()
        {
            PoolUnit newBullet = PoolManager.Get("SharkRocket", Gun.position);

            NewGuidedRocketProjectileController rocketController = newBullet.gameObject.GetComponent<NewGuidedRocketProjectileController>();
            // Any team other than TeamA or TeamB puts the rocket on the TeamNone layer.
            if (PlaneController.Team == Team.TeamA)
            {
                newBullet.gameObject.SetLayer(LayerMask.NameToLayer("TeamA"));
            }
            else if (PlaneController.Team == Team.TeamB)
            {
                newBullet.gameObject.SetLayer(LayerMask.NameToLayer("TeamB"));
            }
            else
            {
                newBullet.gameObject.SetLayer(LayerMask.NameToLayer("TeamNone"));
            }

            // A zero-degree rotation about Z leaves Gun.forward unchanged.
            Vector3 direction = Quaternion.AngleAxis(0, Vector3.forward) * Gun.forward;

            // The speed is fixed per plane and is not added to the plane's own velocity.
            rocketController.Speed = PlaneController.PlaneParameters.AbilityProjectileSpeed;
            rocketController.Direction = direction;
            rocketController.InitialRotation = Gun.rotation;
            rocketController.Init(Mediator, PlaneController);
        }
    }
}
