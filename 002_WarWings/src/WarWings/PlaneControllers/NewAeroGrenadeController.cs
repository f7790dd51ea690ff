/*
 * Throws an aero grenade from the plane each time the ability activates. A "Grenade" unit is taken
 * from the pool at BombDropperTransform and put on its owner's team layer. It is then given the
 * dropper's rotation and forward direction and the plane's current speed, with rotation over time
 * turned on. Init runs last, after all of these values are set. Initialisation fails if no dropper
 * transform has been assigned.
 */
using MS.Data.Entity;
using System;
using System.Collections.Generic;
using WarWings.Extensions;
using WarWings.Weapons;
using UnityEngine;

namespace WarWings.PlaneControllers
{
    public class NewAeroGrenadeController : NewAbilityController
    {
        protected System.Random rand;

        public Transform BombDropperTransform;


        protected override void ActivateParticularAbility()
        {
            SpawnProjectile(GetCurrentPlaneVelocity());
        }

        protected virtual void SpawnProjectile(float speed)
        {
            PoolUnit newBullet = PoolManager.Get("Grenade", BombDropperTransform.position);

            NewAeroGrenadeProjectileController bombController = newBullet.gameObject.GetComponent<NewAeroGrenadeProjectileController>();
            // Any team other than TeamA or TeamB puts the grenade on the TeamNone layer.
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

            // A zero-degree rotation about Z is the identity, so direction is simply the dropper's
            // forward vector.
            Vector3 direction = Quaternion.AngleAxis(0, Vector3.forward) * BombDropperTransform.forward;

            bombController.InitialRotation = BombDropperTransform.rotation;
            // Starting at the plane's current scalar speed makes a grenade thrown at speed 25
            // leave at 25.
            bombController.InitialSpeed = speed;
            bombController.Direction = direction;
            bombController.RotationOverTime = true;

            bombController.Init(Mediator, PlaneController);
        }

        protected float GetCurrentPlaneVelocity()
        {
            return PlaneController.MovementController.velosity;
        }
        protected List<string> bombsPoolNames = new List<string>();

        protected override void AdditionalInit()
        {
            base.AdditionalInit();

            // base.AdditionalInit has already subscribed to the ability event before this check
            // throws.
            if (BombDropperTransform == null)
            {
                throw new Exception("Bombs not found on plane!");
            }

        }

    }
}
