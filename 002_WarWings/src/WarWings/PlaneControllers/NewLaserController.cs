/*
 * Drives one laser beam per gun transform for as long as the ability is active. AdditionalInit
 * creates a beam from the "weapons/lasers/LineLaser" resource as a child of each gun.
 * StartAnimation enables every beam and EndAnimation disables every beam, so the queued ability
 * duration decides how long the beams stay on. While the plane reports an active ability, Update
 * fires every beam each frame. ActivateParticularAbility does nothing, because the beams are
 * driven entirely by these hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarWings.PlaneControllers
{
    public class NewLaserController : NewAbilityController
    {
        protected System.Random rand;

        public List<Transform> GunTransforms = new List<Transform>();
        /// <summary>
        /// Holds one beam for each entry in GunTransforms, in the same order, filled once in
        /// AdditionalInit.
        /// </summary>
        private List<NewLaserBeamController> Lasers = new List<NewLaserBeamController>();

        protected override void ActivateParticularAbility()
        {
        }


        protected override void StartAnimation()
        {
            base.StartAnimation();
            foreach (NewLaserBeamController beam in Lasers)
            {
                beam.EnableBeam();
            }
        }

        protected override void EndAnimation()
        {
            base.EndAnimation();
            foreach (NewLaserBeamController beam in Lasers)
            {
                beam.DisableBeam();
            }
        }

        protected override void AdditionalInit()
        {
            base.AdditionalInit();
            foreach (Transform gun in GunTransforms)
            {
                // Passing false keeps the prefab's local position and rotation relative to the
                // gun, so each beam sits on its gun's muzzle.
                NewLaserBeamController newLaser = UnityEngine.Object.Instantiate((GameObject)Resources.Load("weapons/lasers/LineLaser", typeof(GameObject)), gun, false).GetComponent<NewLaserBeamController>();
                newLaser.Init(Mediator, PlaneController, gun);
                Lasers.Add(newLaser);
            }
        }

        protected override void Update()
        {
            // Base Update runs first so that uses queued this frame can enable the beams before
            // they fire.
            base.Update();
            if (!PlaneController.IsAbilityActive)
            {
                return;
            }
            foreach (NewLaserBeamController laser in Lasers)
            {
                laser.ShootLaser();
            }
        }
    }
}
