/*
 * Drops a bomb from BombDropperTransform each time the ability activates. AdditionalInit fills the
 * list of pool names that GetRandomBombName picks from. Model 7 gets only "BarrelMan", and every
 * other model gets "Man" and "BombMan". The spawned bomb is put on its owner's team layer and
 * given the dropper's rotation, its forward direction and the plane's current speed. Only model 7
 * bombs rotate over time. Init runs last, after all of these values are set.
 */
using MS.Data.Entity;
using System;
using System.Collections.Generic;
using WarWings.Extensions;
using WarWings.Weapons;
using UnityEngine;

namespace WarWings.PlaneControllers
{
	public class NewBombController : NewAbilityController
	{
		protected System.Random rand;

		public Transform BombDropperTransform;


		protected override void ActivateParticularAbility()
		{
			SpawnProjectile(GetCurrentPlaneVelocity());
		}

		protected virtual void SpawnProjectile(float speed)
		{
			PoolUnit newBullet = PoolManager.Get(GetRandomBombName(), BombDropperTransform.position);

			NewBombProjectileController bombController = newBullet.gameObject.GetComponent<NewBombProjectileController>();
            // Any team other than TeamA or TeamB puts the bomb on the TeamNone layer.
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


            // A zero-degree rotation about Z is the identity, so direction equals the dropper's
            // forward vector.
            Vector3 direction = Quaternion.AngleAxis(0, Vector3.forward) * BombDropperTransform.forward;

			bombController.InitialRotation = BombDropperTransform.rotation;
			bombController.InitialSpeed = speed;
			bombController.Direction = direction;
            if (PlaneController.PlaneParameters.ModelId == 7)
            {
                bombController.RotationOverTime = true;
            }

            bombController.Init(Mediator, PlaneController);
		}

        protected string GetRandomBombName()
        {
            // The integer Range excludes its upper bound, so with two names ind is 0 or 1. With an
            // empty list, which happens before AdditionalInit runs, the index access below throws.
            int ind = UnityEngine.Random.Range(0, bombsPoolNames.Count);
            return bombsPoolNames[ind];
        }

		protected float GetCurrentPlaneVelocity()
		{
			return PlaneController.MovementController.velosity;
		}
		protected List<string> bombsPoolNames = new List<string>();

		protected override void AdditionalInit()
		{
			base.AdditionalInit();
            // The pool list is filled only here, so bombs cannot be dropped before initialisation.
            if (PlaneController.PlaneParameters.ModelId != 7)
            {
                bombsPoolNames.Add("Man");
                bombsPoolNames.Add("BombMan");
            }
            else  
            {
                bombsPoolNames.Add("BarrelMan");
            }


            // The subscription made in base.AdditionalInit already exists when this check throws.
            if (BombDropperTransform == null)
			{
				throw new Exception("Bombs not found on plane!");
			}

		}

	}
}
